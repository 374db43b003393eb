/*
 * Provides a base class whose helpers post progress, finished and error notifications through
 * NotificationCenter, and a factory that keeps one shared instance per API class. GetFactor looks
 * the type up in a static dictionary and creates and stores a new instance only the first time
 * that type is requested.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class NetApiBase
    {
        public static string NET_API_PROCESS_EVENT = "net_process_api_event";
 
        public static string NET_API_FINISHED_EVENT = "net_api_finished_event";

        public static string NET_API_ERROR_EVENT = "net_api_error_event";

        public void SendProcess(string process)
        {
            Debug.Log(process);
            NotificationCenter.Instance.SendNotification(NET_API_PROCESS_EVENT,process);
        }
        public void CloseProcess()
        {
            NotificationCenter.Instance.SendNotification(NET_API_FINISHED_EVENT, null);
        }
    
        public void SendErrorMsg(string value)
        {
            NotificationCenter.Instance.SendNotification(NET_API_ERROR_EVENT, null);
        }
    }

    public class NetApiFactory
    {
        static Dictionary<string,NetApiBase> netApiDic = new Dictionary<string, NetApiBase>();  
        public static T GetFactor<T>() where T:NetApiBase,new(){
            NetApiBase  _factor;
            // The key is the class name without its namespace. The first GetFactor<AudioNetApi>()
            // stores an instance under "AudioNetApi", and later calls return that same object.
            string key = typeof(T).Name;
            if (netApiDic.TryGetValue(key,out _factor)) {
                return (T)_factor;
            }
            _factor = new T();
            netApiDic.Add(key,_factor);
            return (T)_factor;
        }
    }
}
