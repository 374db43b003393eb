/*
 * Page that shows a downloaded image on the shareObj mesh, placed away from the scene, and moves
 * the camera rig to it. Show hides the other UI, covers the screen with UIMaskPage and downloads
 * the image. The reply saves the camera transform, textures and moves shareObj, moves the rig and
 * removes the mask. Hide restores the camera, puts shareObj back under the page, calls the stored
 * callback and reloads the commodity buttons for the current space.
 */
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class Show360ImagePage : BasePage
    {
        public static string PageName = "Show360ImagePage";

        public Button closeBtn;

        public GameObject shareObj;

        Action<object> actionHide;

        void Awake()
        {
            closeBtn.onClick.AddListener(OnCloseBtn);
        }

        void OnCloseBtn()
        {
            Hide();
        }

        public override void Hide()
        {
            GameManager.Instance.LoadCameraTransInfo(null);

            shareObj.transform.SetParent(transform);
            shareObj.transform.localPosition = Vector3.zero;

            actionHide?.Invoke(null);

            PageManager.Instance.LoadPage(CommodityBtnShowPage.PageName, GameManager.Instance.currentSpaceId);

            Singleton<WebGLSiteHelper>.Instance.SwitchPageByCurSpaceType(GameManager.Instance.currentSpaceId);

            gameObject.SetActive(false);
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);
            TriggerModel vo = args as TriggerModel;

            // A null action keeps the callback from an earlier Show, and Hide will still invoke
            // that one.
            if (action != null)
            {
                actionHide = action;
            }

            PageManager.Instance.UnLoadPage(CommodityBtnShowPage.PageName);


            if (GameManager.Instance.isFrontViewActive)
            {
                Singleton<WebGLSiteHelper>.Instance.UnloadFrontViewPage();

            }
       

            Singleton<WebGLSiteHelper>.Instance.Hide2DPage();

            PageManager.Instance.LoadPage(UIMaskPage.PageName);

            // args is a TriggerModel, whose typeValue, or else the image's path as a string; either
            // is appended to RESOURCES_URL to build the image address.
            string url = ExhibitionHallConst.RESOURCES_URL + (vo != null ? vo.typeValue : args as string);

            GameManager.Instance.SwitchJoyCameraState(false);

            PageManager.Instance.UnLoadPage(MainPage.PageName);
            PageManager.Instance.UnLoadPage(TopUITipPage.PageName);

            QJDownloader.LoadRawAsset<Texture2D>(url, (texture2d) =>
            {
                // The camera is saved before MoveTo, so LoadCameraTransInfo in Hide brings it back
                // to where it was before the view moved.
                GameManager.Instance.SaveCameraTransInfo();
                shareObj.GetComponent<MeshRenderer>().material.mainTexture = texture2d;

                shareObj.transform.SetParent(null);
                // shareObj is detached first so the page's transform no longer moves it. The rig
                // then goes to the same point, (1000, 1000, 1000).
                shareObj.transform.position = Vector3.one * 1000;

                GameManager.Instance.cameraRig.MoveTo(Vector3.one * 1000);
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
            });
        }
    }
}
