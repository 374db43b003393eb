/*
 * Requests site report information with a parameterless GET to REQUEST_SITE_REPORT_INFO_API,
 * decodes result.data into SiteReportInfoVO, and passes it to the optional onComplete.
 */
using BestHTTP;
using RALNOZA.Manager.Net;

namespace FENVALIX.ExhibitionHall
{
    public class SiteReportNetApi : NetApiBase
    {
        private const string REQUEST_SITE_REPORT_INFO_API = "";

        public void RequestSiteReportInfo(System.Action<SiteReportInfoVO> onComplete)
        {
            var request = new QCNetRequest();
            request.api = REQUEST_SITE_REPORT_INFO_API;
            request.httpMethods = HTTPMethods.Get;

            request.OnRequestCompleted = (requ, result, updateJson) =>
            {
                var deserialize = SiteReportInfoVO.Deserialize(result.data);
                onComplete?.Invoke(deserialize);
            };
            QCNetManager.instance.Add(request);
        }
    }
}
