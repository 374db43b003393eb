/*
 * Looks up the local machine's IP address as text and caches it, using the first address DNS
 * returns for the host name.
 */
using System.Net;
using UnityEngine;
using System.Net.NetworkInformation;

public class NetHelper
{
    static string _ip = "";

    public static string ip
    {
        get
        {
            // An empty string means the address is not yet found, so a failed lookup is retried on
            // every read.
            if (_ip == "")
            {
                _ip = GetIPAddress();
            }
            return _ip;

        }
    }

    /// <summary>
    /// Obtain local IP address
    /// </summary>
    /// <returns></returns>
    public static string GetIPAddress()
    {
        string ip = "";
        try
        {
            string hostName = Dns.GetHostName();   //Obtain the local host name
            if (hostName != null)
            {
                IPAddress[] addressList = Dns.GetHostAddresses(hostName);//Parsing host name to IP address
                if (addressList.Length > 0)
                {
                    // Only the first entry is taken, and it may be IPv4 or IPv6 depending on the
                    // resolver's order.
                    ip = addressList[0].ToString();
                }
            }
            else
            {
                ip = "";
            }

        }
        catch (System.Exception ex)
        {
            ip = "";
            Debug.LogException(ex);
        }
        return ip;
    }
}
