/*
 * Wires the toggles of an in-hall menu. Collecting needs a user object on GameManager. Without
 * one, the toggle is switched back off and the login page opens. With one, switching on captures a
 * camera image, uploads it and adds a collection entry, and switching off removes the entry. Share
 * builds a hall link and opens a share page, the message-board toggle opens a comment page, and
 * the language, currency and person toggles pass their state to their windows. CollectSiteState
 * syncs the collect toggle from the server without raising its event.
 */
using cn.sharesdk.unity3d;
using RALNOZA.Manager.Net;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;

namespace _Test.SyraTro { 
public class MyInfoMenuUI : MonoBehaviour
{
    public Toggle messageBoardImgTog;//留言板Tog
    public Toggle collectImgtTog;//收藏Tog

    public Toggle shareImgTog;//分享Tog

    public Toggle languageTog; public LanguageListWin languageListWin;//语言Tog
    public Toggle moneyTog; public CurrencyListWin currencyListWin;//货币Tog
    public Toggle personTog; public PersonWin personWin;//个人信息Tog
    
    public const int SITE_TYPE = 1;

    private void Awake()
    {
        // The language and person windows get Show with false before any toggle listeners are
        // added in Start.
        languageListWin.Show(languageTog, false);
        personWin.Show(personTog, false);
    }

        

    private void Start()
    {
        collectImgtTog.onValueChanged.AddListener(CollectTogValueChanged);

        personTog.onValueChanged.AddListener(PersonTogValueChanded);
        languageTog.onValueChanged.AddListener(LanguageTogValueChanded);
        moneyTog.onValueChanged.AddListener(MoneyTogValueChanded);

        messageBoardImgTog.onValueChanged.AddListener(MessageTogValueChanded);
        shareImgTog.onValueChanged.AddListener(ShareImgTogValueChanged);

    }

        #region 控件绑定

        /// <summary>
        /// 分享Tog值改变
        /// </summary>
        /// <param name="isOn"></param>
        private void ShareImgTogValueChanged(bool isOn)
        {
           //生成当前场馆的连接---》
            var currExhibitionHall= GameManager.Instance.currentExhibitionHall;
            // The link is built from the current hall's id. The hall's name and cover image are
            // used as the share title and picture.
            string shareShiteUrl = ExhibitionHallTool.CreateShareSiteUrl(currExhibitionHall.id);

            PageManager.Instance.LoadPage(TipPage.PageName, "分享链接成功", null);
            ShareContent content = new ShareContent();
            content.SetTitle(currExhibitionHall.name);
            content.SetText("");
            // The image URL is RESOURCES_URL with the hall's coverUrl appended.
            content.SetImageUrl(ExhibitionHallConst.RESOURCES_URL+currExhibitionHall.coverUrl);
             content.SetUrl(shareShiteUrl);
            content.SetShareType(ContentType.Webpage);
            PageManager.Instance.LoadPage(ShareSDKPage.PageName, content, null);
            //场馆名称 场馆封面 地址  
        }

        /// <summary>
    /// 收藏Tog值改变
    /// </summary>
    /// <param name="isOn"></param>
    private void CollectTogValueChanged(bool isOn)
    {
            if (GameManager.Instance.cUserBackVO == null)
            {
                collectImgtTog.isOn = false;
                collectImgtTog.SetIsOnWithoutNotify(collectImgtTog.isOn);
                PageManager.Instance.LoadPage(LoginPageWeb.PageName, null, null);
                return;
            }
           
        // The toggle stays non-interactable until the add or remove callback turns it back on,
        // which blocks further clicks while a request is pending.
        collectImgtTog.interactable = false;
        if (isOn)
        {
                // The 512x512 capture from the main camera is PNG-encoded and uploaded. The file
                // manager's Id is used as the name and as the file-name stem; for example, Id 7
                // gives "7" and "7.png".
                Texture2D txt = Singleton<ExhibitionHallHelper>.Instance.TakePicture(512, 512, Camera.main);

                NetApiFactory.GetFactor<FileNetApi>().PostFile(txt.EncodeToPNG(), Singleton<ExhibitionHallFileManager>.Instance.Id+"",
                    Singleton<ExhibitionHallFileManager>.Instance.Id + ".png", delegate (QCResultVO resultVO)
                    {
                        // resultVO.data is serialized and deserialized to turn it into a
                        // FileBackVO, whose url is stored in the collection entry with the camera
                        // rig's position text.
                        FileBackVO fi = Newtonsoft.Json.JsonConvert.DeserializeObject<FileBackVO>(Newtonsoft.Json.JsonConvert.SerializeObject(resultVO.data));
                        NetApiFactory.GetFactor<CollectSiteElementNetApi>().AddCollect(GameManager.Instance.currentExhibitionHall.id, SITE_TYPE, fi.url, GameManager.Instance.cameraRig.position.ToString(), (res) =>
                        {
                            PageManager.Instance.LoadPage(TipPage.PageName, "收藏成功", null);
                            collectImgtTog.interactable = true;
                        });
                    });
        }
        else
        {
            NetApiFactory.GetFactor<CollectSiteElementNetApi>().RemoveCollect(GameManager.Instance.currentExhibitionHall.id, SITE_TYPE, () =>
            {
                collectImgtTog.interactable = true;
                PageManager.Instance.LoadPage(TipPage.PageName, "取消收藏成功", null);
            });
        }
    }

        public void CollectSiteState()
        {
            NetApiFactory.GetFactor<CollectSiteElementNetApi>().GetCollectItem(GameManager.Instance.currentExhibitionHall.id, SITE_TYPE, (res) =>
            {
                // A status of 1 means collected, and any other value leaves the toggle off.
                // SetIsOnWithoutNotify keeps this sync from starting an upload or a removal.
                collectImgtTog.SetIsOnWithoutNotify(res.status==1);
            });
        }
        /// <summary>
        /// 留言板Tog值改变
        /// </summary>
        /// <param name="arg0"></param>
        private void MessageTogValueChanded(bool arg0)
    {
        // The comment page gets the current hall's id, with the SCENE_SITE element type.
        CommentPageAPP.CommentPageArgs args = new CommentPageAPP.CommentPageArgs();
        args.elementId = GameManager.Instance.currentExhibitionHall.id;
        args.typeId = CommentPageAPP.ElementType.SCENE_SITE;
        PageManager.Instance.LoadPage(CommentPageAPP.PageName, args, null);
    }

    /// <summary>
    /// 货币Tog值改变
    /// </summary>
    /// <param name="arg0"></param>
    private void MoneyTogValueChanded(bool arg0)
    {
        currencyListWin.Show(moneyTog, arg0);
    }

    /// <summary>
    /// 语言Tog值改变
    /// </summary>
    /// <param name="arg0"></param>
    private void LanguageTogValueChanded(bool arg0)
    {
        languageListWin.Show(languageTog, arg0);

    }

    /// <summary>
    /// 个人信息Tog值改变
    /// </summary>
    /// <param name="arg0"></param>
    private void PersonTogValueChanded(bool arg0)
    {
        personWin.Show(personTog, arg0);
    }

    #endregion

    #region 功能方法
    /// <summary>
    /// Expects the toggle to have at least one child, and shows or hides the first one.
    /// </summary>
    public void ToggleObjSetActicve(Toggle to,bool isOn)
    {
        Debug.LogError(to.name+ isOn);
        to.transform.GetChild(0).gameObject.SetActive(isOn);
    }
    public void HideChildObj()
    {
        // Each assignment that changes a value raises onValueChanged, so the matching window's
        // Show runs with false.
        personTog.isOn = false;
        languageTog.isOn= false;
        moneyTog.isOn= false;
    }
    #endregion
}
}
