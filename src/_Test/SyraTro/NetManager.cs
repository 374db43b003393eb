/*
 * Lazily created singleton whose Init wires ExhibitionHallNetHelper's static callbacks into
 * QCNetManager. GameManager calls Init before requesting the auth token, so requests get headers,
 * the pre-request token check, attempt counting and error handling.
 */
using _Test.SyraTro;
using BestHTTP;
using RALNOZA.Manager.Net;

namespace _Test.SyraTro
{
    public class NetManager
    {
        private static NetManager _instance;
        public static NetManager Instance {
            get {
                if (_instance == null) {
                    _instance = new NetManager();
                }
                return _instance;
            }
        }

        public void Init()
        {
            // Each hook is assigned, not added, so calling Init again leaves one handler per hook.
            QCNetManager.instance.SetHead = ExhibitionHallNetHelper.SetHeader;
            QCNetManager.instance.RequestBefore = ExhibitionHallNetHelper.RequstBeforeDelegate;
            QCNetManager.instance.OnRequestStarting = ExhibitionHallNetHelper.OnRequestStarting;
            QCNetManager.instance.OnRequestError = ExhibitionHallNetHelper.OnRequestError;
            QCNetManager.instance.ResponseCodeError = ExhibitionHallNetHelper.OnResponseCodeError;
        }
    }
}
