/*
 * Saves the current exhibition hall to the server as a chain of asynchronous steps that share
 * static fields. OnSave updates the existing hall when GameManager has one, and otherwise first
 * creates a site record through the init request. SaveSiteAction always creates a new record after
 * clearing ids and copy-related data held by the managers. Either path then serializes and uploads
 * the hall file, captures and uploads a cover screenshot, and only after both upload callbacks
 * have run sends the combined site info. The site name, callback and upload results are static, so
 * a save started while another is pending replaces them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json;
using BestHTTP;
using RALNOZA.Manager.Net;
namespace _Test.SyraTro
{
    public class ConfirmCompleteMeditor
    {
        /// <summary>
        /// Results of the two uploads. UpdateSiteInfo proceeds only once both are non-null, and
        /// UpdateExhibitionHall resets both at the start of each run.
        /// </summary>
        private static QCResultVO bFileResult;
        private static QCResultVO thumbnailResult;
        /// <summary>
        /// Callback from the latest OnSave or SaveSiteAction call, invoked with siteName after the
        /// site update succeeds; may be null.
        /// </summary>
        private static Action<string> onComplete;

        /// <summary>
        /// Name given by the caller, written into the hall record in UpdateSiteInfo and passed back
        /// to onComplete.
        /// </summary>
        private static string siteName;

        /// <summary>
        /// Stores the arguments in the static fields first, because both branches read them later
        /// from callbacks. With no current hall a new site is created; with one, the existing
        /// record is re-uploaded and updated.
        /// </summary>
        public static void OnSave(string siteName, Action<string> onComplete = null)
        {
            ConfirmCompleteMeditor.siteName = siteName;
            ConfirmCompleteMeditor.onComplete = onComplete;
            if (GameManager.Instance.currentExhibitionHall == null)
            {
                SaveSiteAction();
            }
            else
            {
                UpdateExhibitionHall();
            }
        }
        
        /// <summary>
        /// Public entry for save-as: always creates a new site, even when a current hall exists.
        /// </summary>
        public static void SaveSiteAction(string siteName,Action<string> onComplete)
        {
            ConfirmCompleteMeditor.siteName = siteName;
            ConfirmCompleteMeditor.onComplete = onComplete;
            SaveSiteAction();
        }
        /// <summary>
        /// 将当前的保存为新的场景
        /// </summary>
        private static void SaveSiteAction()
        {
            // A new id is assigned first, because both uploads build their file names from
            // ExhibitionHallFileManager's Id.
            Singleton<ExhibitionHallFileManager>.Instance.Id = ExhibitionHallTool.NewId();
            //保存前需要对部分数据直接置空
            SlotManager.Instance.OnSaveAs();
            Singleton<PointManager>.Instance.ClearNetId();
            Singleton<PathManager>.Instance.ClearNetId();
            SpaceManager.Instance.ClearDataForCopy();
            MPanelManager.Instance.ClearPanelInfoForCopy();
            
            QCNetRequest qCNetRequest = new QCNetRequest();
            qCNetRequest.api = "privenia/v1/site/init";
            qCNetRequest.httpMethods = HTTPMethods.Post;
            // Prefers the id of the current vfile and falls back to the current hall's vfileId, so
            // one of them must be set.
            long vFileId = (GameManager.Instance.currentVfile != null) ? GameManager.Instance.currentVfile.id : GameManager.Instance.currentExhibitionHall.vfileId;
            qCNetRequest.AddData("vfileId", vFileId);
            qCNetRequest.AddData("name", siteName);
            qCNetRequest.AddData("type", GameManager.Instance.owner);
            qCNetRequest.OnRequestCompleted = delegate (QCNetRequest req, QCResultVO reslut, string json)
            {
                // The untyped response data is round-tripped through JSON into an
                // ExhibitionHallBackVO, which becomes the current hall before the upload chain
                // reads it.
                GameManager.Instance.currentExhibitionHall = JsonConvert.DeserializeObject<ExhibitionHallBackVO>(JsonConvert.SerializeObject(reslut.data));
                UpdateExhibitionHall();
            };
            QCNetManager.instance.Add(qCNetRequest);
        }

        /// <summary>
        /// 获取前端输入的景站名称，上传B端文件和缩略图，将获得的url绑定
        /// </summary>
        public static void UpdateExhibitionHall()
        {
            // The progress page opened here is unloaded only in the success callback of the final
            // site update.
            PageManager.Instance.LoadPage<ProcessPage>(ProcessPage.PageName, "上传文件", null);
            // Clearing both results keeps a previous run's uploads from satisfying the check in
            // UpdateSiteInfo.
            bFileResult = null;
            thumbnailResult = null;
            UploadBFile();
        }

        /// <summary>
        /// 上传B端文件，并将获取地址存储到ExhibitionHallBackVO的url字段
        /// </summary>
        private static void UploadBFile()
        {
            // Builds the hall file bytes from the slots, light intensity, paths, points, the point
            // manager's zeroXWPointNetId and the settings.
            var bFile = Singleton<ExhibitionHallFileManager>.Instance.Serialize(
                SlotManager.Instance.GetAllSlotModels(),
                GameManager.Instance.lightIntensity,
                Singleton<PathManager>.Instance.GetModels<ABasePathModel>(),
                Singleton<PointManager>.Instance.GetModels<ABasePointModel>(),
                Singleton<PointManager>.Instance.zeroXWPointNetId,
                GameManager.Instance.settingData);
            // Passes the hall id and a file name made of the id plus .qjb, for example 42 and
            // 42.qjb. The thumbnail upload starts only from this callback, so the two uploads run
            // one after the other.
            NetApiFactory.GetFactor<FileNetApi>().PostFile(bFile, Singleton<ExhibitionHallFileManager>.Instance.Id.ToString(), Singleton<ExhibitionHallFileManager>.Instance.Id.ToString() + ".qjb", (QCResultVO resultVo) =>
            {
                bFileResult = resultVo;
                UploadThumbnail();
            });
        }

        /// <summary>
        /// 上传缩略图，并将返回地址存储到ExhibitionHallBackVO的coverUrl字段
        /// </summary>
        private static void UploadThumbnail()
        {
            // Sort numbers are hidden for the capture so they do not appear in the cover image,
            // then shown again.
            DisplaySort(false);
            Texture2D cover = Singleton<ExhibitionHallHelper>.Instance.TakePicture(1280, 720, Camera.main);
            DisplaySort(true);
            // The cover is sent as PNG named after the hall id, for example 42.png, and its
            // callback starts the final step.
            NetApiFactory.GetFactor<FileNetApi>().PostFile(cover.EncodeToPNG(), Singleton<ExhibitionHallFileManager>.Instance.Id.ToString(), Singleton<ExhibitionHallFileManager>.Instance.Id.ToString() + ".png", (QCResultVO resultVO) =>
            {
                thumbnailResult = resultVO;
                UpdateSiteInfo();
            });
        }

        /// <summary>
        /// 将上传获得的url和景站名称绑定，并上传更新景站信息
        /// </summary>
        private static void UpdateSiteInfo()
        {
            // If either callback delivered null, nothing is sent and the progress page stays open.
            if (bFileResult != null && thumbnailResult != null)
            {
                // Each upload's untyped data is converted to FileBackVO through a JSON round trip
                // to read its url.
                FileBackVO fileBackVO = JsonConvert.DeserializeObject<FileBackVO>(JsonConvert.SerializeObject(bFileResult.data));
                GameManager.Instance.currentExhibitionHall.url = fileBackVO.url;
                GameManager.Instance.currentExhibitionHall.name = siteName;
                
                FileBackVO coverFileBackVO = JsonConvert.DeserializeObject<FileBackVO>(JsonConvert.SerializeObject(thumbnailResult.data));
                GameManager.Instance.currentExhibitionHall.coverUrl = coverFileBackVO.url;
                long vFileId = (GameManager.Instance.currentVfile != null) ? GameManager.Instance.currentVfile.id : GameManager.Instance.currentExhibitionHall.vfileId;
                // Sends the whole current hall record. On success the progress page is closed, a
                // success tip is shown and onComplete receives the saved name.
                NetApiFactory.GetFactor<SiteNetApi>().UpdateSiteInfo(GameManager.Instance.currentExhibitionHall, () =>
                {
                    PageManager.Instance.UnLoadPage(ProcessPage.PageName);
                    PageManager.Instance.LoadPage(TipPage.PageName, "景站更新成功");
                    onComplete?.Invoke(siteName);
                });
            }

        }

        /// <summary>
        /// 显示排序号，截图时不显示
        /// </summary>
        /// <param name="isDisplay"></param>
        public static void DisplaySort(bool isDisplay)
        {
            // Toggles the panel sort ids and the sort number of every image slot controller
            // together.
            MPanelManager.Instance.DisplayPanelSortId(isDisplay);
            List<QJImageSlotController> slotControllers = SlotManager.Instance.GetSlotControllers<QJImageSlotController>();
            foreach (QJImageSlotController slot in slotControllers)
            {
                slot.DisplaySortNum(isDisplay);
            }
        }
    }
}
