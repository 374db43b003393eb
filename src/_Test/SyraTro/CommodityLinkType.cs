/*
 * Turns a trigger's configured link type into an action. LinkTypeTo resolves the link type id to a
 * display name and sends the trigger to one handler per name, and each handler reads the trigger's
 * typeValue as an id, model code, URL suffix or link. Handlers open pages through PageManager,
 * move the camera, play audio, or fetch data asynchronously and act in the callback. The
 * model-loading handler records its state in GoodsModelManager, so firing the same trigger twice
 * removes what it loaded.
 */
using UnityEngine;
using FENVALIX.ExhibitionHall;
using UnityEngine.Networking;
using System.IO;
using FENVALIX.SELVELIA.Utility;
using System.Collections.Generic;

namespace _Test.SyraTro
{
public class CommodityLinkType
{
    private static CommodityLinkType instance;
    /// <summary>
    /// Created on the first read and reused on every later read.
    /// </summary>
    public static CommodityLinkType Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CommodityLinkType();
            }
            return instance;
        }
    }

    /// <summary>
    /// 加载模型
    /// </summary>
    /// <param name="_triggerModel"></param>
    private void LoadGoodsModelToScene(TriggerModel _triggerModel)
    {
        long dwPointId;
        string dwTypeValue = _triggerModel.subValue1;
        string goodsModelCode = _triggerModel.typeValue;
        // subValue1 holds the mount point id and typeValue holds the model code; a non-numeric
        // point id ends the call without loading anything.
        if (long.TryParse(dwTypeValue, out dwPointId) == false)
            return;
        // The switch makes the trigger a toggle. The same model from the same trigger is removed.
        // The same model from another trigger is only handed over to this trigger id. A different
        // model is removed and then replaced. Any other case falls through to a fresh load.
        switch (GoodsModelManager.Instance.IsGoodsModelLoadedOnPointByTrigger(dwPointId, goodsModelCode, _triggerModel.id))
        {
            case GoodsModelManager.GoodModelLoadCase.SAME_MODEL_SAME_TRIGGER:
                GoodsModelManager.Instance.DestroyGoodsModel(dwPointId);
                return;

            case GoodsModelManager.GoodModelLoadCase.SAME_MODEL_OTHER_TRIGGER:
                GoodsModelManager.Instance.SetSameModelOtherTriggerId(dwPointId, _triggerModel.id);
                return;

            case GoodsModelManager.GoodModelLoadCase.OTHER_MODEL_OTHER_TRIGGER:
                GoodsModelManager.Instance.DestroyGoodsModel(dwPointId);
                break;
        }

        //在指定的挂点位置下加载模型
        //根据点位ID获取位置
        DWPointModel pointModel = Singleton<PointManager>.Instance.GetPointModel<DWPointModel>(dwPointId);
        // The point model is looked up before the request, so the nested download callback can
        // place the clone at that point's position and rotation.
        NetApiFactory.GetFactor<GoodsModelNetApi>().GetModelInfo(goodsModelCode, (goodsModelVO) =>
        {
            if (string.IsNullOrEmpty(goodsModelVO.assetUrl) == false)
            {
                // The bundle name is the last segment of the asset URL, and the prefab inside is
                // loaded under that name plus .Prefab; an assetUrl ending in /chair loads
                // chair.Prefab.
                var abName = Path.GetFileName(goodsModelVO.assetUrl);
                string url = UrlHelper.GetModelUrl(abName, "prod", "https://model-resources.example");
                AssetDownloadHelper.instance.GetAssetbundle(url, (name, ab) =>
                {
                    string str = abName;
                    GameObject clone = GameObject.Instantiate(ab.LoadAsset<GameObject>(str+".Prefab"));
                    clone.transform.localPosition = pointModel.position;
                    clone.transform.localRotation = Quaternion.Euler(pointModel.rotation);

                    WebGLSiteHelper.Instance.Hide2DPage();
                    //隐藏正视图
                    PageManager.Instance.UnLoadPage(FrontViewPage.PageName);

                    // Registering the clone with its point, model code and trigger id lets the
                    // next call on this point pick the right case in the switch above.
                    GoodsModelManager.Instance.AddLoadedGoodsModel(dwPointId, goodsModelCode, _triggerModel.id, clone);
                }, null, null, 0);
            }
        });
    }

    /// <summary>
    /// 商品触发器关联类型处理逻辑
    /// </summary>
    public void LinkTypeTo(TriggerModel _commodityModel)
    {
        // A null trigger or an empty typeValue does nothing, since most handlers read typeValue.
        if (_commodityModel == null || string.IsNullOrEmpty(_commodityModel.typeValue)) return;

        var triggerType = ExhibitionHallTool.GetTriggerTypeNameById(_commodityModel.linkType);
        // A name must equal a case label exactly. Several names are matched only to do nothing,
        // and any unmatched name shows a tip page that carries that name.
        switch (triggerType)
        {
            case "站内跳转":
                MoveCameraPos(_commodityModel.typeValue);
                return;
            case "站外跳转":
                string url = _commodityModel.typeValue;
                GameManager.Instance.OpenPageUrl(url);
                break;
            case "播放音频":
                AudioPlayOfCommodity(_commodityModel.typeValue);
                break;
            case "播放视频":
                PlayVideo(_commodityModel.typeValue);
                break;
            case "打开vfile":
                ShowVFileLinkType(_commodityModel.typeValue);
                break;
            case "打开bfile":
                ShowBFileLinkType(_commodityModel.typeValue);
                break;
            case "开启体验路径":
                RoamingPthLinkType(_commodityModel.typeValue);
                break;
            case "未选择":
                break;
            case "加载模型":
                LoadGoodsModelToScene(_commodityModel);
                break;
            case "卸载模型":
                break;
            case "打开pdf文档":
                ShowPdf(_commodityModel);
                break;
            case "卸载场景vfile":
                break;
            case "关联景图":
                Show2DPage(_commodityModel.typeValue); 
                break;
            case "关联隐图":
                ShowHideImg(_commodityModel.typeValue);
                break;
            case "搜索":
                // The search trigger toggles: visible triggers are hidden and dropped from the
                // search options, hidden ones are shown and added. Loading SearchPage creates
                // it so that GetPage can find it in the option calls.
                if (_commodityModel.controller.GetView<TriggerView>().IsTriggerEnabled())
                {
                    _commodityModel.controller.GetView<TriggerView>().DisplayTrigger(false);
                    PageManager.Instance.LoadPage(SearchPage.PageName);
                    RemoveSearchOption(_commodityModel);
                }
                else
                {
                    _commodityModel.controller.GetView<TriggerView>().DisplayTrigger(true);
                    PageManager.Instance.LoadPage(SearchPage.PageName);
                    RecordSearchOption(_commodityModel);
                }

                break;
            case "2D展示单元信息":
                LoadElementSalePage(_commodityModel);
                break;
            case "关联360图片":
                LoadShow360Page(_commodityModel);
                break;
            default:
                PageManager.Instance.LoadPage(TipPage.PageName, "未知的触发器类型" + triggerType);
                break;
        }
    }

    private void LoadShow360Page(TriggerModel _commodityModel)
    {
        PageManager.Instance.LoadPage(Show360ImagePage.PageName, _commodityModel);
    }

    /// <summary>
    /// 加载详情页
    /// </summary>
    /// <param name="_commodityModel"></param>
    public void LoadElementSalePage(TriggerModel _commodityModel)
    {
        // typeValue must be a numeric id; long.Parse throws on anything else, unlike ShowPdf,
        // which checks with TryParse.
        var id = long.Parse(_commodityModel.typeValue);
        PageManager.Instance.LoadPage(ElementSalePageAPP.PageName, id);
    }

    public void RecordSearchOption(TriggerModel _triggerModel)
    {
        // Both option methods expect SearchPage to be loaded already, so a caller outside
        // LinkTypeTo must load it first.
        PageManager.Instance.GetPage<SearchPage>(SearchPage.PageName).AddOption(_triggerModel);
    }

    public void RemoveSearchOption(TriggerModel _triggerModel)
    {
        PageManager.Instance.GetPage<SearchPage>(SearchPage.PageName).RemoveOption(_triggerModel);
    }

    void ShowPdf(FENVALIX.ExhibitionHall.TriggerModel model)
    {
        if (string.IsNullOrEmpty(model.typeValue))
            return;

        long pdfID = 0;
        // A numeric typeValue is treated as a PDF record id, and that record's url is fetched and
        // passed to the preview page. A non-numeric value shows an error tip instead.
        if (long.TryParse(model.typeValue, out pdfID))
        {
            NetApiFactory.GetFactor<PDFNetApi>().GetItem(pdfID, (backvo) =>
            {
                PageManager.Instance.LoadPage(PreviewPDFPage.PageName, backvo.url);
            });
        }
        else
        {
            PageManager.Instance.LoadPage(TipPage.PageName, "触发器值错误！");
        }
    }

    void ShowHideImg(string typeValue)
    {
        long id = long.Parse(typeValue);
        PageManager.Instance.LoadPage(HideImgPage.PageName, id);
    }

    private void Show2DPage(string typeValue)
    {
        long id = long.Parse(typeValue);
        QJImageSlotController slotController = null;

        // If a controller for this image id already exists in the scene, its model is shown at
        // once.
        slotController = SlotManager.Instance.GetSlotController<QJImageSlotController>(id);
        QJImageModel imageModel = null;
        if (slotController != null)
        {
            imageModel = slotController.GetModel<QJImageModel>();
            if (imageModel != null)
            {
                WebGLSiteHelper.Instance.Show2DPageByImageCreateType(imageModel);
            }
        }
        else
        {
            // Otherwise the image slot, its parent image slot and its child triggers are collected
            // from the stored hall data and loaded together, so the image enters the scene with
            // its parent and triggers.
            List<ASlotModelBase> slotModels = new List<ASlotModelBase>();
            imageModel = Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.slotData.slotList.Find((slot) => { return slot.id == id; }) as QJImageModel;
            slotModels.Add(imageModel);
            var imgModel = Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.slotData.slotList.Find((slot) => { return slot.id == imageModel.parentId; }) as ImageSlotModel;
            slotModels.Add(imgModel);
            Singleton<ExhibitionHallFileManager>.Instance.exhibitionHallData.slotData.slotList.FindAll((slot) => { return slot.parentId == imageModel.id; }).ConvertAll((item) => { return item as TriggerModel; }).ForEach((item) =>
            {
                slotModels.Add(item);
            });
            SlotManager.Instance.LoadSlotIntoScene(slotModels);
            // The callback reads imageModel.controller, so it relies on LoadSlotIntoScene having
            // run first. The fetched site image data is set on the controller before the 2D page
            // is shown.
            NetApiFactory.GetFactor<SiteImgNetApi>().GetItem(imageModel.id, (res) =>
            {
                (imageModel.controller as QJImageSlotController).SetData(res);

                if (imageModel != null)
                {
                    WebGLSiteHelper.Instance.Show2DPageByImageCreateType(imageModel);
                }
            });
        }


    }

    void MoveCameraPos(string linkStr)
    {
        XWPointModel xwPointModel = Singleton<PointManager>.Instance.GetPointModel<XWPointModel>(long.Parse(linkStr));
        if (xwPointModel != null)
        {
            // Saving the camera before the move lets the return buttons in XWPointWin and
            // XWPointWinApp restore it through LoadCameraTransInfo.
            GameManager.Instance.SaveCameraTransInfo();
            // The target position is derived from the point and from the floor height of the space
            // that contains the point's stored position.
            var spacePosition = Singleton<PointManager>.Instance.GetXWPos(xwPointModel,SpaceManager.Instance.GetCurSpaceFloorHeight(xwPointModel.position));
            GameManager.Instance.ChangeCameraPosRot(spacePosition, xwPointModel.rotation);
            var controller = xwPointModel.controller;
            if (controller.view != null)
            {
                controller.GetView<XWPointView>().SetEffectActive(false);
            }

            MonoSingleton<AudioManager>.Instance.PlaySound(xwPointModel.audioId, "user");
            // The top tip page receives the point model, and the front view and the 2D page are
            // then closed.
            PageManager.Instance.LoadPage<TopUITipPage>(TopUITipPage.PageName, xwPointModel);

            WebGLSiteHelper.Instance.UnloadFrontViewPage();
            WebGLSiteHelper.Instance.Hide2DPage();
        }
    }

    void AudioPlayOfCommodity(string linkId)
    {
        long id = long.Parse(linkId);
        MonoSingleton<AudioManager>.Instance.PlaySound(id, "user");
    }

    void PlayVideo(string linkId)
    {
        PageManager.Instance.LoadPage<VideoPlayerPage>(VideoPlayerPage.PageName, linkId);
    }

    void ShowBFileLinkType(string linkBFile)
    {
        // The bfile value is appended directly to a fixed base URL, so it must already be in the
        // form that base expects. Vfile links below work the same way with another base.
        string url = ExhibitionHallConst.WEBGL_URL + linkBFile;
        GameManager.Instance.OpenPageUrl(url);
    }

    void ShowVFileLinkType(string linkVFile)
    {
        string url = ExhibitionHallConst.VFILE_URL + linkVFile;
        GameManager.Instance.OpenPageUrl(url);
    }

    void RoamingPthLinkType(string typeValue)
    {
        // If MainPage has no CameraRoamingUI child, nothing happens. Otherwise typeValue is parsed
        // as a path model id and that path is selected.
        CameraRoamingUI cameraRoamingUI = PageManager.Instance.GetPage<MainPage>(MainPage.PageName).GetComponentInChildren<CameraRoamingUI>();
        if (cameraRoamingUI != null)
        {
            ABasePathModel targetABasePath = Singleton<PathManager>.Instance.GetModel<ABasePathModel>(long.Parse(typeValue));
            cameraRoamingUI.SelectPath(targetABasePath);
        }

    }
}
}
