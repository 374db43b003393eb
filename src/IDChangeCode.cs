using BestHTTP;
using Newtonsoft.Json;
using RALNOZA.Manager.Net;
using UnityEngine;

public class IDChangeCode : MonoBehaviour
{
    /// <summary>
    /// Placeholder id sent as the appid parameter.
    /// </summary>
    private string idStr = "YOUR_APP_ID";
    // Start is called before the first frame update
    void Start()
    {
        var request = new QCNetRequest();
        request.api = "privenia/v1/yfile/list";
        request.httpMethods = HTTPMethods.Get;
        request.AddData("appid", idStr);
        request.OnRequestCompleted = OnGetListCallBack;
        QCNetManager.instance.Add(request);
    }

    private void OnGetListCallBack(QCNetRequest req, QCResultVO res, string json)
    {
        // The serialized string is discarded.
        var str = JsonConvert.SerializeObject(res.data);
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
