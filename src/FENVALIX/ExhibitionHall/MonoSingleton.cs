/*
 * Lazy MonoBehaviour singleton. The first Instance access, or the first one after the object has
 * been destroyed, creates a GameObject named after T at the origin and adds T to it.
 */
using UnityEngine;
namespace FENVALIX.ExhibitionHall
{
    /// <summary>
    /// 继承Mono的单例;
    /// </summary>
    public class MonoSingleton<T>: MonoBehaviour where T : MonoSingleton<T>
    {
        private static T _instance;
        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject gameObj = new GameObject(typeof(T).Name);
                    gameObj.transform.position = Vector3.zero;
                    _instance = gameObj.AddComponent<T>();
                }
                return _instance;
            }
        }
    }
}
