/*
 * Edits the entry angle of links from one panorama to others. Show takes the main panorama record
 * and its sphere, creates a second pooled sphere for previews, and fetches the link records for
 * the main panorama's id into pooled list items. Dragging either raw image rotates the matching
 * sphere's camera, and picking a list item loads its texture into the second sphere and turns it
 * to the stored enterIndex. The save button turns the second sphere's camera angles into a radian
 * pair and sends it with the link's other fields to UpdateLinkItem.
 */
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    /// <summary>
    /// Arguments Show expects: the panorama record whose id selects the links, and the sphere that
    /// the main drag area rotates.
    /// </summary>
    public class PanoramaLinkSettingPageArgs
    {
        public PanoramaBackVO data;
        public PanoramSettingSphereItem sphereItem;
    }

    public class PanoramaLinkSettingPage : BasePage
    {
        public static string PageName = "PanoramaLinkSettingPage";
        private Button closeBtn;
        private Button saveEnterAngleBtn;
        public Transform parent;
        List<PanoramaLinkListItem> itemList = new List<PanoramaLinkListItem>();

        /// <summary>
        /// Second sphere, created in Show when null and released and nulled in Hide, so each
        /// opening gets a fresh pooled instance.
        /// </summary>
        private PanoramSettingSphereItem sphereItemSub;
        public PanoramaRawImage dragRawImgMain;
        public PanoramaRawImage dragRawImgSub;
        private PanoramaLinkSettingPageArgs mainData;
        private PanoramaLinkListItem currentSelectItem;

        private void Awake()
        {
            closeBtn = transform.Find("closeBtn").GetComponent<Button>();
            saveEnterAngleBtn = transform.Find("saveEnterAngleBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(OnCloseBtn);
            saveEnterAngleBtn.onClick.AddListener(OnSaveEnterAngleBtn);
        }

        public override void Show(object args, System.Action<object> action)
        {
            // Without arguments only a tip page is loaded; the page stays inactive and no items
            // are fetched.
            if (args == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "参数不对");
                return;
            }

            mainData = args as PanoramaLinkSettingPageArgs;
            dragRawImgMain.Init(OnMainDrag);
            dragRawImgSub.Init(OnSubDrag);

            if (sphereItemSub == null)
            {
                sphereItemSub =
                    MonoSingleton<PoolManager>.Instance.LoadItem<PanoramSettingSphereItem>(
                        "Items/PanoramLinkSphereItem");
                sphereItemSub.transform.eulerAngles = Vector3.zero;
                sphereItemSub.transform.localScale = Vector3.one;
                // Detached to the scene root and placed at (100, 100, 100) in world space, while
                // the camera rig below is put back at the origin.
                sphereItemSub.transform.SetParent(null);
                sphereItemSub.transform.position = Vector3.one * 100;
            }
            GameManager.Instance.cameraRig.position = Vector3.zero;

            gameObject.SetActive(true);
            // Rows from an earlier opening are returned to the pool before the fetch adds new
            // ones.
            ClearItemList();

            NetApiFactory.GetFactor<PanoramaNetApi>().GetLinkList(mainData.data.id, (panoramaList) =>
            {
                foreach (var panoramaData in panoramaList.records)
                {
                    var panoramaItem = MonoSingleton<PoolManager>.Instance.LoadItem<PanoramaLinkListItem>(PanoramaLinkListItem.PrefabName);
                    panoramaItem.Init(panoramaData, OnItemSelect);
                    panoramaItem.transform.SetParent(parent);
                    panoramaItem.transform.position = Vector3.one * 500;
                    panoramaItem.UnSelect();
                    itemList.Add(panoramaItem);
                }
            });
        }

        private void OnMainDrag(PointerEventData data)
        {
            Debug.Log(data);
            mainData.sphereItem.UpdateCameraRotate(data);
        }

        private void OnSubDrag(PointerEventData data)
        {
            sphereItemSub.UpdateCameraRotate(data);
        }

        private void OnItemSelect(PanoramaLinkListItem panoramItem)
        {
            if (panoramItem == null)
            {
                return;
            }
            Debug.Log("选中");
            //设置列表选中状态
            foreach (var item in itemList)
            {
                item.UnSelect();
            }

            panoramItem.Select();
            //把副全景图进行赋值
            sphereItemSub.SetTexture(panoramItem.GetTexture2d);
            currentSelectItem = panoramItem;
            // enterIndex holds the "x;y" string written by OnSaveEnterAngleBtn, so reselecting a
            // saved link shows its saved angle.
            sphereItemSub.UpdateCameraRotate(panoramItem.BackVO.enterIndex);
        }

        public override void Hide()
        {
            ClearItemList();
            sphereItemSub?.UnLoadItem();
            sphereItemSub = null;
            gameObject.SetActive(false);
            PageManager.Instance.LoadPage(PanoramaSettingPage.PageName);
        }

        private void OnSaveEnterAngleBtn()
        {
            if (currentSelectItem == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择全景图");
                return;
            }

            float xRot = sphereItemSub.viewCamera.transform.eulerAngles.x;
            float yRot = sphereItemSub.viewCamera.transform.eulerAngles.y;
            // Euler angles come back in the 0 to 360 range; pitches above 90 are moved to negative
            // values, so 350 becomes -10, while 30 stays 30.
            if (xRot > 90f)
            {
                xRot -= 360;
            }

            if (yRot < 0)
            {
                yRot += 360;
            }

            // The pitch is negated, then both angles are converted to radians; for example, x 350
            // and y 90 give -10, then 10, so about 0.1745 and 1.5708, saved as roughly
            // "0.1745;1.5708".
            xRot *= -1;
            xRot *= Mathf.Deg2Rad;
            yRot *= Mathf.Deg2Rad;

            Debug.Log(string.Format("rotX:{0}", xRot));
            Debug.Log(string.Format("rotY:{0}", yRot));

            string enterAngle = xRot + ";" + yRot;
            // The local record is updated before the request, so reselecting the link shows the
            // new angle even before the server replies.
            currentSelectItem.BackVO.enterIndex = enterAngle;
            NetApiFactory.GetFactor<PanoramaNetApi>().UpdateLinkItem(currentSelectItem.BackVO.id,
                currentSelectItem.BackVO.panoramaImageId, currentSelectItem.BackVO.direction,
                currentSelectItem.BackVO.linkPanoramaImageId, currentSelectItem.BackVO.linkPanoramaImageName, xRot + ";" + yRot, () =>
                {
                    PageManager.Instance.LoadPage(TipPage.PageName, "设置初始角成功");
                });
        }

        private void OnCloseBtn()
        {
            Hide();
        }

        /// <summary>
        /// Destroying the page runs the same cleanup as closing it, including loading
        /// PanoramaSettingPage.
        /// </summary>
        private void OnDestroy()
        {
            Hide();
        }

        private void ClearItemList()
        {
            foreach (var item in itemList)
            {
                item.UnLoadItem();
            }

            itemList.Clear();
        }
    }
}
