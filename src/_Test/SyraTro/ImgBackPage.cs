/*
 * Runs a paged picture picker that lists either the user's own pictures, browsed through folders,
 * or the public pictures, 14 per request, and hands the confirmed ImgBackVO to the callback given
 * to Show. Every request ends in ShowImgList, which returns the previous items to the pool, builds
 * picture or folder items from the response, and copies the server's page number back into
 * currentPage. Folder navigation keeps a stack of DirectoryLevel entries, pushed by OnFileSelect
 * and popped by the parent button. curShowType decides which source refresh and paging reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using FENVALIX.ExhibitionHall;
using Debug = UnityEngine.Debug;

namespace _Test.SyraTro
{
    public class ImgBackPage: BasePage
    {
        public static string PageName = "ImgBackPage";
        
        public Button mgrPicBtn;
        public Button refreshBtn;

        public Button closeBtn;
        public Button confirmBtn;

        public ImgBackItem prefab;
        public Transform parent;

        public Button parentFileBtn;
        public ToggleGroup group;

        [HideInInspector]
        public ImgBackItem currentSelect;

        public Text pageText;
        public Button nextBtn;
        public Button preBtn;
        public Button firstBtn;
        public Button lastBtn;
        
        /// <summary>
        /// The top entry is the folder now shown in user mode, and its id is reloaded on paging. An
        /// empty stack means the root, id 0. Hide empties it.
        /// </summary>
        private Stack<DirectoryLevel> dirStack = new Stack<DirectoryLevel>();
        /// <summary>
        /// One-based page number sent with each request. ShowImgList overwrites it with the page
        /// the server returned.
        /// </summary>
        private int currentPage = 1;
        private const int limitCount = 14;

        /// <summary>
        /// Last response. It is null until the first list arrives, and OnNext and OnLast do nothing
        /// while it is null.
        /// </summary>
        private ImgListBackVO listInfo;
        
        public Toggle myPicToggle;
        public Toggle commPicToggle;
        
        public enum ShowType
        {
            ShowUser,
            ShowPublic,
            ShowUserAll,  //这个类型暂时没用
            ShowFile
        }

        private Action<ImgBackVO> ConfirmAction;
        /// <summary>
        /// Only ShowUser and ShowPublic have a case in OnNextOrPre, so refresh and paging send
        /// nothing in the other two modes.
        /// </summary>
        private ShowType curShowType = ShowType.ShowUser;
        
        void Start()
        {
            mgrPicBtn.onClick.AddListener(OnManagerPic);
            refreshBtn.onClick.AddListener(OnRefresh);
            parentFileBtn.onClick.AddListener(OnParentFileBtn);
            closeBtn.onClick.AddListener(OnClose);
            confirmBtn.onClick.AddListener(OnConfirm);
            nextBtn.onClick.AddListener(OnNext);
            preBtn.onClick.AddListener(OnPre);
            firstBtn.onClick.AddListener(OnFirst);
            lastBtn.onClick.AddListener(OnLast);
            
            myPicToggle.onValueChanged.AddListener(OnDisplayMyPic);
            commPicToggle.onValueChanged.AddListener(OnDisplayCommPic);
        }
        
        //管理图片
        private void OnManagerPic()
        {
            Application.OpenURL(ExhibitionHallConst.SITE_MANAGER_WEB);
        }

        private void OnRefresh()
        {
            OnNextOrPre();
        }

        private void OnClose()
        {
            Hide();
        }

        /// <summary>
        /// 跳转至最后一页
        /// </summary>
        private void OnLast()
        {
            if (listInfo == null)
            {
                return;
            }

            // pages comes from the last response, so a request is sent only when not already on
            // that page.
            if (listInfo.pages != currentPage)
            {
                currentPage = listInfo.pages;
                OnNextOrPre();
            }
        }

        /// <summary>
        /// 跳转至第一页
        /// </summary>
        private void OnFirst()
        {
            // Needs no response, so it works before any list has loaded.
            if (1 != currentPage)
            {
                currentPage = 1;
                OnNextOrPre();
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        private void OnNext()
        {
            if (listInfo == null)
            {
                return;
            }

            if (listInfo.pages > currentPage)
            {
                currentPage++;
                OnNextOrPre();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到最后一页", null);
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        private void OnPre()
        {
            if (currentPage > 1)
            {
                currentPage--;
                OnNextOrPre();
            }
            else
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "已经到第一页", null);
            }
        }
        
        /// <summary>
        /// 回退目录
        /// </summary>
        private void OnParentFileBtn()
        {
            // Pops one level and lists page 1. If the popped entry has a nonzero parentId,
            // GetMineByParentId is called with the popped entry's own id. Otherwise, and when the
            // stack is empty, the root is listed. Example: with (0,5) below (5,9), the first press
            // pops (5,9) and requests by parent with 9, and the next press pops (0,5) and lists
            // the root.
            currentPage = 1;

            DirectoryLevel dir = null;
            if(dirStack.Count > 0){
                dir = dirStack.Pop();
            }
            if (dir != null && dir.parentId != 0)
            {
                NetApiFactory.GetFactor<KwaImageApi>().GetMineByParentId(dir.id, currentPage, limitCount,
                (ImgListBackVO imgList) =>
                {
                    listInfo = imgList;
                    ShowImgList();
                });
            }
            else
            {
                Debug.Log("顶级");
                NetApiFactory.GetFactor<KwaImageApi>().GetMineById(0, currentPage, limitCount, 
                    (ImgListBackVO imgList) =>
                    {
                        listInfo = imgList;
                        ShowImgList();
                    });
            }
        }
        
        /// <summary>
        /// 显示我的图片
        /// </summary>
        private void OnDisplayMyPic(bool value)
        {
            // The handler ignores value, so it also runs when the toggle turns off and sends a
            // request each time.
            curShowType = ShowType.ShowUser;
            currentPage = 1;

            ShowUserImage();
        }

        /// <summary>
        /// 显示全部图片
        /// </summary>
        private void OnDisplayCommPic(bool value)
        {
            // Keeps currentPage as it was, so the public list opens at the page number last used
            // in the other mode. Like the handler above, it ignores value.
            curShowType = ShowType.ShowPublic;
            

            ShowPublicImage();
        }
        
        /// <summary>
        /// 选择确认
        /// </summary>
        private void OnConfirm()
        {
            
            if (currentSelect == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择一个图片", null);
                return;
            }

            // imgType is written into the selected VO from the toggle state before the callback
            // runs, so the receiver sees which list it came from.
            currentSelect.imgBackVO.imgType = myPicToggle.isOn ? "user" : "public";
            
            ConfirmAction?.Invoke(currentSelect.imgBackVO);
            Hide();
        }

        /// <summary>
        /// 点击image确定文件夹
        /// </summary>
        /// <param name="_linkImgBackItem"></param>
        public void OnImgSelect(ImgBackItem _linkImgBackItem)
        {
            // currentSelect is set for every selection and is reset to null when the next list
            // arrives. A folder here is loaded at the current page without pushing a
            // DirectoryLevel, so dirStack still describes the previous folder.
            currentSelect = _linkImgBackItem;

            if (currentSelect.imgBackVO.type == 1) //文件夹
            {
                NetApiFactory.GetFactor<KwaImageApi>().GetMineById(currentSelect.imgBackVO.id, currentPage, limitCount,
                (ImgListBackVO imgList) =>
                {
                    listInfo = imgList;
                    ShowImgList();
                });

            }
        }

        public void OnFileSelect(ImageFileItem item)
        {
            currentPage = 1;
            // Each opened folder pushes (its parentId, its id), and its contents start at page 1.
            dirStack.Push(new DirectoryLevel(item.imgBackVO.parentId, item.imgBackVO.id));
            
            NetApiFactory.GetFactor<KwaImageApi>().GetMineById(item.imgBackVO.id, currentPage, limitCount,
            (ImgListBackVO imgList) =>
            {
                listInfo = imgList;
                ShowImgList();
            });
        }
        
        private void OnNextOrPre()
        {
            switch (curShowType)
            {
                case ShowType.ShowUser:
                    DirectoryLevel dir = null;
                    if(dirStack.Count != 0)
                    {
                        dir = dirStack.Peek();
                    }
                    // Paging in user mode re-requests the folder on top of the stack by its id, or
                    // the root (0) when the stack is empty.
                    long parentId = dir == null ? 0 : dir.id;
                    NetApiFactory.GetFactor<KwaImageApi>().GetMineById(parentId, currentPage, limitCount,
                    (ImgListBackVO imgList) =>
                    {
                        listInfo = imgList;
                        ShowImgList();
                    });
                    break;
                case ShowType.ShowPublic:
                    ShowPublicImage();
                    break;
            }
        }
        
        private void ShowUserImage()
        {
            DirectoryLevel dir = null;
            if (dirStack.Count != 0)
            {
                dir = dirStack.Peek();
            }

            // This peeks without popping. When the top has a nonzero parentId, it lists by that
            // parentId; otherwise it lists the root.
            if (dir != null && dir.parentId != 0)
            {
                NetApiFactory.GetFactor<KwaImageApi>().GetMineByParentId(dir.parentId, currentPage, limitCount,
                (ImgListBackVO imgList) =>
                {
                    listInfo = imgList;
                    ShowImgList();
                });
            }
            else
            {
                NetApiFactory.GetFactor<KwaImageApi>().GetMineById(0, currentPage, limitCount,
                (ImgListBackVO imgList) =>
                {
                    listInfo = imgList;
                    ShowImgList();
                });
            }
        }
        
        private void ShowPublicImage()
        {
            NetApiFactory.GetFactor<KwaImageApi>().GetPublicImgList(currentPage, limitCount,
                (ImgListBackVO imgListBackVo) =>
                {
                    listInfo = imgListBackVo;
                    ShowImgList();
                });
        }

        private void ShowImgList()
        {
            // The parent-folder button only works in user mode.
            parentFileBtn.interactable = curShowType == ShowType.ShowUser;
            ClearItem();

            foreach (ImgBackVO item in listInfo.records)
            {
                // Types 0 and 2 become picture items and type 1 becomes a folder item. Any other
                // type is logged and skipped. SetParent with false keeps the pooled item's local
                // layout values.
                switch (item.type)
                {
                    case 0:  //图片
                    case 2:  //解密图片
                        ImgBackItem linkImgBackItem = PoolManager.Instance.LoadItem<ImgBackItem>(ImgBackItem.PrefabName);
                        linkImgBackItem.transform.SetParent(parent, false);

                        linkImgBackItem.Init(item, this);
                        break;
                    case 1: //文件夹
                        ImageFileItem imageFileItem = PoolManager.Instance.LoadItem<ImageFileItem>(ImageFileItem.PrefabName);
                        imageFileItem.transform.SetParent(parent, false);
                        imageFileItem.Init(this, item);
                        break;
                    default:
                        Debug.LogError("未知类型");
                        break;
                }
            }
            
            // The page label reads current/total, e.g. 3/7.
            currentPage = listInfo.current;
            pageText.text = $"{listInfo.current}/{listInfo.pages}";
        }

        private void ClearItem()
        {
            currentSelect = null;
            // GetComponentsInChildren skips inactive objects by default, so only active items are
            // returned to the pool.
            ImgBackItem[] itemArr = parent.GetComponentsInChildren<ImgBackItem>();
            foreach (ImgBackItem item in itemArr)
            {
                item.UnLoad();
            }
            
            ImageFileItem[] fileItemArr = parent.GetComponentsInChildren<ImageFileItem>();
            foreach (ImageFileItem item in fileItemArr)
            {
                item.UnLoad();
            }
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
            // Clearing the stack makes the next Show start at the root. listInfo is kept.
            dirStack.Clear();
            currentSelect = null;
        }

        public override void Show(object args, Action<object> action)
        {
            gameObject.SetActive(true);

            // args must unbox to ShowType, yet the value is replaced by ShowUser two lines later,
            // so every Show opens the user list at page 1.
            curShowType = (ShowType)args;
            ConfirmAction = action;
            currentPage = 1;
            curShowType = ShowType.ShowUser;

            parentFileBtn.interactable = true;
            // If the toggle was off, this fires OnDisplayMyPic, which sends a user request of its
            // own besides the one below.
            myPicToggle.isOn = true;
            ShowUserImage();
        }
    }
}
