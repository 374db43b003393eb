/*
 * Server reply body; the manager treats code 0 as success and overwrites status with the HTTP
 * code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


public class QCResultVO
{
    public Dictionary<string, object> data;
    public int code = -999;
    public string msg = "";
    public string datas = "";
    public int status = 200;

    public string error = "";
    public string message  = "";
}
