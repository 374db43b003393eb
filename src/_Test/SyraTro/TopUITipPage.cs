/*
 * A tip page shown at the top of the screen that displays one of three panels, for a point, an
 * image or a trigger model, choosing the mobile or desktop set by platform. Show activates the
 * page and passes its argument to ShowWin. ShowWin hides every panel before filling the one that
 * matches the argument type. A point panel that is already open stays open when an image or
 * trigger arrives. Hide stops sound on desktop only and hides all panels.
 */
using DG.Tweening;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
namespace _Test.SyraTro
{
    /// <summary>
    /// 顶部提示页面，点击3d场景顶部弹出来的，
    /// </summary>
    public class TopUITipPage : BasePage
    {
        public const string PageName = "TopUITipPage";

        public QJImageWin qJImageWin;
        public CommodityWin commodityWin;
        public XWPointWin xwPointWin;

        public QJImageWinApp qJImageWinApp;
        public CommodityWinApp commodityWinApp;
        public XWPointWinApp xwPointWinApp;

        public void Awake()
        {
            // All six panels start hidden, so only what ShowWin enables is visible.
            HideAllWin();
        }

        void HideAllWin()
        {
            qJImageWin.gameObject.SetActive(false);
            commodityWin.gameObject.SetActive(false);
            xwPointWin.gameObject.SetActive(false);

            qJImageWinApp.gameObject.SetActive(false);
            commodityWinApp.gameObject.SetActive(false);
            xwPointWinApp.gameObject.SetActive(false);
        }

        public override void Show(object args, System.Action<object> action)
        {
            gameObject.SetActive(true);
            ShowWin(args);
        }

        void ShowWin(object args)
        {
            if (args is QJImageModel || args is TriggerModel)
            {
                // While the point panel is visible, image and trigger arguments are ignored and
                // that panel stays open; a point argument still replaces it.
                if (XWPointWinShow()) return;
            }
            HideAllWin();

            // An argument that is none of the three model types leaves every panel hidden.
            if (ExhibitionHallTool.IsMobilePlat)
            {
                if (args is XWPointModel)
                {
                    XWPointModel xwmodel = args as XWPointModel;
                    xwPointWinApp.TipXWPointInfo(xwmodel);
                    xwPointWinApp.gameObject.SetActive(true);
                    return;
                }
                if (args is QJImageModel)
                {
                    QJImageModel imageModel = args as QJImageModel;

                    qJImageWinApp.TipImageInfo(imageModel);
                    qJImageWinApp.gameObject.SetActive(true);
                    return;
                }

                if (args is TriggerModel)
                {
                    TriggerModel commodityModel = args as TriggerModel;

                    // The mobile trigger panel is filled and then shown, as in the other two mobile
                    // branches.
                    commodityWinApp.TipTriggerInfo(commodityModel);
                    commodityWinApp.gameObject.SetActive(true);

                    return;
                }
            }
            else
            {
                if (args is XWPointModel)
                {
                    XWPointModel xwmodel = args as XWPointModel;
                    // Desktop panels are not activated here. XWPointWin.TipXWPointInfo activates
                    // itself; whether the image and trigger panels become visible depends on their
                    // own Tip methods.
                    xwPointWin.TipXWPointInfo(xwmodel);
                    return;
                }

                if (args is QJImageModel)
                {
                    QJImageModel imageModel = args as QJImageModel;
                    qJImageWin.TipImageInfo(imageModel);
                    return;
                }

                if (args is TriggerModel)
                {
                    TriggerModel TrigBorad = args as TriggerModel;
                    commodityWin.TipTriggerInfo(TrigBorad);

                    return;
                }
            }

        }
        public override void Hide()
        {

            // Sound is stopped only on desktop, where XWPointWin starts the point's audio when it
            // is shown.
            if (!ExhibitionHallTool.IsMobilePlat)
                MonoSingleton<AudioManager>.Instance.StopSound();

            HideAllWin();
        }

        public bool XWPointWinShow()
        {
            if (ExhibitionHallTool.IsMobilePlat)
            {
                return xwPointWinApp.gameObject.activeSelf;
            }
            else
            {
                return xwPointWin.gameObject.activeSelf;
            }
        }
    }
}
