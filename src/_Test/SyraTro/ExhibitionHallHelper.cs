/*
 * Loads, synchronizes, edits and tears down an exhibition hall scene as a singleton that
 * coordinates many scene managers and network APIs. LoadBfile deserializes a JSON file into
 * spaces, and LoadTfile adds roaming points and paths from the file manager's path data.
 * SwitchSpace places a space's slots, then runs SynchronizeServerInfo, which sends a batch of list
 * requests and calls back once every reply has been counted. DealWithBatchAddImgByServer turns
 * panel data that is still pending from the server into image slots, images and triggers through a
 * chain of asynchronous calls that report to a local counter. Camera placement, screen capture,
 * layout clamping, QR encoding, native camera and PlayerPrefs helpers complete the class, and
 * UnLoadAll clears the managers in a fixed order.
 */
using Paroxe.PdfRenderer;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using FENVALIX.SELVELIA.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ZXing;

namespace _Test.SyraTro
{
    /// <summary>
    /// QJ.ExhibitionHall空间处理帮助类（各种资源请求）
    /// </summary>
    public class ExhibitionHallHelper : Singleton<ExhibitionHallHelper>
    {
        /// <summary>
        /// Incremented just before each request is sent in SynchronizeServerInfo, and compared
        /// against syncDataCurCount in CheckSynchronizeServerInfo to tell when every reply has
        /// arrived.
        /// </summary>
        private int syncDataCount = 0;//名铭相关通过接口需要发起同步请求的数据总和
        /// <summary>
        /// Incremented once per reply callback; both counters are reset at the start of
        /// SynchronizeServerInfo and are shared by every callback that is still pending.
        /// </summary>
        private int syncDataCurCount = 0;//当前进行名铭相关同步请求的数据数量

        public CopyManager copyMgr = new CopyManager();

        /// <summary>
        /// 释放所有资源
        /// </summary>
        public void UnLoadAll()
        {
            // Deselection runs only on the Windows platform, and it comes before any manager is
            // cleared.
            if (ExhibitionHallTool.IsWindowsPlatform)
            {
                SelectObjectManager.Instance.DeselectAll();
            }
            SlotManager.Instance.ClearAll();//需要最先清理
            // Stops every coroutine on the download helper so that downloads started for the old
            // hall do not continue while the managers below are emptied.
            AssetDownloadHelper.instance.StopAllCoroutines();//停止所有当前协程
            PageManager.Instance.UnLoadAllPageData();//卸载所有分页
            GameManager.Instance.ResetData();//卸载宇宙数据
            PathManager.Instance.ClearData();//卸载漫游点及漫游路径
            PointManager.Instance.ClearData();//卸载地图漫游点
            SpaceManager.Instance.ClearData();//卸载空间
            SpaceEditHelper.Instance.Cleanup();//卸载拖拽复制数据
            GoodsModelManager.Instance.ClearData();//卸载空间内产品
            MPanelManager.Instance.ClearData();//卸载空间内带板
            // The two network layers are aborted after the scene data is cleared, and
            // ExhibitionHallConst is reset last.
            QJDownloader.Instance.Abort();//QJDownloader数据清理
            QCNetManager.instance.Abort();//请求数据清理
            ExhibitionHallConst.ClearData();
        }

        /// <summary>
        /// 创建B文件并上传
        /// </summary>
        /// <param name="data">数据</param>
        public void LoadBfile(byte[] data,Action onLoadingDown = null)
        {
            // The byte array is decoded as UTF-8 text and handed to the file manager's
            // deserializer. Spaces are put into the scene only inside its callback, and
            // onLoadingDown, which may be null, runs right after LoadSpaceIntoScene returns.
            string jsonStr = Encoding.UTF8.GetString(data);
            ExhibitionHallFileManager.Instance.Deserialize(jsonStr, (ExhibitionHallData exhibitionHallData) =>
            {
                SlotManager.Instance.LoadSpaceIntoScene(exhibitionHallData.GetSpaceModels());
                onLoadingDown?.Invoke();
            });

        }

        /// <summary>
        /// 同步服务器信息
        /// </summary>
        public void SynchronizeServerInfo(Action onComplete)
        {
            // Both counters restart at zero, so counts from an earlier call are dropped. With two
            // spaces, one of which has a panorama, the total becomes 11 fixed requests + 2 panel
            // lists + 1 panorama = 14, and onComplete runs on the 14th reply.
            syncDataCount = 0;
            syncDataCurCount = 0;

            // 空间列表同步
            {
                syncDataCount += 1;
                // The server space list updates SpaceManager. The loop below uses the spaces
                // SlotManager already holds, not this reply.
                NetApiFactory.GetFactor<SpaceNetApi>().GetListInfo(GameManager.Instance.currentExhibitionHall.id, (SpaceListBackVO backVoList) =>
                {
                    SpaceManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }        

            // 所有空间下的名铭板列表，和获取全景图
            {
                // Each space adds one panel-list request. A space that already has a panorama adds
                // one more request, whose reply replaces panoBackVO with the server version.
                List<ASlotModelBase> spaceList = SlotManager.Instance.GetSlotModels<SpaceSlotController>();
                foreach (var spaceModel in spaceList)
                {
                    syncDataCount += 1;
                    NetApiFactory.GetFactor<MPanelNetApi>().GetListInfo(spaceModel.id, (MPanelInfoListBackVO backVoList) =>
                    {
                        MPanelManager.Instance.SynchronizeServerInfo(backVoList);
                        CheckSynchronizeServerInfo(onComplete);
                    });
                   
                    // Only spaces whose panorama object is set get a refresh. The cast expects
                    // each slot model returned for SpaceSlotController to be a SpaceSlotModel.
                    if((spaceModel as SpaceSlotModel).panoBackVO!=null)
                    {
                        syncDataCount += 1;
                        NetApiFactory.GetFactor<PanoramaNetApi>().GetItem((spaceModel as SpaceSlotModel).panoBackVO.id, (panoramaBackVO) =>
                        {
                            (spaceModel as SpaceSlotModel).panoBackVO = panoramaBackVO;
                            CheckSynchronizeServerInfo(onComplete);
                        });
                    }
                }
            }

            // 2D图片列表
            {
                syncDataCount += 1;
                NetApiFactory.GetFactor<SiteImgNetApi>().GetListInfo(GameManager.Instance.currentExhibitionHall.id, (SiteImgListBackVO backVoList) =>
                {
                    SlotManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }        

            //触发器列表（商品列表）
            {
                syncDataCount += 1;
                NetApiFactory.GetFactor<TriggerNetApi>().GetListInfo(GameManager.Instance.currentExhibitionHall.id, (CommodityListBackVO backVoList) =>
                {
                    SlotManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }      

            //元素列表
            {
                syncDataCount += 1;
                // Unlike the other list requests, the element request passes two extra arguments.
                // Its reply goes to SlotManager, as the image, trigger and text lists do.
                NetApiFactory.GetFactor<ElementNetApi>().GetListInfo(GameManager.Instance.currentExhibitionHall.id, (ElementListBackVO backVoList) =>
                {
                    SlotManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                }, 100 * 30, 1);
            }

            //文字列表
            {
                syncDataCount += 1;
                NetApiFactory.GetFactor<TextSlotNetApi>().GetListInfo(GameManager.Instance.currentExhibitionHall.id, (TextSlotInfoListBackVO backVoList) =>
                {
                    SlotManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }

            //精调漫游点列表
            {
                syncDataCount += 1;
                // Roaming points and inspection points both feed PointManager, and the four path
                // lists below all feed PathManager.
                NetApiFactory.GetFactor<RoamingPointNetApi>().GetListBySiteId(GameManager.Instance.currentExhibitionHall.id, (RoamingPointListBackVO backVoList) =>
                {
                    PointManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }

            //巡视点列表
            {
                syncDataCount += 1;
                NetApiFactory.GetFactor<XWPointNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (XWPointListBackVO backVoList) =>
                {
                    PointManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }

            //资质漫游路径列表
            {
                syncDataCount += 1;
                NetApiFactory.GetFactor<RoamingPathNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (RoamingPathListBackVO backVoList) =>
                {
                    PathManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }

            //巡视路径列表
            {
                syncDataCount += 1;
                NetApiFactory.GetFactor<XWPathNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (XWPathListBackVO backVoList) =>
                {
                    PathManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }

            //临时路径列表
            {
                syncDataCount += 1;
                NetApiFactory.GetFactor<RotatePathNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (RotatePathListBackVO backVoList) =>
                {
                    PathManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }

            //分组路径列表
            {
                syncDataCount += 1;
                // Group paths use GetMineList instead of GetList, and this is the last request
                // counted.
                NetApiFactory.GetFactor<GroupPathNetApi>().GetMineList(GameManager.Instance.currentExhibitionHall.id, (GroupPathListBackVO backVoList) =>
                {
                    PathManager.Instance.SynchronizeServerInfo(backVoList);
                    CheckSynchronizeServerInfo(onComplete);
                });
            }
        }

        /// <summary>
        /// 批量删除槽位
        /// </summary>
        /// <param name="list">槽位</param>
        /// <param name="callback">回调函数</param>
        public void DeleteSlotList(List<ASlotControllerBase> list, Action callback)
        {
            // An empty list calls back at once and sends no request.
            if (list.Count == 0)
            {
                callback();
                return;
            }
            // count tracks the two server batch removals. callback fires when the second of them
            // answers, whichever one finishes first.
            int count = 0;
            //删除触发器
            var triggerSlots = list.FindAll(slot => slot is TriggerSlotController);
            // Trigger slots are removed from the scene at once, with no server request.
            foreach (var item in triggerSlots)
            {
                SlotManager.Instance.DeleteSlot(item.id);
            }

            //删除文字信息
            var textSlots = list.FindAll(slot => slot is TextSlotController);
            // Text ids are taken from the model, while image ids below come from the controller.
            // Text slots leave the scene only after the server confirms the batch removal.
            List<long> textIds = textSlots.Select(text => text.model.id).ToList();
            NetApiFactory.GetFactor<TextSlotNetApi>().BatchRemove(textIds, () =>
            {
                count++;
                foreach (var item in textSlots)
                {
                    SlotManager.Instance.DeleteSlot(item.id);
                }
                if (count == 2)
                {
                    callback?.Invoke();
                }
            });

            //删除二维图片
            var qjImgSlots = list.FindAll(slot => slot is QJImageSlotController);
            List<long> qjimgIds = qjImgSlots.Select(qjimg => qjimg.id).ToList();
            // Image slots are likewise removed from the scene only inside the server callback.
            NetApiFactory.GetFactor<SiteImgNetApi>().BatchRemove(qjimgIds, () =>
            {
                count++;
                foreach (var item in qjImgSlots)
                {
                    SlotManager.Instance.DeleteSlot(item.id);
                }
                if (count == 2)
                {
                    callback?.Invoke();
                }
            });

            //暂无接口删除临时图片(ImageSlotController)
            var imgPanel = list.FindAll(slot => slot is ImageSlotController);
            // Temporary image slots are removed locally only and do not count towards the two
            // replies.
            foreach (var item in imgPanel)
            {
                SlotManager.Instance.DeleteSlot(item.id);
            }

        }

        /// <summary>
        /// 处理用户进去行政厅后，把服务器传的名铭板的图或者图标添加在名铭板上，并转为二维图片
        /// </summary>
        /// <param name="callBack"></param>
        public void DealWithBatchAddImgByServer(Action callBack)
        {
            // A nonzero dataId marks a panel that still carries an image or element from the
            // server, waiting to be turned into slots.
            List<MPanelModel> mPanelList = MPanelManager.Instance.GetAllMPanelModels().FindAll(mpanel => mpanel.dataId != 0);
            List<ASlotControllerBase> slotList = new List<ASlotControllerBase>();

            if (mPanelList.Count == 0)
            {
                callBack?.Invoke();
                return;
            }

            foreach (var item in mPanelList)
            {
                // GetComponentsInChildren also returns any SlotViewBase on the panel view itself,
                // so that controller is collected along with the slots beneath it.
                SlotViewBase[] slots = item.controller.view.GetComponentsInChildren<SlotViewBase>();
                if (slots.Length > 0)
                {
                    slotList.AddRange(slots.Select(view => view.controller));
                }
            }

            var imgSlots = new List<QJImageSlotController>();
            var triggerSlots = new List<TriggerSlotController>();
            slotList.AddRange(imgSlots);
            slotList.AddRange(triggerSlots);

            if (mPanelList.Count > 0)
            {
                // Old slots under the panels are deleted first, and the new image slots are built
                // only in DeleteSlotList's callback.
                DeleteSlotList(slotList, () => BatchAddImagSlot(mPanelList, callBack));
            }
        }

        /// <summary>
        /// 计算出需要添加的槽位
        /// </summary>
        /// <param name="mPanelList">要添加槽位的名铭板</param>
        /// <param name="callBack">回调函数</param>
        public void BatchAddImagSlot(List<MPanelModel> mPanelList, Action callBack)
        {
            // The whole element list is fetched once so that dataType 2 panels can be matched to
            // an element by id.
            NetApiFactory.GetFactor<ElementNetApi>().GetListInfo(GameManager.Instance.currentExhibitionHall.id, (ElementListBackVO backVoList) =>
            {
                List<ElementBackVO> elementData = new List<ElementBackVO>();
                elementData.AddRange(backVoList.records);

                // i counts panels finished by the paths below. When it reaches mPanelList.Count,
                // the callback runs and the hall is saved, so each path has to add exactly one.
                int i = 0;
                foreach (MPanelModel panelModel in mPanelList)
                {
                    BoxCollider collider = panelModel.controller.view.GetComponent<BoxCollider>();
                    // A plate without a BoxCollider is skipped but counted, so later plates are
                    // still processed and the count can reach the total.
                    if (collider == null)
                    {
                        i++;
                        if (i == mPanelList.Count)
                        {
                            callBack?.Invoke();
                            ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name);
                        }
                        continue;
                    }
                    // The image slot sits 0.01 in front of the panel along local z, takes the
                    // collider's footprint scaled by 1000, and has its depth fixed at 1000. For
                    // example, a 0.2 x 0.3 collider gives a 200 x 300 x 1000 slot.
                    Vector3 pos = new Vector3(0, 0, 0.01f);
                    Quaternion rotate = Quaternion.identity;
                    Vector3 size = collider.size * 1000f;
                    size = size.SetZ(1000f);
                    long mpanelOrder = panelModel.controller.view.GetComponent<SubPartView>().model.id;
                    // The slot is attached to the panel by the panel's id and created in the scene
                    // before the image request, so the image built next can reference it.
                    ImageSlotModel imgSlotModel = new ImageSlotModel(ExhibitionHallTool.NewId(), panelModel.spaceId, pos, size, rotate, AttachType.mpanel, panelModel.id);
                    SlotManager.Instance.CreateSlotByModel(imgSlotModel);

                    // dataType 1 treats dataId itself as the image id. dataType 2 treats it as an
                    // element id and uses that element's imageId.
                    if (panelModel.dataType == 1)
                    {
                        CreateQJImgByKImgId(panelModel.dataId, imgSlotModel, panelModel.sort, QJIMageCreateType.ByDefault, (QJImageModel qjImgmModel) =>
                        {
                            // Once the image exists, the pending fields are zeroed and sent to the
                            // server, so the dataId filter skips this panel on the next
                            // DealWithBatchAddImgByServer call.
                            panelModel.dataId = 0;
                            panelModel.dataType = 0;
                            panelModel.elementId = 0;
                            NetApiFactory.GetFactor<MPanelNetApi>().Update(panelModel);
                            i++;
                            if (i == mPanelList.Count)
                            {
                                callBack?.Invoke();
                                ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name);
                            }
                        });
                    }
                    else if (panelModel.dataType == 2)
                    {
                        // A missing element is still counted as finished, so the remaining panels
                        // can complete the count.
                        var element = elementData.Find(elementVo => panelModel.dataId == elementVo.id);
                        if (element == null)
                        {
                            i++;
                            if (i == mPanelList.Count)
                            {
                                callBack?.Invoke();
                                ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name);
                            }
                            continue;
                        }
                        CreateQJImgByKImgId(element.imageId, imgSlotModel, panelModel.sort, QJIMageCreateType.ByMpanel, (QJImageModel qjImgModel) =>
                           {
                               // The panel keeps the element id and takes the element's code as
                               // its name, and its view is refreshed before the server update.
                               panelModel.dataId = 0;
                               panelModel.dataType = 0;
                               panelModel.elementId = element.id;
                               panelModel.name = element.code;
                               (panelModel.controller as MPanelSlotController).UpdateView();
                               NetApiFactory.GetFactor<MPanelNetApi>().Update(panelModel);

                               // The trigger is created only after the image has a server record,
                               // and the image is sent to the server again after the trigger has
                               // been added.
                               CreateTriggerByElement(qjImgModel, element, () =>
                               {
                                   NetApiFactory.GetFactor<SiteImgNetApi>().Update(GameManager.Instance.currentExhibitionHall.id, qjImgModel, null);
                                   i++;
                                   if (i == mPanelList.Count)
                                   {
                                       callBack?.Invoke();
                                       ConfirmCompleteMeditor.OnSave(GameManager.Instance.currentExhibitionHall.name);
                                   }
                               });
                           });
                    }
                }
            }, 99, 1);
        }

        /// <summary>
        /// 动态创建商品触发器
        /// </summary>
        /// <param name="qjImgModel">二维图片</param>
        /// <param name="elementBackVo">元素信息</param>
        /// <param name="callBack">回调函数</param>
        /// <param name="createWithParent">父级类型</param>
        public void CreateTriggerByElement(QJImageModel qjImgModel, ElementBackVO elementBackVo, Action callBack, AttachType createWithParent = AttachType.none)
        {
            var triggerList = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(qjImgModel.id);
            // Triggers stack above their image: an image at layer 3 that already has 2 triggers
            // gives the new one layer 6.
            var layer = qjImgModel.layer + 1 + triggerList.Count; // 触发器的层级 大于 二维图片
            var backVo = qjImgModel.imageVo;
            // The trigger takes the image's size and space, is attached to the image by id, and
            // gets the next sort number for triggers.
            TriggerModel model = new TriggerModel(qjImgModel.spaceId, AttachType.qjImg, qjImgModel.id, qjImgModel.size, layer, SlotDirection.Horizontal,
                SlotManager.Instance.GetNewSortNum<TriggerSlotController>());
            // Only triggers created for a panel get a link type looked up by name, with the
            // element id as the link value.
            if (createWithParent == AttachType.mpanel)
            {
                model.linkType = ExhibitionHallTool.GetTriggerTypeIdByName("2D展示单元信息");
                model.typeValue = elementBackVo.id.ToString();
            }
            model.SetElementId(elementBackVo.id);
            model.UpdateInfo(elementBackVo.code, elementBackVo.name, elementBackVo.triggerType, elementBackVo.triggerValue, string.Empty, string.Empty, 0);
            // The mask page stays up for the length of the Add request and is removed in its
            // callback. The trigger slot is created locally only after the server accepts it, and
            // is then updated with the server reply.
            PageManager.Instance.LoadPage(UIMaskPage.PageName);
            NetApiFactory.GetFactor<TriggerNetApi>().Add(model, (CommodityBackVO backvo) =>
            {
                PageManager.Instance.UnLoadPage(UIMaskPage.PageName);
                SlotManager.Instance.CreateSlotByModel(model);
                SlotManager.Instance.UpdateData(backvo);
                callBack?.Invoke();
            });
        }

        /// <summary>
        /// 根据vo的id获取file信息并创建二维图片
        /// </summary>
        /// <param name="id"></param>
        /// <param name="imgSlotModel"></param>
        /// <param name="sortNum"></param>
        /// <param name="createType"></param>
        /// <param name="callBack"></param>
        public void CreateQJImgByKImgId(long id, ImageSlotModel imgSlotModel, int sortNum, QJIMageCreateType createType, Action<QJImageModel> callBack = null)
        {
            // The image record is fetched by id, and its id and imgType fields are overwritten
            // before use.
            NetApiFactory.GetFactor<KwaImageApi>().Query(id, (QCResultVO res) =>
            {
                ImgBackVO imgBackVO = ImgBackVO.Deserialize(res.data);
                imgBackVO.id = id;
                imgBackVO.imgType = "user";

                Vector2 imgSize = imgSlotModel.size;
                Vector3 pos = new Vector3(0, 0, 0.0001f);
                // The new image model has id 0, is attached to the image slot, and sits 0.0001 in
                // front of it on the slot's layer. Its size is fitted from the slot size and the
                // image's width and height.
                QJImageModel qjImgModel = new QJImageModel(0, imgSlotModel.id, imgSlotModel.spaceId, pos, Quaternion.identity,
                    Utils.GetAdaptSize(imgSize.x, imgSize.y, imgBackVO.width, imgBackVO.height), imgBackVO, imgSlotModel.layer, sortNum, createType);

                // The slot is created in the scene, and callBack runs, only after the server Add
                // replies.
                NetApiFactory.GetFactor<SiteImgNetApi>().Add(GameManager.Instance.currentExhibitionHall.id, qjImgModel, (SiteImageBackVO backVo) =>
                {
                    SlotManager.Instance.CreateSlotByModel(qjImgModel);
                    SlotManager.Instance.UpdateData(backVo);
                    callBack?.Invoke(qjImgModel);
                });
            });
        }

        /// <summary>
        /// 处理服务端数据
        /// </summary>
        /// <param name="onComplete"></param>
        private void CheckSynchronizeServerInfo(Action onComplete)
        {
            // Each reply adds one, and onComplete runs on the reply that makes the two counters
            // equal.
            syncDataCurCount += 1;
            if (syncDataCount == syncDataCurCount)
            {
                Debug.Log("同步服务端数据完成");
                if(onComplete != null)
                {
                    onComplete();
                }
            }
        }

        /// <summary>
        /// 设置漫游点路径
        /// </summary>
        public void LoadTfile(Action onLoadingDown = null)
        {
            // Points are loaded before paths. The zero inspection point id is both passed to
            // LoadIntoScene and stored on PointManager, and paths are given the camera rig.
            PathData pathData = ExhibitionHallFileManager.Instance.exhibitionHallData.pathData;
            PointManager.Instance.LoadIntoScene(pathData.pointList, ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.zeroXWPointNetId);
            PointManager.Instance.zeroXWPointNetId = pathData.zeroXWPointNetId;
            PathManager.Instance.LoadIntoScene(pathData.pathList, GameManager.Instance.cameraRig);
            if (onLoadingDown != null)
            {
                onLoadingDown();
            }
        }

        //加载巡视路径
        public void LoadXWPath(Action onComplete)
        {
            // Each inspection path controller is matched to the server record with the same netId.
            // The first match updates it and ends the inner search, and controllers with no match
            // stay unchanged.
            NetApiFactory.GetFactor<XWPathNetApi>().GetList(GameManager.Instance.currentExhibitionHall.id, (XWPathListBackVO xwPathListBackVO) =>
            {
                List<XWPathController> xwPathCtrls = PathManager.Instance.GetPathControllers<XWPathController>();
                foreach (XWPathController xwPathCtrl in xwPathCtrls)
                {
                    foreach (XWPathBackVO xwPathBackVO in xwPathListBackVO.records)
                    {
                        if (xwPathCtrl.model.netId == xwPathBackVO.id)
                        {
                            PathManager.Instance.UpdateXWPath(xwPathCtrl, xwPathBackVO);
                            break;
                        }
                    }
                }
                onComplete?.Invoke();
            });
        }

        /// <summary>
        /// 截屏
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="camera"></param>
        /// <returns></returns>
        public Texture2D TakePicture(int width, int height, Camera camera)
        {
            // Depth buffer is 24 bits. The texture is created on each call and released after the
            // read.
            RenderTexture rt = new RenderTexture(width, height, 24);
            // ReadPixels copies from whichever RenderTexture is active, so rt is made active and
            // the camera renders into it before the read. Apply then uploads the pixels to the
            // returned texture, which the caller owns.
            RenderTexture.active = rt;
            camera.targetTexture = rt;
            Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
            camera.Render();
            image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            image.Apply();
            // The camera target and the active texture are reset before rt is released, so later
            // rendering does not go to a destroyed texture.
            camera.targetTexture = null;
            RenderTexture.active = null;
            rt.Release();
            UnityEngine.Object.Destroy(rt);
            return image;
        }

        /// <summary>
        /// 限制位置在RectTransform范围内
        /// </summary>
        /// <param name="parentRect">父节点</param>
        /// <param name="childRect">子节点</param>
        /// <param name="position">位置</param>
        /// <returns></returns>
        public Vector3 ClampPosInParentRect(RectTransform parentRect, RectTransform childRect, Vector3 position)
        {
            Vector3 newPos = position;
            // This is half the free room on each axis. A parent 800 wide and a child 200 wide at
            // scale 1 give limitX = 300, so an x of 350 becomes 300. The range is symmetric about
            // zero, so it keeps the child inside when position is measured between the two
            // centres.
            float limitX = (parentRect.sizeDelta.x - childRect.sizeDelta.x * childRect.localScale.x) * 0.5f;
            float limitY = (parentRect.sizeDelta.y - childRect.sizeDelta.y * childRect.localScale.y) * 0.5f;

            newPos.x = Mathf.Clamp(newPos.x, -limitX, limitX);
            newPos.y = Mathf.Clamp(newPos.y, -limitY, limitY);

            return newPos;
        }

        /// <summary>
        /// 限制位置在RectTransform范围内
        /// </summary>
        /// <param name="limitArea">限制区域</param>
        /// <param name="childRect">子节点</param>
        /// <param name="position">位置</param>
        /// <returns></returns>
        public Vector3 ClampPosInParentRect(Vector2 limitArea, RectTransform childRect, Vector3 position)
        {
            Vector3 newPos = position;
            // Works like the RectTransform overload, with limitArea taking the place of the
            // parent's size.
            float limitX = (limitArea.x - childRect.sizeDelta.x * childRect.localScale.x) * 0.5f;
            float limitY = (limitArea.y - childRect.sizeDelta.y * childRect.localScale.y) * 0.5f;

            newPos.x = Mathf.Clamp(newPos.x, -limitX, limitX);
            newPos.y = Mathf.Clamp(newPos.y, -limitY, limitY);

            return newPos;
        }


        public Color32[] EncodeQR(string textForEncoding, int width, int height)
        {
            // ZXing renders the text as a QR code of the given width and height and returns it as
            // an array of Color32 pixels.
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    Height = height,
                    Width = width
                }
            };
            return writer.Write(textForEncoding);
        }

        // 模式切换时临时隐藏全景图，防止因全景图没有Collider导致的射线检测错误
        public void SwitchMode()
        {
            foreach (ImageSlotController img in SlotManager.Instance.GetSlotControllers<ImageSlotController>())
            {
                // Editor mode turns both the renderer and the collider on, and any other mode
                // turns both off.
                bool enabled = SlotManager.Mode == ExhibitionMode.Editor;
                img.EnabelRender(enabled);
                img.EnabelCollider(enabled);
            }
        }

        /// <summary>
        /// 禁用空间拖拽操作，用于限制空间叠加高亮显示
        /// </summary>
        public void ForbidenSelectView()
        {
            foreach (var item in SlotManager.Instance.GetSlotControllers<SubPartSlotController>())
            {
                // Subparts whose view name starts with ExhibitionHallConst.M_ are left alone. All
                // the others keep their highlight colour but with alpha set to zero.
                if (!item.view.name.StartsWith(ExhibitionHallConst.M_))
                {
                    var highlighter = item.view.GetComponent<HighlightingSystem.Highlighter>();
                    highlighter.constantColor = new Color(highlighter.constantColor.r, highlighter.constantColor.g, highlighter.constantColor.b, 0);
                }
            }
        }

        public void SwitchMultipleCeiling(bool value)
        {
            List<SpaceSlotController> spaceCtrl = SlotManager.Instance.GetSlotControllers<SpaceSlotController>();
            foreach (var space in spaceCtrl)
            {
                // Passing true includes inactive children, so RF_ meshes hidden by an earlier call
                // are found again when value is true.
                var ceiling = space.view.GetComponentsInChildren<MeshRenderer>(true);
                foreach (var mesh in ceiling)
                {
                    // When value is true, CE_ meshes move to the Default layer; when false, they
                    // move to the Ceiling layer. RF_ meshes are shown or hidden to match value.
                    if (mesh.transform.name.Contains(ExhibitionHallConst.CE_))
                    {
                        if (value)
                        {
                            mesh.gameObject.layer = LayerMask.NameToLayer("Default");
                        }
                        else
                        {
                            mesh.gameObject.layer = LayerMask.NameToLayer("Ceiling");
                        }
                    }
                    if (mesh.transform.name.Contains(ExhibitionHallConst.RF_))
                    {
                        mesh.gameObject.SetActive(value);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前所在空间的空间点位
        /// </summary>
        /// <returns></returns>
        public Vector3 GetCurrentSpacePos()
        {
            // The camera rig position is probed at height 1.5 to find the current space, and the
            // centre of that space's bounds is returned. If no space is found, the top-down
            // fallback is used with y set to 1.5, which gives (0, 1.5, 0) when the fallback itself
            // finds no space.
            var xpos = Vector3Extension.SetY(GameManager.Instance.cameraRig.position, 1.5f);
            var curSpace = SpaceManager.Instance.FindSpaceIdContainsPosition(xpos);
            var spaceBounds = SpaceManager.Instance.GetAllSingleSpaceBounds();
            if (spaceBounds.ContainsKey(curSpace))
            {
                return spaceBounds[curSpace].center;
            }
            else
            {
                return Vector3Extension.SetY(GetCameraTopDownPos(), 1.5f);
            }

        }

        /// <summary>
        /// 获取当前所在空间的上方点位
        /// </summary>
        /// <returns></returns>
        public Vector3 GetCurrentTopPos()
        {
            //俯视切换的时候，将摄像头的视角设置为60度  保证切换后整个场景都能完整看到
            GameManager.Instance.cameraCtrl.cameraComponent.SetCameraFOV(60);
            // Returned unchanged when the bounds have no positive width along x.
            Vector3 outputpos = new Vector3(0, 10, 0);
            var xpos = Vector3Extension.SetY(GameManager.Instance.cameraRig.position, 1.5f);
            var curSpace = SpaceManager.Instance.FindSpaceIdContainsPosition(xpos);
            var spaceBounds = SpaceManager.Instance.GetAllSingleSpaceBounds();
            Bounds bounds;

            if (spaceBounds.ContainsKey(curSpace))
            {
                bounds = spaceBounds[curSpace];
            }
            else
            {
                //如果没找到对应空间的包围盒，则默认获取相机移动过程中的位置作为俯视点位
                return GetCameraTopDownPos();
            }

            // The height is minus the bounds width plus 3, times the cosine of cameraFOV.
            // Mathf.Cos reads its argument in radians, so with cameraFOV at 60 and a space 10
            // wide, -13 x cos(60) gives a y of about 12.4.
            float maxValue = 0;
            Vector3 boundsSize = bounds.size;
            
            if (boundsSize.x > maxValue)
            {
                maxValue = boundsSize.x;
                maxValue = maxValue + 3;
                float yheight = -maxValue * Mathf.Cos(GameManager.Instance.cameraCtrl.cameraComponent.cameraFOV);
                outputpos.Set(bounds.center.x, yheight, bounds.center.z);

            }

            return outputpos;

        }

        private Vector3 GetCameraTopDownPos()
        {
            // Starts at the rig's x and z at the user's default camera height. This is also the
            // result when no ceiling is found.
            Vector3 pos = GameManager.Instance.cameraRig.position.SetY(ExhibitionHallConst.USER_DEFAULT_DATA.cameraNodeHeight);
            bool isFindCeiling = false;
            //场景里的空间可能非常多，遍历会产生大量无用的组件，这里只取相机正下方的空间类型，便于查找房顶及动态调整空间高度
            SpaceSlotController spaceSlotController = SpaceManager.Instance.GetSpaceInfoContainsPosition(pos);
            // If there is no space under the camera, a popup is shown and Vector3.zero is
            // returned.
            if (spaceSlotController == null)
            {
                PageManager.Instance.LoadPage(PopWinPage.PageName, "当前相机不在空间内，请点选顶部相机归零后再操作。");
                return Vector3.zero;
            }
            var spaceCtrl = SlotManager.Instance.GetSlotControllersByParentId<SubPartSlotController>(spaceSlotController.id);

            float maxValue = 0;
            // Among the space's subparts whose names contain CE_, the one with the widest renderer
            // bounds along x sets the result. Its x and z are used, with a height from the same
            // width-plus-3 cosine formula as GetCurrentTopPos.
            foreach (var item in spaceCtrl)
            {
                var ceiling = item.view;
                if (ceiling != null)
                {
                    if (ceiling.transform.name.Contains(ExhibitionHallConst.CE_))
                    {
                        isFindCeiling = true;
                        Vector3 boundsSize = ceiling.gameObject.GetComponent<MeshRenderer>().bounds.size;
                        if (boundsSize.x > maxValue)
                        {
                            maxValue = boundsSize.x;
                            maxValue = maxValue + 3;
                            float yheight = -maxValue * Mathf.Cos(GameManager.Instance.cameraCtrl.cameraComponent.cameraFOV);
                            pos.Set(ceiling.transform.position.x, yheight, ceiling.transform.position.z);

                        }
                    }
                }
            }
            // When no name matched, a popup asks for a ceiling with the expected name, and the
            // start position is still returned.
            if (!isFindCeiling)
            {
                PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, "请确保场景的房顶命名中包含【ceiling】字样");
            }

            return pos;
        }

        public CommodityTypeVO GetCommodityTypeInfoById(long id)
        {
            // Linear search of the cached commodity type list: the first matching id wins, and
            // null means nothing matched.
            foreach (CommodityTypeVO item in ExhibitionHallConst.COMMODITY_TYPE_LIST.records)
            {
                if (item.id == id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 切换空间
        /// </summary>
        /// <param name="spaceId">空间id</param>
        /// <param name="onLoadingDown">回调方法</param>
        public void SwitchSpace(long spaceId, Action onLoadingDown = null)
        {
            // Slots come from the file data for this space. They are loaded when siteTypeCode is
            // not an integer, or when it is an integer other than 6 and the space type name is not
            // 暇逛. A code of 6 skips the load, and a code of abc loads.
            var slots = ExhibitionHallFileManager.Instance.exhibitionHallData.GetSlots(spaceId);
            //展馆类型名称
            string siteTypeName = ExhibitionHallTool.GetSpaceTypeNameById(SpaceManager.Instance.GetSpaceType(spaceId));
            int number = 0;
            //加载槽位到当前场景
            if (int.TryParse(GameManager.Instance.currentExhibitionHall.siteTypeCode, out number))
            {
                if (siteTypeName != "暇逛" && number != 6)
                {
                    SlotManager.Instance.LoadSlotIntoScene(slots);
                }
            }
            else
            {
                SlotManager.Instance.LoadSlotIntoScene(slots);
            }
            // Render and collider state is applied after loading, then the server sync runs, and
            // onLoadingDown waits for all of its replies.
            SwitchMode();
            SynchronizeServerInfo(() =>
            {
                if (onLoadingDown != null)
                {
                    onLoadingDown();
                }
            });
        }

        /// <summary>
        /// 调原生相机
        /// </summary>
        /// <param name="onComplete"></param>
        public void NativeOpenCamera(Action<Texture2D, string> onComplete)
        {
            // The plugin reports permission at once, while the picture arrives later in the
            // callback as a file path. An empty or null path, as on cancel, is ignored.
            if (NativeCamera.TakePicture((string path) =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    if (onComplete != null)
                    {
                        // -1 sets no size limit and false keeps the loaded texture readable. Both
                        // the texture and the path are passed on.
                        onComplete.Invoke(NativeCamera.LoadImageAtPath(path, -1, false, true), path);
                    }
                }
            }) != NativeCamera.Permission.Granted)
            {
                // Without permission a tip is shown, and the app settings are opened where the
                // platform allows it.
                PageManager.Instance.LoadPage(TipPage.PageName, "当前没有相机访问权限，请在设置中打开");
                if (NativeCamera.CanOpenSettings())
                {
                    NativeCamera.OpenSettings();
                }
            }
        }

        /// <summary>
        /// 调原生相机
        /// </summary>
        /// <param name="onComplete"></param>
        public void NativeOpenCamera(Action<string> onComplete)
        {
            // Same flow as the texture overload, but only the file path is passed on and no image
            // is loaded.
            if (NativeCamera.TakePicture((string path) =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    if (onComplete != null)
                    {
                        onComplete.Invoke(path);
                    }
                }
            }) != NativeCamera.Permission.Granted)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "当前没有相机访问权限，请在设置中打开");
                if (NativeCamera.CanOpenSettings())
                {
                    NativeCamera.OpenSettings();
                }
            }
        }

        #region PlayerPrefs
        /// <summary>
        /// Key names used for login values in PlayerPrefs.
        /// </summary>
        public const string LoginPhoneKey = "LoginPhoneKey";
        public const string LoginPasswordKey = "LoginPasswordKey";

        /// <summary>
        /// 判断是否含有key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool PrefsHasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// 保存string字符
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void PrefsSetString(string key, string value)
        {
            // Save is called after every write and delete, so the change reaches disk at once
            // instead of on application exit.
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// 获取string字符
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string PrefsGetString(string key)
        {
            // A missing key returns the default, so use PrefsHasKey to tell a stored value apart
            // from an absent one.
            return PlayerPrefs.GetString(key);
        }

        /// <summary>
        /// 删除指定key
        /// </summary>
        /// <param name="key"></param>
        public void PrefsDel(string key)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }
        #endregion
    }
}
