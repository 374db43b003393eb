/*
 * Lets the user browse the current hall's panorama images on a sphere, set each image's starting
 * view and open a link-setting page. Show loads the sphere from the pool if none is held, moves
 * the rig to the origin and refills the image list from PanoramaNetApi. Picking an image puts its
 * texture on the sphere and turns the sphere camera to the image's stored angle. Drags on the raw
 * image also turn that camera. Hide returns the sphere and items to the pool, so the next Show
 * loads them again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using FENVALIX.ExhibitionHall;

namespace _Test.SyraTro
{
    /// <summary>
    /// 场景全景页面
    /// </summary>
    public class PanoramaSettingPage : BasePage
    {
        /// <summary>
        /// 场景全景页面
        /// </summary>
        public static string PageName = "PanoramaSettingPage";

        /// <summary>
        /// 还回按钮
        /// </summary>
        Button closeBtn;

        /// <summary>
        /// 设置初始朝向按钮
        /// </summary>
        Button setStartAngleBtn;

        /// <summary>
        /// 进入场景按钮
        /// </summary>
        Button setEnterAngleBtn;

        public Transform parent;
        List<PanoramSettingPageImageListItem> itemList = new List<PanoramSettingPageImageListItem>();

        PanoramSettingSphereItem sphereItem;

        /// <summary>
        /// The image last picked; both angle buttons need it and act on its BackVO.
        /// </summary>
        PanoramSettingPageImageListItem currentSelectItem;


        public PanoramaRawImage rawImage;

        public Transform componentRoot;

        /// <summary>
        /// pc端使用监听鼠标拖拽
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
        {
            // Needs sphereItem, which exists only between Show and Hide.
            sphereItem.UpdateCameraRotate(eventData);
        }

        private void Awake()
        {
            // The buttons are found by path under ComponentRoot, so these child names must stay as
            // written here.
            closeBtn = transform.Find("ComponentRoot/closeBtn").GetComponent<Button>();
            setStartAngleBtn = transform.Find("ComponentRoot/setStartAngleBtn").GetComponent<Button>();
            setEnterAngleBtn = transform.Find("ComponentRoot/setEnterAngleBtn").GetComponent<Button>();

            closeBtn.onClick.AddListener(OnCloseBtn);
            setStartAngleBtn.onClick.AddListener(OnSetStartAngleBtn);
            setEnterAngleBtn.onClick.AddListener(OnSetEnterAngleBtn);

            rawImage.Init(OnDrag);
        }
        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="args"></param>
        /// <param name="action"></param>
        public override void Show(object args, Action<object> action)
        {
            if (sphereItem == null)
            {
                sphereItem = PoolManager.Instance.LoadItem<PanoramSettingSphereItem>(PanoramSettingSphereItem.PrefabName);
                // A sphere is loaded only when none is held and is placed at (500, 500, 500).
                sphereItem.transform.position = Vector3.one * 500;
                sphereItem.transform.eulerAngles = Vector3.zero;
                sphereItem.transform.localScale = Vector3.one;
            }
            componentRoot.gameObject.SetActive(true);
            GameManager.Instance.cameraRig.position = Vector3.zero;
            this.gameObject.SetActive(true);
            // The list is emptied before the request so rows from an earlier open are not
            // repeated; rows are added in the callback, each unselected.
            ClearItemList();
            NetApiFactory.GetFactor<PanoramaNetApi>().GetItemList(GameManager.Instance.currentExhibitionHall.id, 99, 1, panoramaList =>
            {
                foreach (PanoramaBackVO panorama in panoramaList.records)
                {
                    {
                        PanoramSettingPageImageListItem item = PoolManager.Instance.LoadItem<PanoramSettingPageImageListItem>(PanoramSettingPageImageListItem.PrefabName);
                        item.Init(panorama, OnItemSelect);
                        item.transform.SetParent(parent);
                        item.transform.localPosition = Vector3.one;
                        item.transform.position = Vector3.zero;
                        item.UnSelect();
                        itemList.Add(item);
                    }
                }
            });
        }

        /// <summary>
        /// 图片列表被选中
        /// </summary>
        /// <param name="panoramItem"></param>
        private void OnItemSelect(PanoramSettingPageImageListItem panoramItem)
        {
            // A null pick is ignored. Otherwise only the picked item stays selected, the sphere
            // shows its texture and the camera turns to the angle stored on its record.
            if (panoramItem == null)
            {
                return;
            }
            Debug.Log("选中");
            foreach (PanoramSettingPageImageListItem item in itemList)
            {
                item.UnSelect();
            }
            panoramItem.Select();
            sphereItem.SetTexture(panoramItem.GetTexture2d);
            currentSelectItem = panoramItem;

            sphereItem.UpdateCameraRotate(panoramItem.BackVO.angle);

        }


        /// <summary>
        /// 设置展厅的初始朝向
        /// </summary>
        private void OnSetStartAngleBtn()
        {
            if (currentSelectItem == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先选择全景图", null);
                return;
            }

            // Euler angles come back in 0..360, so a pitch above 90 is mapped below zero: 350
            // becomes -10.
            var rotX = sphereItem.viewCamera.transform.eulerAngles.x;
            var rotY = sphereItem.viewCamera.transform.eulerAngles.y;
            if (rotX > 90)
            {
                rotX -= 360;
            }
            if (rotY < 0)
            {
                rotY += 360;
            }

            Debug.Log("==  start");
            Debug.Log(string.Format("rotX:{0}", rotX));
            Debug.Log(string.Format("rotY:{0}", rotY));
            // Pitch is negated, and both angles are converted to radians and joined with a
            // semicolon. Pitch 350 and yaw 90 give -10, then 10, then about 0.1745, with yaw about
            // 1.5708.
            rotX *= -1;
            rotX *= Mathf.Deg2Rad;
            rotY *= Mathf.Deg2Rad;
            string rot = rotX + ";" + rotY;
            Debug.Log("rot:" + rot);
            // The record is changed locally before the request, so picking this item again uses
            // the new angle.
            this.currentSelectItem.BackVO.angle = rot;
            NetApiFactory.GetFactor<PanoramaNetApi>().UpdateItem(currentSelectItem.BackVO.id, rot, 0, () =>
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "设置初始角成功", null);
            });
        }

        /// <summary>
        /// 设置进入展厅的位置
        /// </summary>
        private void OnSetEnterAngleBtn()
        {
            if (currentSelectItem == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先给场景设置全景图！", null);
                return;
            }
            // The link page receives the selected record and the shared sphere. This page's
            // controls are hidden here and come back on the next Show.
            PanoramaLinkSettingPageArgs args = new PanoramaLinkSettingPageArgs();
            args.data = currentSelectItem.BackVO;
            args.sphereItem = sphereItem;
            PageManager.Instance.LoadPage(PanoramaLinkSettingPage.PageName, args);
            this.componentRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public override void Hide()
        {
            // The sphere is returned to the pool and the reference dropped, so Show loads a new
            // one.
            sphereItem?.UnLoadItem();
            sphereItem = null;
            this.gameObject.SetActive(false);
            ClearItemList();
        }


        /// <summary>
        /// 当点击关闭按钮时候
        /// </summary>
        private void OnCloseBtn()
        {
            Hide();
            PageManager.Instance.LoadPage(StartPage.PageName);
        }
        private void OnDestroy()
        {
            // Hide also runs on destroy, returning the sphere and rows to the pool.
            Hide();
        }

        /// <summary>
        /// 清除列表
        /// </summary>
        private void ClearItemList()
        {
            foreach (PanoramSettingPageImageListItem item in itemList)
            {
                item.UnLoadItem();
            }
            itemList.Clear();
        }
    }
}
