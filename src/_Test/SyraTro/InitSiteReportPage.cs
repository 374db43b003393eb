/*
 * Page that, on every Show, activates itself and asks SiteReportNetApi for the site report info,
 * calling LoadSiteReport once the reply arrives; Hide only deactivates it.
 */
using System;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    public class InitSiteReportPage : BasePage
    {

        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);

            // The request goes out on each Show, so showing the page twice sends two requests.
            RequestSiteReportInfo();
        }

        void RequestSiteReportInfo()
        {

            NetApiFactory.GetFactor<SiteReportNetApi>().RequestSiteReportInfo((SiteReportInfoVO siteReportInfo) =>
            {
                LoadSiteReport();
            });
        }

        void LoadSiteReport()
        {

        }
    }
}
