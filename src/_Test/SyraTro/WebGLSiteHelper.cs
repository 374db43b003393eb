/*
 * Gathers scene and UI helpers behind one singleton, and the class has no fields of its own. Most
 * of it routes an image model to a view. SwitchFrontView and SwitchFrontFrom2D check
 * ForbidFrontView and panel data, then either save the camera transform and load the front view
 * page chosen by platform, or fall back to the 2D page picked by the model's create type or to the
 * page for the current space type. The other members turn delimited text rows into label and value
 * lines, place commodity markers and linked element items under UI parents, check phone and email
 * strings, read files, and test whether the pointer is over a sprite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using _Test.SyraTro;
using Newtonsoft.Json;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RectTransform = UnityEngine.RectTransform;

namespace _Test.SyraTro
{
    /// <summary>
    /// webGl 移动平台辅助类
    /// </summary>
    public class WebGLSiteHelper : Singleton<WebGLSiteHelper>
    {
         /// <summary>
         /// Front view is refused for a null model, a sort value of 0, or a space whose display
         /// mode is 1 or 3. Forbid2D refuses 2D for modes 2 and 3, so mode 3 blocks both views and
         /// any other mode allows both.
         /// </summary>
         public bool ForbidFrontView(MPanelModel model)
        {
            if (model == null)
                return true;

            if (model.sort == 0)
                return true;

            SpaceSlotModel spaceModel = SpaceManager.Instance.GetSpaceCtrlById(model.spaceId).GetModel<SpaceSlotModel>();

            long mode = spaceModel.displayMode;
            
            if (mode == 1 || mode == 3)
                return true;

            return false;
        }

         /// <summary>
         /// Same rules as the MPanelModel overload, using sortNum instead of sort.
         /// </summary>
         public bool ForbidFrontView(QJImageModel model)
        {
            if (model == null)
                return true;

            if (model.sortNum == 0)
                return true;

            SpaceSlotModel spaceModel = SpaceManager.Instance.GetSpaceCtrlById(model.spaceId).GetModel<SpaceSlotModel>();

            long mode = spaceModel.displayMode;
            
            if (mode == 1 || mode == 3)
                return true;

            return false;
        }
        
        
        public void SwitchFrontFrom2D(QJImageModel model)
        {
            // The image's parent slot must be an ImageSlotController; if there is none, the method
            // returns without doing anything.
            ImageSlotController imgCtrl= SlotManager.Instance.GetSlotController<ImageSlotController>(model.parentId);
      
            if(imgCtrl==null) return;
            MPanelView mPanel = imgCtrl.SlotParent.GetComponent<MPanelView>();
            // With no MPanelView on the slot parent, the id and sort fall back to 0, which sends
            // the call into the fallback branch below.
            long mPanelId = mPanel != null ? mPanel.controller.id : 0;
            
            int mPanelSort = mPanel != null ? MPanelManager.Instance.GetMPanelSortId(mPanelId) : 0;

            // Fallback branch: calls LoadCameraTransInfo(null), re-enables the joystick camera and
            // loads the page for the current space type.
            if (ForbidFrontView(model) || mPanel== null|| mPanelSort == 0)
            {
                GameManager.Instance.LoadCameraTransInfo(null);
                GameManager.Instance.SwitchJoyCameraState(true);
                WebGLSiteHelper.Instance.SwitchPageByCurSpaceType(GameManager.Instance.currentSpaceId);
                return;
            }

            if (mPanelSort != 0)
            {
                GameManager.Instance.SaveCameraTransInfo();

                LoadFrontViewPage(model);
            }
            
        }
        
         public void SwitchFrontView(QJImageModel imgModel)
        {
            if (imgModel == null)
                return;
            // A model without a QJImageView, or one refused by ForbidFrontView, goes to the 2D
            // page instead.
            if (imgModel.controller.GetView<QJImageView>() == null || ForbidFrontView(imgModel))
            {
                Show2DPageByImageCreateType(imgModel);
                return;
            }

            GameManager.Instance.SaveCameraTransInfo();

            LoadFrontViewPage(imgModel);
        }

         public void LoadFrontViewPage(QJImageModel imgModel)
        {
            // Mobile platforms get FrontViewPageAPP and others get FrontViewPage;
            // UnloadFrontViewPage makes the same choice, so it unloads the page of the same kind.
            if (ExhibitionHallTool.IsMobilePlat)
            {
                PageManager.Instance.LoadPage<FrontViewPageAPP>(FrontViewPageAPP.PageName, imgModel);
            }
            else
            {
                PageManager.Instance.LoadPage<FrontViewPage>(FrontViewPage.PageName, imgModel);
            }
        }

        public void UnloadFrontViewPage()
        {
            if (ExhibitionHallTool.IsMobilePlat)
            {
                PageManager.Instance.UnLoadPage(FrontViewPageAPP.PageName);
            }
            else
            {
                PageManager.Instance.UnLoadPage(FrontViewPage.PageName);
            }
        }

        public void MoveCamera(QJImageView view, bool useDotween = false)
        {
            var imgSolt = SlotManager.Instance.GetSlotController<ImageSlotController>(view.controller.model.parentId);
            // The slot size is scaled by 0.001 before fitting; for example, a 1200 by 800 slot
            // becomes 1.2 by 0.8, with a maximum of 1.2.
            var imgScale = imgSolt.GetModel<ImageSlotModel>().size * 0.001f;
            var maxScale = Mathf.Max(imgScale.x, imgScale.y);

            // Fits the larger side to a 60 degree view: 1.2 × 0.5 / tan 30° ≈ 1.04 units in front
            // of the view.
            float distance = maxScale * 0.5f / Mathf.Tan(60f / 2 * Mathf.Deg2Rad);

            Vector3 cameraPos = view.transform.position + view.transform.forward.normalized * distance;
            GameManager.Instance.cameraRig.MoveTo(cameraPos, useDotween,
                p => { GameManager.Instance.cameraRig.LookAt(view.transform.position, false); });
        }

         public bool Forbid2D(QJImageModel model)
        {
            if (model == null)
                return true;

            if (model.sortNum == 0)//1.框内没有img时 (一开始sortNum默认为0)
                return true;

            SpaceSlotModel spaceModel = SpaceManager.Instance.GetSpaceCtrlById(model.spaceId).GetModel<SpaceSlotModel>();

            long mode = spaceModel.displayMode;
            
            // Display modes 2 and 3 block the 2D page.
            if (mode == 2 || mode == 3)
                return true;

            return false;
        }

        public void Hide2DPage()
        {
            // Unloads every 2D page along with the image, sale, detail and hide pages, whichever
            // of them are open.
            PageManager.Instance.UnLoadPage(Show2DNonePage.PageName);
            PageManager.Instance.UnLoadPage(Show2DOnePage.PageName);
            PageManager.Instance.UnLoadPage(Show2DMorePage.PageName);
            PageManager.Instance.UnLoadPage(SiteImg2DCtrlPage.PageName);
            PageManager.Instance.UnLoadPage(ViewImgPage.PageName);
            PageManager.Instance.UnLoadPage(ElementSalePage.PageName);
            PageManager.Instance.UnLoadPage(ElementDetailPage.PageName);
            PageManager.Instance.UnLoadPage(HideImgPage.PageName);
        }

         public void Show2DPageByImageCreateType(QJImageModel model)
        {        
            PathManager.Instance.Stop();
            // A refused model plays its audio instead of opening a page.
            if (Forbid2D(model))
            {
                AudioManager.Instance.PlaySound(model.audioId,"user",false,null,null);
                return;
            }

            // Each listed create type maps to one page; any type not listed here loads nothing.
            if (GetQJImgType(model) == QJIMageCreateType.ByDefault)
            {
                PageManager.Instance.LoadPage<Show2DNonePage>(Show2DNonePage.PageName, model);
                return;
            }

            if (GetQJImgType(model) == QJIMageCreateType.ByMpanel)
            {
                PageManager.Instance.LoadPage<Show2DOnePage>(Show2DOnePage.PageName, model);
                return;
            }

            if (GetQJImgType(model) == QJIMageCreateType.ByTriggerConnectMoreElement)
            {
                PageManager.Instance.LoadPage<Show2DMorePage>(Show2DMorePage.PageName, model);
                return;
            }
        }
        public QJIMageCreateType GetQJImgType(QJImageModel model)
        {
            return model.createType;
        }

        

         public void FormatExcelData(string data,Action<string> callBack)
        {
            // Each "undefined" text is removed before splitting, so those cells become empty and
            // are skipped.
            data = data.Replace("undefined","");
            Debug.LogError(GameManager.Instance.lan+"需要分割的字符串"+data);
            // The first backtick-separated segment is the header row and the second is the content
            // row; later segments are ignored. Each row's cells are split on '|'.
            string[] str = data.Split('`');
            Debug.LogError(str.Length +"--"+ ChildStringSplit(str[0]).Length+"--"+(str.Length > 1 ? ChildStringSplit(str[1]).Length : 0));
            if (str.Length <= 1)
            {
                Debug.LogError("获取数据为空");
                return;
            }

            string[] titleName = ChildStringSplit(str[0]);

            string[] content = ChildStringSplit(str[1]);
            int finalLenth = Math.Min(titleName.Length, content.Length);

            if (titleName == null || content == null)
            {
                Debug.LogError("获取类型为空");
                return;
            }
            string result = "";
            // Columns 0 to 3 are skipped, and pairing stops at the shorter row. Example:
            // "a|b|c|d|Name|Color`1|2|3|4|Cup|" pairs Name with Cup and drops Color because its
            // cell is empty, giving "Name : \nCup\n".
            for (int i = 4; i < finalLenth; i++)
            {
                if (!string.IsNullOrEmpty(titleName[i]) && !string.IsNullOrEmpty(content[i]))
                {
                    result = result + titleName[i] + " : \n" + content[i] + "\n";
                }
            }

            // The callback runs only when at least two segments were found; with fewer, the method
            // returns without calling it.
            callBack?.Invoke(result);
        }

        private string[] ChildStringSplit(string str)
        {
            string[] newStr = str.Split('|');//竖线分割
            if (newStr.Length==0)
            {
                return null;
            }
            return newStr;
        }
        
        public string GetExcelFromDic(Dictionary<string,string> dic,long id)
        {
            string str = "";
            // Looks up the id's decimal string as the key, so 12 becomes "12"; with no such key,
            // the result is an empty string.
            if (dic.ContainsKey(id.ToString()))
            {
               
                foreach (var item in dic)
                {
                    if (item.Key == id.ToString())
                    {
                        str=  FormatStr(item.Value);
                    }
                }
                
            }

            return str;
        }

        private string  FormatStr(string str)
        {
          // Turns each backtick into a line break, so "a`b" becomes "a\nb".
          return str.Replace('`', '\n');
        }




         public void CreateCommodityImg(TriggerModel comm3dModel, Image siteImg, List<TriggerImageItem> triggerItemList)
        {
            TriggerImageItem image = PoolManager.Instance.LoadItem<TriggerImageItem>(TriggerImageItem.PrefabName);
            image.transform.SetParent(siteImg.transform);
            
            triggerItemList.Add(image);
            
            image.Init(comm3dModel);
            // The image's width is the size every marker is fitted against.
            float height = siteImg.rectTransform.sizeDelta.x; 
            // The position is scaled by 100 and by the sprite fit factor, then mirrored on x.
            // Example: a 1000 by 500 sprite with width 400 gives a factor of 0.4, so position
            // (0.5, 0.2, 0) becomes (20, 8, 0) and then (-20, 8, 0).
            Vector3 pos = comm3dModel.position* 100 * AdaptiveImageRect(siteImg.sprite,height);
            pos = pos.SetX(-pos.x);
            image.transform.localScale = comm3dModel.size;
            image.transform.localPosition = pos;
            
            image.GetComponent<RectTransform>().sizeDelta = Vector2.one;
            // The uniform scale set here replaces the size-based scale set above; with width 400,
            // it is 40 on each axis.
            image.transform.localScale = (Vector3.one * height) * 0.1f;

            Graphic render = image.GetComponent<Image>();
            render.raycastTarget = true;
            render.color = ExhibitionHallTool.GetColorByString(comm3dModel.iconColor);
        }
        

        /// <summary>
        /// 将Image设置为适应Sprite时的最大边缩放值
        /// </summary>
        public float AdaptiveImageRect(Sprite _sp, float _maxSize)
        {
            // Divides by the longer side, or by the height when the sides are equal; for example,
            // 1000 by 500 with a maximum of 400 gives 0.4, so the longer side becomes 400.
            if (_sp.rect.width > _sp.rect.height)
                return _maxSize / _sp.rect.width;
            else
                return _maxSize / _sp.rect.height;
        }
        
         public void CreateCorrelationElementImg(QJImageModel model,Transform linkImgParent,List<ElementItem> qJImgLinkElementItemList)
        {
            // A null link list creates nothing; otherwise each linked id gets a pooled item
            // straight away, and the item is filled in when its data request calls back.
            if (model.linkElementIdList == null) return;
            foreach (var item in model.linkElementIdList)
            {
                var linkElement = PoolManager.Instance.LoadItem<ElementItem>(ElementItem.PrefabName);
                linkElement.transform.SetParent(linkImgParent);
                qJImgLinkElementItemList.Add(linkElement);

                // elementId is a fresh copy on each pass, so each callback sets up its own item
                // with its own id.
                long elementId = item;
                
                NetApiFactory.GetFactor<ElementNetApi>().GetItem(elementId,GameManager.Instance.currency.code, elementVo =>
                {
                    // The image URL is the resources base joined with the element's imageUrl.
                    linkElement.Init(ExhibitionHallConst.RESOURCES_URL + elementVo.imageUrl, elementId,elementVo);
                });
            }
        }


        /// <summary>
        /// 跳转页面（根据空间类型设置相应的显示模式）
        /// </summary>
        /// <param name="spaceId"></param>
        public void SwitchPageByCurSpaceType(long spaceId)
        {
            int siteType = 0;
            int.TryParse(GameManager.Instance.currentExhibitionHall.siteTypeCode, out siteType);
            long curSpaceType = SpaceManager.Instance.GetSpaceType(spaceId);
            string name = ExhibitionHallTool.GetSpaceTypeNameById(curSpaceType);
            
            // Checked in order: the search, 暇逛 and 分类 space types unload MainPage and load their
            // own page, the 360 type only turns off the joystick camera, and any other type loads
            // MainPage.
            if (curSpaceType == ExhibitionHallTool.GetSpaceTypeIdByName("搜索"))
            {
                //切换到搜索页面
                PageManager.Instance.UnLoadPage(MainPage.PageName);
                PageManager.Instance.LoadPage(SearchPage.PageName, null);
                return;
            }

            if (curSpaceType == ExhibitionHallTool.GetSpaceTypeIdByName("暇逛"))
            {
                PageManager.Instance.UnLoadPage(MainPage.PageName);
                PageManager.Instance.LoadPage(BrateRelPage.PageName, null);
                return;
            }
            
            if (curSpaceType == ExhibitionHallTool.GetSpaceTypeIdByName("分类"))
            {
                PageManager.Instance.UnLoadPage(MainPage.PageName);
                PageManager.Instance.LoadPage(SortPage.PageName, null);
                return;
            }
            
            if (curSpaceType == ExhibitionHallTool.GetSpaceTypeIdByName("360"))
            {
                GameManager.Instance.SwitchJoyCameraState(false);
                return;
            }

            //切换到主页
            PageManager.Instance.LoadPage(MainPage.PageName, null);
        }
        
        /// <summary>
        /// 验证电话号码是否符合正则表达式
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool PhoneisTrue(string userName)
        {
            // Requires a leading 1, then one digit from 3 to 9, then exactly nine digits.
            return Regex.IsMatch(userName, @"^1[3-9]\d{9}$");      
        }

        /// <summary>
        /// 验证邮箱是否符合正则表达式
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public bool EmailisTrue(string userName)
        {
            return Regex.IsMatch(userName, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");      
        }

        public byte[] ReadTexture(string path)
        {
            Debug.Log(" @ ! the texture path is + !!    "+path);

            // FileMode.Open throws if the file does not exist; the whole file is read into one
            // array sized from its length.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            fs.Seek(0, SeekOrigin.Begin);
            byte[] bytes = new byte[fs.Length];

            fs.Read(bytes, 0, (int)fs.Length);
            fs.Close();
            fs.Dispose();
            fs = null;

            return bytes;
        }

        
        // comm3d的text处理
        // 传进主体文字
        public void SetText(Text te, string str)
        {
            // When the string is null or empty, this hides the parent object, not just the text.
            if (string.IsNullOrEmpty(str))
            {
                te.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                te.transform.parent.gameObject.SetActive(true);
                te.text = str;
            }
        }

        
        
        #region 指针

        public bool TriggerTypeCreateHUD(TriggerModel trigger)
        {
            // Returns true only for a trigger whose link type name is "加载模型".
            if (ExhibitionHallTool.GetTriggerTypeNameById(trigger.linkType) == "加载模型")
            {
                return true;
            }

            return false;
        }

        public bool IsClickSprite()
        {
            PointerEventData pointerEventData = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            pointerEventData.position = Input.mousePosition;
            var objList = new List<RaycastResult>();
            // Raycasts at the mouse position through every raycaster of the current EventSystem.
            UnityEngine.EventSystems.EventSystem.current.RaycastAll(pointerEventData, objList);
            SpriteRenderer sr = null;
            // TryGetComponent writes sr for each hit it tests, and Find stops at the first match,
            // so sr is non-null exactly when some hit has a SpriteRenderer.
            Predicate<RaycastResult> match = item => { return item.gameObject.TryGetComponent(out sr); };
            var v = objList.Find(match);
            return (sr != null);
        }
        #endregion

        
    }
}
