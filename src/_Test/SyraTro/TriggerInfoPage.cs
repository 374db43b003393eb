/*
 * Edits one trigger. Show receives a TriggerModel, builds the point, path, search and type
 * dropdowns, and calls OnSelectElement, which fills the fields and shows only the controls for the
 * trigger's type. Changing the type dropdown runs OnLinkTypeChanged, which hides every
 * type-specific control and shows those of the new type, restoring the stored value only when the
 * saved model already had that type. Picker buttons open other pages through PageManager and put
 * what they return into temporary fields, labels or straight into triggerModel.typeValue.
 * OnConfirm turns the current choice into a type value plus two sub-values, writes them to the
 * slot controller's model, sends the update, then reloads the item and redraws the page. Show must
 * run before any handler, since they all read triggerModel and triggerSlotCtrl.
 */
using System;
using System.Collections.Generic;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro
{
    public class TriggerInfoPage : BasePage
    {
        public static string PageName = "TriggerInfoPage";

        public InputField commodityTitle;
        public InputField commodityDesInput;
        public Button colorSettingBtn;
        public Text colorText;
        public Button connectPDFIdBtn;
        public Button previewPDFBtn;

        public Dropdown commodityTypeDropdown;
        public GameObject normalTriggerInfoWin;
        public GameObject searchTriggerWin;
        public Dropdown cameraPosDropdown;
        public Dropdown PathDropdown;
        public InputField urlInput;
        public Button addAudioBtn;
        public Text audioNameText;
        /// <summary>
        /// Audio picked in AudioBackPage or fetched in OnSelectElement; OnConfirm saves its id and
        /// audioType. It is cleared in OnSelectElement, ResetData and OnLinkTypeChanged, so a pick
        /// made for another trigger or type is never saved.
        /// </summary>
        private AudioBackVO tmpAudioBackVo;
        public Button playAudioBtn;
        public Button addVideoBtn;
        public Text videoNameText;
        /// <summary>
        /// Icon colour that OnConfirm writes back as "#" plus its RGBA hex. OnSelectElement sets it
        /// only when the model's iconColor parses, so an unparsable colour leaves the value from
        /// the previous trigger in place.
        /// </summary>
        private Color tmpSelectColor;
        /// <summary>
        /// Video chosen in VideoListPage; OnConfirm saves its url. It is cleared in OnSelectElement
        /// but not in OnLinkTypeChanged or ResetData.
        /// </summary>
        private VideoBackVO tmpVideoBackVo;

        public Button addSceneImgBtn;
        public Text sceneImgNameText;

        public Button addHideImgBtn;
        public Text hideImgNameText;

        public Button addGoodsModelBtn;
        public Text goodsModelIdText;


        public Dropdown anchorPointDropdown;

        public Dropdown searchCateDropdown;
        public Dropdown searchCondDropdown;
        public Dropdown searchValueDropdown;

        public Button confirmBtn;
        public Button closeBtn;

        /// <summary>
        /// Set by Show from triggerModel.controller. OnConfirm compares against and writes to the
        /// model this controller returns.
        /// </summary>
        [HideInInspector]
        public TriggerSlotController triggerSlotCtrl;
        /// <summary>
        /// The trigger being edited, set by Show. Several pickers (PDF, 2D unit, 360 image) write
        /// their result into its typeValue at once, before OnConfirm runs.
        /// </summary>
        [HideInInspector]
        public TriggerModel triggerModel;

        /// <summary>
        /// Type dropdown entry that carries its CommodityTypeVO. A null VO gives the "未选"
        /// placeholder, which OnConfirm rejects with a tip and OnLinkTypeChanged treats as "show
        /// nothing".
        /// </summary>
        private class CommodityTypeOption : Dropdown.OptionData
        {
            public CommodityTypeVO CommodityTypeInfo { get; set; }

            public CommodityTypeOption(CommodityTypeVO vo) : base(vo == null ? "未选" : vo.name)
            {
                this.CommodityTypeInfo = vo;
            }
        }
        /// <summary>
        /// Category entry. Only the code is exposed; the placeholder gives an empty code, so
        /// InitSearchConditionDropdown adds no conditions under it.
        /// </summary>
        private class SearchCateOption : Dropdown.OptionData
        {
            private TriggerSearchCateBackVO searchCategoryVO;

            public string CategoryCode
            {
                get
                {
                    if (this.searchCategoryVO == null)
                    {
                        return string.Empty;
                    }

                    return this.searchCategoryVO.code;
                }
            }

            public SearchCateOption(TriggerSearchCateBackVO vo) : base(vo == null ? "未选" : vo.name)
            {
                this.searchCategoryVO = vo;
            }
        }
        /// <summary>
        /// Condition entry labelled with vo.value. ConditionBiaoshi is saved as subValue1, and
        /// Options feeds the value dropdown. The placeholder yields an empty string and a null
        /// list.
        /// </summary>
        private class SearchCondtionOption : Dropdown.OptionData
        {
            private TriggerSearchCondBackVO searchConditionVO;

            public string ConditionBiaoshi
            {
                get
                {
                    if (this.searchConditionVO == null)
                    {
                        return string.Empty;
                    }

                    return this.searchConditionVO.biaoshi;
                }
            }

            public List<TriggerSearchCondValBackVO> Options
            {
                get
                {
                    if (this.searchConditionVO == null)
                    {
                        return null;
                    }

                    return this.searchConditionVO.options;
                }
            }

            public SearchCondtionOption(TriggerSearchCondBackVO vo) : base(vo == null ? "未选" : vo.value)
            {
                this.searchConditionVO = vo;
            }
        }
        /// <summary>
        /// Value entry whose value is saved as subValue2; the placeholder yields an empty string.
        /// </summary>
        private class SearchCondValOption : Dropdown.OptionData
        {
            private TriggerSearchCondValBackVO searchCondValueVO;

            public string voValue
            {
                get
                {
                    if (this.searchCondValueVO == null)
                    {
                        return string.Empty;
                    }

                    return this.searchCondValueVO.value;
                }
            }

            public SearchCondValOption(TriggerSearchCondValBackVO vo) : base(vo == null ? "未选" : vo.value)
            {
                this.searchCondValueVO = vo;
            }
        }
        /// <summary>
        /// Anchor entry holding a DW point's netId, which OnConfirm saves as subValue1. The label
        /// is name and sort joined by "_", so name "A" with sort 2 reads "A_2".
        /// </summary>
        private class AnchorPointOption : Dropdown.OptionData
        {
            public long pointId;

            public AnchorPointOption(long pointId, string name) : base(name)
            {
                this.pointId = pointId;
            }
        }

        /// <summary>
        /// Wires every button and dropdown once per component life and subscribes to DESELECT_ALL,
        /// which OnDestroy removes. The type dropdown's listener is added in Show instead, after
        /// its options are built.
        /// </summary>
        void Awake()
        {
            NotificationCenter.Instance.AddListener(SelectObjectManager.DESELECT_ALL, OnDeSelectAll);

            Show2dElementAwake();
            Connect360Awake();
            addAudioBtn.onClick.AddListener(OnAddAudio);//添加音频
            playAudioBtn.onClick.AddListener(OnPlayVideoBtn);//播放视频
            addVideoBtn.onClick.AddListener(OnAddVideoBtn);//选择视频
            addSceneImgBtn.onClick.AddListener(OnAddSceneImg);//关联景图
            addHideImgBtn.onClick.AddListener(OnAddHideImg);//关联隐图
            addGoodsModelBtn.onClick.AddListener(OnAddGoodsModel);//添加商品模型
            anchorPointDropdown.onValueChanged.AddListener(OnAnchorPointChanged);//锚点下拉菜单加载模型
            confirmBtn.onClick.AddListener(OnConfirm);//确定
            closeBtn.onClick.AddListener(OnCloseBtnClicked);
            colorSettingBtn.onClick.AddListener(OnColorSettingBtn);
            searchCateDropdown.onValueChanged.AddListener(this.OnSearchCateChanged);
            searchCondDropdown.onValueChanged.AddListener(this.OnSearchCondChanged);
            connectPDFIdBtn.onClick.AddListener(OnConnectPDFIDBtn);
            previewPDFBtn.onClick.AddListener(OnPreviewPDFBtn);
        }

        /// <summary>
        /// Rebuilds the camera-point and path dropdowns from the managers' current models, then
        /// resets all three search dropdowns. Show calls it on every open, so lists follow points
        /// or paths added since the last open.
        /// </summary>
        public void Init()
        {
            //摄像机下拉菜单
            cameraPosDropdown.ClearOptions();
            List<XWPointModel> pointVoList = Singleton<PointManager>.Instance.GetModelList<XWPointModel>();
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            // The placeholder holds index 0, so the XW point at list position i appears at
            // dropdown index i+1. OnSelectElement relies on this offset, and OnConfirm saves an
            // empty value when the placeholder is chosen.
            options.Add(new PointDropDownData("未选", null));
            for (int i = 0; i < pointVoList.Count; i++)
            {
                PointDropDownData option = new PointDropDownData(pointVoList[i].name, pointVoList[i]);
                options.Add(option);
            }
            cameraPosDropdown.AddOptions(options);

            PathDropdown.ClearOptions();
            List<ABasePathModel> pathVoLi = Singleton<PathManager>.Instance.GetModels<ABasePathModel>();
            List<Dropdown.OptionData> options2 = new List<Dropdown.OptionData>();
            // Same placeholder rule as the camera list: the path at list position i is option i+1,
            // and a null pathModel means nothing chosen.
            PathDropDownData option1 = new PathDropDownData("未选", null);
            options2.Add(option1);
            for (int i = 0; i < pathVoLi.Count; i++)
            {
                PathDropDownData option = new PathDropDownData(pathVoLi[i].name, pathVoLi[i]);
                options2.Add(option);
            }
            PathDropdown.AddOptions(options2);
            InitAllSearchDropdown();
        }

        #region 添加音频组件

        /// <summary>
        /// Opens the audio picker. The returned object is cast to AudioBackVO, kept for OnConfirm,
        /// and its name is shown. Nothing is saved until confirm.
        /// </summary>
        private void OnAddAudio()
        {
            PageManager.Instance.LoadPage(AudioBackPage.PageName, 0, (audioBackVo) =>
            {
                tmpAudioBackVo = (AudioBackVO) audioBackVo;
                audioNameText.text = tmpAudioBackVo.name;
            });
        }

        #endregion

        #region 添加视频组件

        /// <summary>
        /// The picker result is cast with as, and its url is shown as the label; the url is saved
        /// only by OnConfirm.
        /// </summary>
        private void OnAddVideoBtn()
        {
            PageManager.Instance.LoadPage(VideoListPage.PageName, null, delegate(object videoBackVo)
            {
                tmpVideoBackVo = videoBackVo as VideoBackVO;
                videoNameText.text = tmpVideoBackVo.url.ToString();
            });
        }

        /// <summary>
        /// Plays triggerModel.typeValue, the saved video value, so a video picked but not yet
        /// confirmed is not the one played.
        /// </summary>
        private void OnPlayVideoBtn()
        {
            //查看视频
            PageManager.Instance.LoadPage(VideoPlayerPage.PageName, triggerModel.typeValue, null);
        }

        #endregion

        #region 添加景图

        /// <summary>
        /// The picker returns a boxed long id. Its text goes into the label, and OnConfirm saves
        /// that label text as typeValue, so the label is the only store for the choice.
        /// </summary>
        private void OnAddSceneImg()
        {
            PageManager.Instance.LoadPage(SceneImgBackPage.PageName, "", (obj) =>
            {
                long value = (long) obj;
                this.sceneImgNameText.text = value.ToString();
            });
        }

        #endregion

        #region 添加隐图

        /// <summary>
        /// Works the same way as the scene image picker: the long id becomes label text, which
        /// OnConfirm saves and rejects when empty.
        /// </summary>
        private void OnAddHideImg()
        {
            PageManager.Instance.LoadPage(HideImgBackPage.PageName, "", (obj) =>
            {
                long value = (long) obj;
                this.hideImgNameText.text = value.ToString();
            });
        }

        #endregion

        #region 添加商品模型

        /// <summary>
        /// The goods model id comes back as a string and sits only in the label. OnConfirm saves
        /// the label text as typeValue; a non-string result sets the label to null.
        /// </summary>
        private void OnAddGoodsModel()
        {
            PageManager.Instance.LoadPage(GoodsModelListPage.PageName, "", (obj) =>
            {
                this.goodsModelIdText.text = obj as string;
            });
        }
        
        /// <summary>
        /// 根据触发器数据设置锚点下拉框数据
        /// </summary>
        /// <param name="_triggerModel"></param>
        private void SetAnchorDropdownValueByTriggerModel(TriggerModel _triggerModel)
        {
            // Selects the anchor whose pointId, as decimal text, equals subValue1, without firing
            // onValueChanged. With no match the current index stays. Every option must be an
            // AnchorPointOption, so InitAnchorPointDropdown runs before each call.
            for (int i = 0; i < this.anchorPointDropdown.options.Count; i++)
            {
                AnchorPointOption option = this.anchorPointDropdown.options[i] as AnchorPointOption;
                if(option.pointId.ToString() == _triggerModel.subValue1)
                {
                    this.anchorPointDropdown.SetValueWithoutNotify(i);
                    break;
                }
            }
        }
        
        /// <summary>
        /// 锚点选择改变
        /// </summary>
        /// <param name="value"></param>
        private void OnAnchorPointChanged(int value)
        {
        }
        
        /// <summary>
        /// 初始化锚点下拉菜单
        /// </summary>
        private void InitAnchorPointDropdown()
        {
            // Lists the DW points with no placeholder. With no points the list is empty, and
            // OnConfirm's range check then refuses "加载模型" with a tip.
            List<DWPointModel> pointVoList = Singleton<PointManager>.Instance.GetModelList<DWPointModel>();
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            foreach (var pointVo in pointVoList)
            {
                AnchorPointOption option = new AnchorPointOption(pointVo.netId, pointVo.name + "_" + pointVo.sort);
                options.Add(option);
            }

            // Replaces the whole list, so any earlier selection index now refers to the new
            // ordering.
            this.anchorPointDropdown.ClearOptions();
            this.anchorPointDropdown.AddOptions(options);
        }

        #endregion

        /// <summary>
        /// Maps a type id to its dropdown index by searching the CommodityTypeOption entries that
        /// Show built. Id 0 and any id not listed both map to 0, the placeholder. With options [未选,
        /// id 3, id 7] and linkType 7 the result is 2.
        /// </summary>
        private int GetTypeDropdownValue(int linkType)
        {
            if (linkType == 0)
            {
                return 0;
            }

            for (int i = 0; i < this.commodityTypeDropdown.options.Count; i++)
            {
                CommodityTypeOption option = this.commodityTypeDropdown.options[i] as CommodityTypeOption;
                CommodityTypeVO commodityTypeVO = option.CommodityTypeInfo;
                if (commodityTypeVO != null && commodityTypeVO.id == linkType)
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Fills the page from a saved trigger. Shared fields come first, then an early return if
        /// there is no stored value, then one branch per type name that shows and fills that type's
        /// controls.
        /// </summary>
        public void OnSelectElement(TriggerModel commodityModel)
        {
            // All type-specific controls are hidden first, so only the current type's branch turns
            // its own back on.
            this.ComponentActive();
            // Picks left from the previously edited trigger are dropped, so OnConfirm cannot save
            // them for this one.
            tmpVideoBackVo = null;
            tmpAudioBackVo = null;
            if (ColorUtility.TryParseHtmlString(commodityModel.iconColor, out Color iconColor))
            {
                this.colorText.color = iconColor;
                tmpSelectColor = iconColor;
            }

            commodityTitle.text = commodityModel.name;
            commodityDesInput.text = commodityModel.info;
            int dropdownValue = GetTypeDropdownValue((int) commodityModel.linkType);
            // SetValueWithoutNotify keeps OnLinkTypeChanged from running and clearing the fields
            // just filled.
            commodityTypeDropdown.SetValueWithoutNotify(GetTypeDropdownValue((int) commodityModel.linkType));
            
            // With no stored value every type control stays hidden and the normal and search
            // windows keep their previous state; the type, title, description and colour are still
            // shown.
            if (string.IsNullOrEmpty(commodityModel.typeValue))
            {
                return;
            }

            // This switch only returns the normal window for non-search types; the search case is
            // left to the switch below, which swaps the windows itself.
            switch (ExhibitionHallTool.GetTriggerTypeNameById(commodityModel.linkType))
            {
                case "搜索":
                    
                    break;
                default:
                    searchTriggerWin.SetActive(false);
                    normalTriggerInfoWin.SetActive(true);

                    break;
            }
            switch (ExhibitionHallTool.GetTriggerTypeNameById(commodityModel.linkType))
            {
                case "站内跳转":
                    this.cameraPosDropdown.gameObject.SetActive(true);
                    if (string.IsNullOrEmpty(commodityModel.typeValue))
                    {
                        cameraPosDropdown.value = 0;
                    }
                    else
                    {
                        // The XW point index is shifted by one for the placeholder: a point at
                        // index 2 becomes dropdown option 3. long.Parse throws on a typeValue that
                        // is not an integer.
                        cameraPosDropdown.value =
                            Singleton<PointManager>.Instance.GetXWPointIndexById(long.Parse(commodityModel.typeValue)) +
                            1;
                    }

                    break;
                case "播放音频":
                    //查询音频数据
                    MonoSingleton<AudioManager>.Instance.GetAudioData(long.Parse(commodityModel.typeValue),commodityModel.audioType, (audioBackVo) =>
                    {
                        tmpAudioBackVo = audioBackVo;
                        if (this.tmpAudioBackVo != null)
                        {
                            tmpAudioBackVo.audioType = commodityModel.audioType;
                            audioNameText.text = this.tmpAudioBackVo.name;
                            this.addAudioBtn.transform.parent.gameObject.SetActive(true);
                        }
                    });
                    break;
                case "播放视频":
                    // The stored url is shown as the label. The play button is shown here, where a
                    // saved video exists, unlike in OnLinkTypeChanged.
                    this.videoNameText.text = string.IsNullOrEmpty(commodityModel.typeValue)
                        ? "请选择视频文件"
                        : commodityModel.typeValue;
                    this.addVideoBtn.gameObject.SetActive(true);
                    this.playAudioBtn.gameObject.SetActive(true);
                    break;
                case "打开vfile":
                case "打开bfile":
                case "站外跳转":
                    urlInput.text = commodityModel.typeValue;
                    urlInput.gameObject.SetActive(true);
                    break;
                case "开启体验路径":
                    this.PathDropdown.gameObject.SetActive(true);
                    this.PathDropdown.value = 0;
                    // Finds the path whose netId text equals typeValue and falls back to the
                    // placeholder at 0 when none matches.
                    for (int i = 0; i < this.PathDropdown.options.Count; i++)
                    {
                        PathDropDownData data = this.PathDropdown.options[i] as PathDropDownData;
                        if (data.pathModel != null && data.pathModel.netId.ToString() == commodityModel.typeValue)
                        {
                            this.PathDropdown.value = i;
                            break;
                        }
                    }
                    break;
                case "加载模型":
                    this.addGoodsModelBtn.transform.parent.gameObject.SetActive(true);
                    this.anchorPointDropdown.gameObject.SetActive(true);
                    goodsModelIdText.text = commodityModel.typeValue;
                    // Anchor options are rebuilt before the stored anchor is looked up, because
                    // SetAnchorDropdownValueByTriggerModel searches the current options.
                    this.InitAnchorPointDropdown();
                    this.SetAnchorDropdownValueByTriggerModel(commodityModel);
                    break;
                case "打开pdf文档":
                    {
                        this.connectPDFIdBtn.gameObject.SetActive(true);
                        this.connectPDFIdBtn.GetComponentInChildren<Text>().text = string.IsNullOrEmpty(commodityModel.typeValue) ? "请选择PDF文件" : (commodityModel.typeValue);
                        this.previewPDFBtn.gameObject.SetActive(true);
                        break;
                    }
                case "关联景图":
                    this.addSceneImgBtn.transform.parent.gameObject.SetActive(true);
                    sceneImgNameText.text = commodityModel.typeValue;
                    break;
                case "关联隐图":
                    this.addHideImgBtn.transform.parent.gameObject.SetActive(true);
                    hideImgNameText.text = commodityModel.typeValue;
                    break;
                case "搜索":
                    // The search window replaces the normal one, and the three dropdowns are moved
                    // to the stored category, condition and value.
                    searchTriggerWin.SetActive(true);
                    normalTriggerInfoWin.SetActive(false);
                    this.UpdateSearchDropdowns(commodityModel);
                    break;
                case "2D展示单元信息":
                    ElementShow2dActive(true);
                    ElementShow2dShowInfo(commodityModel);
                    break;
                case "关联360图片":
                    Connect360ImgActive(true);
                    Show360ImgBtn(commodityModel);
                    break;
                case "卸载模型":
                case "卸载场景vfile":
                    //设备暂时都没有其他需要初始化的地方
                    break;
                default:
                    // A type name with no branch here shows a tip naming it, and no type controls
                    // are shown.
                    PageManager.Instance.LoadPage(TipPage.PageName,
                        "未知触发器类型:" + ExhibitionHallTool.GetTriggerTypeNameById(commodityModel.linkType));
                    break;
            }
        }

        /// <summary>
        /// Reads the value for the selected type name into typeValue and up to two sub-values, then
        /// saves. Each early return after a tip leaves both the model and the server untouched.
        /// </summary>
        public void OnConfirm()
        {
            string _typeValue = "";
            string _subValue1 = "";
            string _subValue2 = "";
            string audioType = "";

            // The selected entry is read from the options list; the placeholder has no
            // CommodityTypeInfo and stops the save.
            CommodityTypeOption selectedOption = this.commodityTypeDropdown.options[commodityTypeDropdown.value] as CommodityTypeOption;

            if (selectedOption.CommodityTypeInfo == null)
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请选择正确的触发器类型！");
                return;
            }

            switch (selectedOption.CommodityTypeInfo.name)
            {
                case "站内跳转":
                    // The placeholder's pointModel is null, which leaves typeValue empty.
                    PointDropDownData pointDropDownData =
                        cameraPosDropdown.options[cameraPosDropdown.value] as PointDropDownData;
                    if (pointDropDownData.pointModel != null)
                    {
                        _typeValue = pointDropDownData.pointModel.netId.ToString();
                    }

                    break;
                case "播放音频":
                    // With no audio picked, typeValue and audioType both stay empty.
                    if (tmpAudioBackVo != null)
                    {
                        _typeValue = tmpAudioBackVo.id.ToString();
                        audioType = tmpAudioBackVo.audioType;
                    }
                    break;
                case "播放视频":
                    if (tmpVideoBackVo != null)
                    {
                        _typeValue = tmpVideoBackVo.url.ToString();
                    }

                    break;
                case "站外跳转":
                case "打开vfile":
                case "打开bfile":
                    _typeValue = urlInput.text;
                    break;
                case "开启体验路径":
                    PathDropDownData pathDropDownData =
                        this.PathDropdown.options[PathDropdown.value] as PathDropDownData;
                    if (pathDropDownData.pathModel != null)
                    {
                        _typeValue = pathDropDownData.pathModel.netId.ToString();
                    }

                    break;
                case "加载模型":
                    // Guards against an empty anchor list or an index outside it before the cast
                    // below.
                    if (this.anchorPointDropdown.value < 0 || this.anchorPointDropdown.value >= this.anchorPointDropdown.options.Count)
                    {
                        PageManager.Instance.LoadPage(TipPage.PageName, "请选择正确的定位点");
                        return;
                    }

                    // The model id comes from the label that OnAddGoodsModel or OnSelectElement
                    // filled; subValue1 is the chosen anchor's point netId.
                    _typeValue = goodsModelIdText.text;
                    _subValue1 = (this.anchorPointDropdown.options[this.anchorPointDropdown.value] as AnchorPointOption)
                        .pointId.ToString();
                    break;
                case "打开pdf文档":
                    // The PDF id is written straight into triggerModel.typeValue by
                    // OnConnectPDFIDBtn, so it is read from there and not from a local field. If
                    // none is chosen, the value stays empty.
                    _typeValue = this.triggerModel.typeValue;
                    break;
                case "关联景图":
                    if (string.IsNullOrEmpty(sceneImgNameText.text))
                    {
                        PageManager.Instance.LoadPage(TipPage.PageName, "请指定景图");
                        return;
                    }

                    _typeValue = sceneImgNameText.text;
                    break;
                case "关联隐图":
                    if (string.IsNullOrEmpty(hideImgNameText.text))
                    {
                        PageManager.Instance.LoadPage(TipPage.PageName, "请指定隐图");
                        return;
                    }

                    _typeValue = hideImgNameText.text;
                    break;
                case "搜索":
                    // Each of the three search dropdowns gives one value: category code, condition
                    // biaoshi and condition value. Any placeholder gives an empty string.
                    _typeValue = (this.searchCateDropdown.options[this.searchCateDropdown.value] as SearchCateOption).CategoryCode;
                    _subValue1 = (this.searchCondDropdown.options[this.searchCondDropdown.value] as SearchCondtionOption).ConditionBiaoshi;
                    _subValue2 = (this.searchValueDropdown.options[this.searchValueDropdown.value] as SearchCondValOption).voValue;
                    break;
                case "2D展示单元信息":
                    // The 2D unit and 360 image pickers already wrote their result into
                    // triggerModel.typeValue, so it is read back from there.
                    _typeValue = triggerModel.typeValue;
                    break;
                case "关联360图片":
                    _typeValue = triggerModel.typeValue;
                    break;
                case "卸载模型":
                case "卸载场景vfile":
                    //设备暂时都没有其他需要初始化的地方
                    break;
                default:
                    PageManager.Instance.LoadPage(TipPage.PageName,
                        "未知触发器类型:" + selectedOption.CommodityTypeInfo.name);
                    break;
            }

            // An empty action value with an unchanged icon colour, title and description saves
            // nothing. Types that store no value ("卸载模型", "卸载场景vfile", or an unset choice)
            // therefore need one of those changed before they are saved.
            if (string.IsNullOrEmpty(_typeValue) &&
                triggerSlotCtrl.GetModel<TriggerModel>().iconColor == "#" + ColorUtility.ToHtmlStringRGBA(tmpSelectColor) &&
                commodityTitle.text == triggerSlotCtrl.GetModel<TriggerModel>().name && commodityDesInput.text == triggerSlotCtrl.GetModel<TriggerModel>().info)
                return;

            // The slot controller's model is updated before the network call, so local data
            // changes even if the request never completes.
            triggerSlotCtrl.GetModel<TriggerModel>().UpdateInfo(commodityTitle.text, commodityDesInput.text,
                selectedOption.CommodityTypeInfo.id, _typeValue, _subValue1, _subValue2,0);
            // audioType and iconColor are written on triggerModel here, while the other fields
            // went through UpdateInfo on the controller's model.
            triggerModel.audioType = audioType;

            this.triggerModel.iconColor = "#" + ColorUtility.ToHtmlStringRGBA(tmpSelectColor);
            // The item is re-fetched only after the update callback, then handed to the slot
            // controller, and OnSelectElement redraws the page from the saved state.
            NetApiFactory.GetFactor<TriggerNetApi>().Update(GameManager.Instance.lan, triggerModel, () =>
            {
                NetApiFactory.GetFactor<TriggerNetApi>().GetItem(this.triggerModel.id, (triggerBackVo) =>
                {
                    triggerSlotCtrl.UpdateServerInfo(triggerBackVo);
                    this.OnSelectElement(triggerModel);
                });
            });
        }

        /// <summary>
        /// Blanks the inputs and labels and drops the picked audio. tmpVideoBackVo and
        /// tmpSelectColor are not touched. Assigning commodityTypeDropdown.value, unlike
        /// SetValueWithoutNotify, notifies listeners when the index changes, so after Show has
        /// added OnLinkTypeChanged this also runs it.
        /// </summary>
        public void ResetData()
        {
            tmpAudioBackVo = null;
            commodityTypeDropdown.value = 0;
            commodityTitle.text = "";
            commodityDesInput.text = "";
            urlInput.text = "";
            audioNameText.text = "";
            this.sceneImgNameText.text = string.Empty;
            this.hideImgNameText.text = string.Empty;
            this.goodsModelIdText.text = string.Empty;
            // Anchor options are cleared and only come back through InitAnchorPointDropdown.
            this.anchorPointDropdown.ClearOptions();

            this.cameraPosDropdown.value = 0;
        }

        /// <summary>
        /// Hides every type-specific control, the 2D and 360 buttons included. It does not touch
        /// the normal or search window; callers set those.
        /// </summary>
        private void ComponentActive()
        {
            urlInput.gameObject.SetActive(false);
            // The audio, scene image, hidden image and goods model buttons are hidden through
            // their parent, so the name label beside each goes with it.
            addAudioBtn.transform.parent.gameObject.SetActive(false);
            addVideoBtn.gameObject.SetActive(false);
            playAudioBtn.gameObject.SetActive(false);
            addSceneImgBtn.transform.parent.gameObject.SetActive(false);
            addHideImgBtn.transform.parent.gameObject.SetActive(false);
            cameraPosDropdown.gameObject.SetActive(false);
            this.PathDropdown.gameObject.SetActive(false);
            this.connectPDFIdBtn.gameObject.SetActive(false);
            this.previewPDFBtn.gameObject.SetActive(false);
            addGoodsModelBtn.transform.parent.gameObject.SetActive(false);
            anchorPointDropdown.gameObject.SetActive(false);

            this.ElementShow2dActive(false);
            this.Connect360ImgActive(false);
        }

        /// <summary>
        /// Runs when the user picks another type. It clears the typed values, hides all controls,
        /// then shows the new type's controls. originalTriggerName comes from the saved model, so a
        /// stored value is restored only when the model was already of the chosen type.
        /// </summary>
        private void OnLinkTypeChanged(int value)
        {
            urlInput.text = "";
            audioNameText.text = "";
            this.sceneImgNameText.text = string.Empty;
            this.hideImgNameText.text = string.Empty;
            this.goodsModelIdText.text = string.Empty;
            this.cameraPosDropdown.value = 0;
            tmpAudioBackVo = null;
            ComponentActive();

            string originalTriggerName = ExhibitionHallTool.GetTriggerTypeNameById(this.triggerModel.linkType);
            CommodityTypeOption selectedOption = this.commodityTypeDropdown.options[value] as CommodityTypeOption;
            // The placeholder leaves every type control hidden and the windows as they were.
            if (selectedOption.CommodityTypeInfo == null)
            {
                return;
            }

            switch (selectedOption.CommodityTypeInfo.name)
            {
                case "搜索":
                    
                    break;
                default:
                    searchTriggerWin.SetActive(false);
                    normalTriggerInfoWin.SetActive(true);

                    break;
            }

            switch (selectedOption.CommodityTypeInfo.name)
            {
                case "站内跳转":
                {
                    cameraPosDropdown.gameObject.SetActive(true);
                    break;
                }
                case "打开vfile":
                case "打开bfile":
                case "站外跳转":
                {
                    urlInput.gameObject.SetActive(true);
                    break;
                }
                case "播放音频":
                {
                    addAudioBtn.transform.parent.gameObject.SetActive(true);
                    break;
                }
                case "播放视频":
                {
                    addVideoBtn.gameObject.SetActive(true);
                    // A freshly chosen video type has nothing saved to play, so the play button
                    // stays hidden until after a confirm.
                    playAudioBtn.gameObject.SetActive(false);
                    videoNameText.text = "请选择视频文件";
                    break;
                }
                case "开启体验路径":
                {
                    PathDropdown.gameObject.SetActive(true);
                    break;
                }
                case "加载模型":
                {
                    this.addGoodsModelBtn.transform.parent.gameObject.SetActive(true);
                    this.anchorPointDropdown.gameObject.SetActive(true);
                    this.InitAnchorPointDropdown();

                    // Restores the stored model id and anchor only if the saved trigger was
                    // already "加载模型"; otherwise both start blank.
                    if (originalTriggerName == "加载模型")
                    {
                        goodsModelIdText.text = this.triggerModel.typeValue;
                        this.SetAnchorDropdownValueByTriggerModel(triggerModel);
                    }
                    break;
                }
                case "打开pdf文档":
                    Debug.Log("OpenPDF");
                    // Switching to the PDF type clears triggerModel.typeValue directly, even when
                    // the saved type was PDF, so OnConfirm saves an empty id unless a PDF is
                    // picked again.
                    this.triggerModel.typeValue = string.Empty;
                    this.connectPDFIdBtn.gameObject.SetActive(true);
                    this.connectPDFIdBtn.GetComponentInChildren<Text>().text = string.IsNullOrEmpty(this.triggerModel.typeValue) ? "请选择PDF文件" : (this.triggerModel.typeValue);
                    this.previewPDFBtn.gameObject.SetActive(true);
                    break;
                case "关联景图":
                {
                    this.addSceneImgBtn.transform.parent.gameObject.SetActive(true);
                    if (originalTriggerName == "关联景图")
                    {
                        sceneImgNameText.text = this.triggerModel.typeValue;
                    }
                    else
                    {
                        sceneImgNameText.text = string.Empty;
                    }

                    break;
                }
                case "关联隐图":
                {
                    this.addHideImgBtn.transform.parent.gameObject.SetActive(true);
                    if (originalTriggerName == "关联隐图")
                    {
                        hideImgNameText.text = this.triggerModel.typeValue;
                    }
                    else
                    {
                        hideImgNameText.text = string.Empty;
                    }

                    break;
                }
                case "搜索":
                    searchTriggerWin.SetActive(true);
                    normalTriggerInfoWin.SetActive(false);

                    // A trigger saved as search gets its stored choices back; any other starts
                    // from fresh dropdowns.
                    if (originalTriggerName == "搜索")
                    {
                        UpdateSearchDropdowns(triggerModel);
                    }
                    else
                    {
                        InitAllSearchDropdown();
                    }
                    break;
                case "2D展示单元信息":
                    ElementShow2dActive(true);
                    // The 2D label is filled from the model, which still holds whatever typeValue
                    // it had under its earlier type.
                    ElementShow2dShowInfo(triggerModel);
                    break;
                case "关联360图片":
                    Connect360ImgActive(true);
                    Show360ImgBtn(triggerModel);
                    break;
                case "卸载模型":
                case "卸载场景vfile":
                    //设备暂时都没有其他需要初始化的地方
                    break;
                default:
                    PageManager.Instance.LoadPage(TipPage.PageName,
                        "未知触发器类型:" + selectedOption.CommodityTypeInfo.name);
                    break;
            }
        }

        private void OnCloseBtnClicked()
        {
            // The page is only deactivated; its fields and triggerModel stay as they are until the
            // next Show.
            Hide();
        }

        private void OnColorSettingBtn()
        {
            // The picker opens only if the saved iconColor parses, and it starts from that saved
            // colour rather than from an unsaved pick in tmpSelectColor.
            if (ColorUtility.TryParseHtmlString(triggerModel.iconColor, out Color iconColor))
            {
                PageManager.Instance.LoadPage(ColorSelectPage.PageName, iconColor, colorBackVo =>
                {
                    this.tmpSelectColor = (Color)colorBackVo;
                    this.colorText.color = tmpSelectColor;
                });
            }
        }
        
        /// <summary>
        /// Fills categories from the constant list with no placeholder and selects index 0
        /// silently, so the first category is preselected.
        /// </summary>
        private void InitSearchCateDropdown()
        {
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            foreach (TriggerSearchCateBackVO scoi in ExhibitionHallConst.TRIGGER_SEARCH_CATEGORY_LIST.records)
            {
                SearchCateOption option = new SearchCateOption(scoi);
                options.Add(option);
            }

            this.searchCateDropdown.ClearOptions();
            this.searchCateDropdown.AddOptions(options);
            this.searchCateDropdown.SetValueWithoutNotify(0);
        }
        
        private void InitSearchConditionDropdown()
        {
            // The condition list depends on the category selected right now, so the category
            // dropdown must be filled first.
            string categoryCode = (this.searchCateDropdown.options[this.searchCateDropdown.value] as SearchCateOption).CategoryCode;

            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            SearchCondtionOption noSelectOption = new SearchCondtionOption(null);
            options.Add(noSelectOption);

            // The placeholder category has an empty code, which leaves only the condition
            // placeholder; a missing list for a code is skipped through the null check.
            if (!string.IsNullOrEmpty(categoryCode))
            {
                TriggerSearchCondListBackVO searchConds =
                    ExhibitionHallConst.TRIGGER_SEARCH_CONDITION_LIST[categoryCode];
                if (searchConds != null)
                {
                    foreach (TriggerSearchCondBackVO scoi in searchConds.records)
                    {
                        SearchCondtionOption option = new SearchCondtionOption(scoi);
                        options.Add(option);
                    }
                }
            }
            this.searchCondDropdown.ClearOptions();
            this.searchCondDropdown.AddOptions(options);
            this.searchCondDropdown.SetValueWithoutNotify(0);
        }
        
        /// <summary>
        /// Changing category rebuilds the conditions and then the values. This order matters
        /// because the value list reads the newly selected condition.
        /// </summary>
        private void OnSearchCateChanged(int value)
        {
            this.InitSearchConditionDropdown();
            this.InitSearchCandValDropdown();
        }
        
        /// <summary>
        /// Values come from the selected condition's own options; the placeholder condition gives a
        /// null list, so only the value placeholder is added.
        /// </summary>
        private void InitSearchCandValDropdown()
        {
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            SearchCondValOption noSelectOption = new SearchCondValOption(null);
            options.Add(noSelectOption);

            List<TriggerSearchCondValBackVO> searchCandVals = (this.searchCondDropdown.options[this.searchCondDropdown.value] as SearchCondtionOption).Options;

            if (searchCandVals != null)
            {
                foreach (TriggerSearchCondValBackVO cond in searchCandVals)
                {
                    SearchCondValOption option = new SearchCondValOption(cond);
                    options.Add(option);
                }
            }

            this.searchValueDropdown.ClearOptions();
            this.searchValueDropdown.AddOptions(options);
            this.searchValueDropdown.SetValueWithoutNotify(0);
        }
        
        private void OnSearchCondChanged(int value)
        {
            this.InitSearchCandValDropdown();
        }

        /// <summary>
        /// Categories, then conditions, then values: each step reads the selection made by the one
        /// before it.
        /// </summary>
        private void InitAllSearchDropdown()
        {
            this.InitSearchCateDropdown();
            this.InitSearchConditionDropdown();
            this.InitSearchCandValDropdown();
        }

        /// <summary>
        /// Assigning value, unlike SetValueWithoutNotify, fires onValueChanged when the index
        /// changes. Setting the category therefore rebuilds the condition and value lists before
        /// they are searched, and setting the condition rebuilds the values. FindLastIndex returns
        /// -1 when no option matches.
        /// </summary>
        private void UpdateSearchDropdowns(TriggerModel model)
        {
            int index = this.searchCateDropdown.options.FindLastIndex((option) =>
            {
                return (option as SearchCateOption).CategoryCode == model.typeValue;
            });
            this.searchCateDropdown.value = index;
            index = this.searchCondDropdown.options.FindLastIndex((option) =>
            {
                return (option as SearchCondtionOption).ConditionBiaoshi == model.subValue1;
            });
            this.searchCondDropdown.value = index;
            index = this.searchValueDropdown.options.FindLastIndex((option) =>
            {
                return (option as SearchCondValOption).voValue == model.subValue2;
            });
            this.searchValueDropdown.value = index;
        }

        /// <summary>
        /// The picked PDF id goes straight into triggerModel.typeValue and onto the button label,
        /// and OnConfirm reads it from there.
        /// </summary>
        private void OnConnectPDFIDBtn()
        {
            PageManager.Instance.LoadPage(PDFListPage.PageName, null,  pdfData =>
            {
                PDFBackVO pDFBackVO =  (PDFBackVO) pdfData;
                triggerModel.typeValue = pDFBackVO.id.ToString();
                this.connectPDFIdBtn.GetComponentInChildren<Text>().text = pDFBackVO.id.ToString();
            });
        }

        private void OnPreviewPDFBtn()
        {
            // Preview needs a linked id, either saved or picked in this session.
            if (string.IsNullOrEmpty(this.triggerModel.typeValue))
            {
                PageManager.Instance.LoadPage(TipPage.PageName, "请先关联PDF文件");
                return;
            }

            // typeValue here must be a numeric PDF id. Any other text would make long.Parse
            // throw.
            NetApiFactory.GetFactor<PDFNetApi>().GetItem(long.Parse(this.triggerModel.typeValue), (backVo) =>
            {
                PageManager.Instance.LoadPage(PreviewPDFPage.PageName, backVo.url);
            });
        }
        
        
        /// <summary>
        /// Order matters: the model and controller are set, Init fills the point, path and search
        /// lists, the type options are built, OnSelectElement fills the page, and only then is the
        /// type dropdown's listener added.
        /// </summary>
        public override void Show(object args = null, Action<object> action = null)
        {
            //初始化内容
            gameObject.SetActive(true);

            // With null args the page is shown but left unfilled, and triggerModel keeps its
            // previous value.
            if (args == null)
            {
                Debug.LogError("打开的触发器的值为空");
                return;
            }
            
            // args must be a TriggerModel whose controller is a TriggerSlotController; the
            // as-casts give null otherwise.
            this.triggerModel = args as TriggerModel;
            this.triggerSlotCtrl = this.triggerModel.controller as TriggerSlotController;
            this.Init();

            normalTriggerInfoWin.SetActive(true);
            searchTriggerWin.SetActive(false);

            // Type options are rebuilt on each open: the placeholder at 0, then
            // COMMODITY_TYPE_LIST in order, which is the list GetTypeDropdownValue searches.
            List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
            CommodityTypeOption noSelectOption = new CommodityTypeOption(null);
            options.Add(noSelectOption);

            foreach (CommodityTypeVO ctvo in ExhibitionHallConst.COMMODITY_TYPE_LIST.records)
            {
                CommodityTypeOption option = new CommodityTypeOption(ctvo);
                options.Add(option);
            }

            this.commodityTypeDropdown.ClearOptions();
            this.commodityTypeDropdown.AddOptions(options);

            OnSelectElement(triggerModel);
            commodityTypeDropdown.onValueChanged.AddListener(OnLinkTypeChanged);
        }

        public override void Hide()
        {
            gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Deselecting everything in the scene hides this page.
        /// </summary>
        private void OnDeSelectAll(object data)
        {
            this.Hide();
        }

        /// <summary>
        /// Removes the listener added in Awake, so the notification no longer reaches a destroyed
        /// page.
        /// </summary>
        private void OnDestroy()
        {
            NotificationCenter.Instance.RemoveListener(SelectObjectManager.DESELECT_ALL, OnDeSelectAll);
        }
        
        #region 展示2d单元

        public Button settingElementBtn;

        public Button reviewElementBtn;

        /// <summary>
        /// Called from Awake to wire the 2D unit buttons.
        /// </summary>
        private void Show2dElementAwake()
        {
            this.settingElementBtn.onClick.AddListener(this.OnSettingElementBtn);
            this.reviewElementBtn.onClick.AddListener(this.OnReviewElementBtn);
        }

        private void ElementShow2dActive(bool active)
        {
            settingElementBtn.gameObject.SetActive(active);
            reviewElementBtn.gameObject.SetActive(active);
        }

        /// <summary>
        /// When a unit is linked, the label shows the trigger's own id (model.id), not the stored
        /// typeValue; otherwise it shows a prompt.
        /// </summary>
        private void ElementShow2dShowInfo(TriggerModel model)
        {
            this.settingElementBtn.GetComponentInChildren<Text>().text =
                string.IsNullOrEmpty(model.typeValue) ? "请选择单元数据" : model.id.ToString();
        }

        /// <summary>
        /// Opens the unit picker with an empty preselection. Only the first returned unit is used:
        /// its id becomes typeValue and its name the model's name, and the title input is left
        /// unchanged. An empty result changes nothing.
        /// </summary>
        private void OnSettingElementBtn()
        {
            PageManager.Instance.LoadPage(ConnectElementPage.PageName,
                new ConnectElementPage.PageArgs(true, new List<long>()),
                (list) =>
                {
                    List<ElementBackVO> elementBackList = list as List<ElementBackVO>;
                    if (elementBackList.Count > 0)
                    {
                        this.triggerModel.typeValue = elementBackList[0].id.ToString();
                        this.triggerModel.name = elementBackList[0].name;
                        this.settingElementBtn.GetComponentInChildren<Text>().text =
                            string.IsNullOrEmpty(this.triggerModel.typeValue) ? "请选择单元数据" : this.triggerModel.id.ToString();
                    }
                });
        }

        private void OnReviewElementBtn()
        {
            // Shows the stored unit id in a tip page.
            PageManager.Instance.LoadPage(TipPage.PageName, this.triggerModel.typeValue);
        }

        #endregion

        #region 关联360图片

        public Button setting360ImgBtn;

        public Button preview360Img;

        /// <summary>
        /// Called from Awake to wire the 360 image buttons.
        /// </summary>
        public void Connect360Awake()
        {
            setting360ImgBtn.onClick.AddListener(this.OnSettingImgBtn);
            preview360Img.onClick.AddListener(this.OnPreview360Img);
        }

        private void OnSettingImgBtn()
        {
            // The picked image's url, not its id, is written straight into triggerModel.typeValue
            // and shown on the button.
            PageManager.Instance.LoadPage(ImgBackPage.PageName, ImgBackPage.ShowType.ShowPublic, (data) =>
            {
                ImgBackVO imgBackVO = data as ImgBackVO;
                Debug.Log(imgBackVO.id);
                
                
                triggerModel.typeValue = imgBackVO.url.ToString();
                setting360ImgBtn.GetComponentInChildren<Text>().text = triggerModel.typeValue;
            });
        }

        private void OnPreview360Img()
        {
            Preview360Img(triggerModel);
        }

        private void Connect360ImgActive(bool active)
        {
            setting360ImgBtn.gameObject.SetActive(active);
            preview360Img.gameObject.SetActive(active);
        }

        /// <summary>
        /// Opens the 360 viewer with the stored url and hides this page. It does nothing unless the
        /// model's saved linkType is the 360 type and a url is set, so a type switched in the
        /// dropdown but not yet saved shows no preview.
        /// </summary>
        private void Preview360Img(TriggerModel model)
        {
            if (model.linkType !=
                ExhibitionHallTool.GetTriggerTypeIdByName("关联360图片"))
            {
                return;
            }

            if (string.IsNullOrEmpty(model.typeValue))
            {
                return;
            }

            Debug.Log("typeValue:" + model.typeValue);

            PageManager.Instance.LoadPage(Show360ImagePage.PageName, model.typeValue);
            this.Hide();
        }

        //展示360图片
        private void Show360ImgBtn(TriggerModel model)
        {
            // Shows the stored url on the setting button, only for a 360-type trigger with a
            // non-empty value; otherwise the label is left as it was.
            if (model.linkType !=
                ExhibitionHallTool.GetTriggerTypeIdByName("关联360图片"))
            {
                return;
            }

            if (string.IsNullOrEmpty(model.typeValue))
            {
                return;
            }

            this.setting360ImgBtn.GetComponentInChildren<Text>().text = (triggerModel.typeValue);
        }
        #endregion
    }
}
