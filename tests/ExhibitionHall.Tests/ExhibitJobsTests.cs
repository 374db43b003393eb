using System.Linq;
using _Test.SyraTro;
using ExhibitionHall.Player;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ExhibitionHall.Tests.Hall;

namespace ExhibitionHall.Tests
{
    /// <summary>The exhibit jobs through the Player's start: hotspots, pictures, the exhibit page, comments, the hall's favourite/share/message board.</summary>
    [Collection("engine")]
    public class ExhibitJobsTests
    {
        static string Text(string path) => Session.Find(path).GetComponent<Text>().text;

        /// <summary>The HUD icon CommodityBtnShowPage placed for a hotspot (all pooled icons share one name).</summary>
        static GameObject Hud(long triggerId) =>
            Object.FindObjectsOfType<CommodityHudItem>().First(h => h.comModel != null && h.comModel.id == triggerId).gameObject;

        /// <summary>A guest sent to LoginPageAPP logs in with the seeded account.</summary>
        static void LogIn(Session session)
        {
            Assert.True(session.WaitFor(() => Shown("LoginPageAPP"), 10), Session.Screen());
            session.Execute("click LoginPageAPP/pwdTypeBtn");
            session.Execute("type LoginPageAPP/userNameInput " + session.Server.Store.Phone);
            session.Execute("type LoginPageAPP/psdTypeInput " + session.Server.Store.Password);
            session.Execute("set LoginPageAPP/agreeMentToggle true");
            session.Execute("click LoginPageAPP/enterBtn");
            Assert.True(session.WaitFor(() => GameManager.Instance.cUserBackVO != null && !Shown("LoginPageAPP"), 10), Session.Screen());
        }

        /// <summary>Whether the server's store holds a matching row.</summary>
        static bool Stored(Session session, string table, System.Func<JObject, bool> match)
        {
            lock (session.Server.Store) return session.Server.Store.Rows(table).Any(match);
        }

        [Fact]
        public void HotspotsShowTheirTipAndRunTheirLinkActions()
        {
            using var logs = new LogLines();
            using var session = Open();
            session.Execute("click MainPage_Mobile/returnPhaseBtn"); // the hall's tour waits at its start; 3D taps pass once it stops
            session.Execute("enter Trigger_161");
            Assert.True(session.WaitFor(() => Shown("TopUITipPage/commodityWinApp"), 5), Session.Screen());

            UserInput.Click(Hud(167)); // 关联景图: the picture's 2D page; its linked exhibit opens the exhibit page
            Assert.True(session.WaitFor(() => Shown("QJImage2dNonePageAPP/nameText") && Text("QJImage2dNonePageAPP/nameText") == "春山图", 10), Session.Screen());
            Assert.True(session.WaitFor(() => Shown("QJImage2dNonePageAPP/ShowElementImgAPPItem"), 10), Session.Screen());
            session.Execute("click QJImage2dNonePageAPP/ShowElementImgAPPItem");
            Assert.True(session.WaitFor(() => Shown("ElementSalePageAPP/nameText") && Text("ElementSalePageAPP/nameText") == "春山图", 10), Session.Screen());
            session.Execute("click ElementSalePageAPP/closeBtn");

            UserInput.Click(Hud(163)); // 播放音频
            Assert.True(session.WaitFor(() => AudioManager.Instance.SoundIsPlaying(), 10));
            UserInput.Click(Hud(165)); // 关联隐图
            Assert.True(session.WaitFor(() => Shown("HideImage2DpageAPP/nameText") && Text("HideImage2DpageAPP/nameText") == "秋水图隐图", 10), Session.Screen());
            UserInput.Click(Hud(166)); // 打开pdf文档
            Assert.True(session.WaitFor(() => Shown("PreviewPDFPage"), 10));
            UserInput.Click(Hud(169)); // 播放视频
            Assert.True(session.WaitFor(() => Shown("VideoPlayerPage"), 10));
            UserInput.Click(Hud(161)); // with an exhibit: its page
            Assert.True(session.WaitFor(() => Shown("ElementSalePageAPP/nameText") && Text("ElementSalePageAPP/nameText") == "春山图", 10), Session.Screen());

            UserInput.Click(Hud(168)); // 关联360图片, and back
            Assert.True(session.WaitFor(() => Shown("Show360ImagePage"), 10));
            Vector3 pano = GameManager.Instance.cameraRig.position;
            session.Execute("click Show360ImagePage/closeBtn");
            Assert.True(session.WaitFor(() => !Shown("Show360ImagePage") && GameManager.Instance.cameraRig.position != pano, 10), Session.Screen());

            UserInput.Click(Hud(170)); // 加载模型 at its mount point; a second tap removes it
            Assert.True(session.WaitFor(() => Shown("M2GD000001A00001"), 10), Session.Screen());
            UserInput.Click(Hud(170));
            Assert.True(session.WaitFor(() => Session.Find("M2GD000001A00001") == null, 5));

            UserInput.Click(Hud(174)); // 打开vfile: VFILE_URL is empty on this stage, so the value is the whole link; the web view loads it
            Assert.True(session.WaitFor(() => logs.Has("UniWebView: loaded http://spaceview.example/?id=1001 (200)"), 10), Session.Screen());
            session.Execute("click BrowserPageAPP/closeBtn");
            UserInput.Click(Hud(175)); // 打开bfile: the hall's page under WEBGL_URL
            Assert.True(session.WaitFor(() => logs.Has("UniWebView: loaded https://site.example/?id=1 (200)"), 10), Session.Screen());
            session.Execute("click BrowserPageAPP/closeBtn");
            UserInput.Click(Hud(176)); // 2D展示单元信息 with no exhibit bound: the exhibit its value names
            Assert.True(session.WaitFor(() => Shown("ElementSalePageAPP/nameText") && Text("ElementSalePageAPP/nameText") == "秋水图", 10), Session.Screen());
            session.Execute("click ElementSalePageAPP/closeBtn");
            UserInput.Click(Hud(178)); // a link type the app does not know: a tip naming it
            Assert.True(session.WaitFor(() => Session.Screen().Contains("TipPage/SystemTipItem/msgText \"未知的触发器类型打开小程序\""), 5), Session.Screen());

            session.Execute("click QJImage2dNonePageAPP/closeBtn");
            SlotManager.Instance.DeleteSlotAndAllChildren(141); // as the editor's delete leaves it: no start of the seeded hall can
            UserInput.Click(Hud(167)); // 关联景图 of a picture not in the scene: asked from the server and placed again, then its 2D page
            Assert.True(session.WaitFor(() => SlotManager.Instance.GetSlotController<QJImageSlotController>(141) != null && Shown("QJImage2dNonePageAPP/nameText") && Text("QJImage2dNonePageAPP/nameText") == "春山图", 10), Session.Screen());

            UserInput.Click(Hud(164)); // 开启体验路径: the tour starts (at its first point) and its play/pause button shows
            Assert.True(session.WaitFor(() => Shown("MainPage_Mobile/CameraRoamingUI/playOrPauseBtn"), 10), Session.Screen());

            UserInput.Click(Hud(162)); // 站内跳转
            var point = PointManager.Instance.GetPointModel<XWPointModel>(702);
            Assert.True(session.WaitFor(() => Mathf.Abs(GameManager.Instance.cameraRig.position.x - point.GetCameraPosition().x) < 0.01f, 10), Session.Screen());
        }

        [Fact]
        public void APictureOpensItsFrontViewSwipesAndThenIts2DPage()
        {
            using var session = Open();
            session.Execute("click MainPage_Mobile/returnPhaseBtn");
            session.Execute("tap QJImage_141");
            Assert.True(session.WaitFor(() => Shown("FrontViewPageAPP") && Text("TopUITipPage/qJImageWinApp/infoText") == "春山图", 10), Session.Screen());
            Assert.True(session.WaitFor(() => Object.FindObjectsOfType<CommodityHudItem>().Any(h => h.comModel != null && h.comModel.id == 173 && h.gameObject.activeInHierarchy && h.GetComponentInChildren<Image>().enabled), 5)); // the front view's own hotspot icon
            UserInput.Click(Hud(173));
            Assert.True(session.WaitFor(() => AudioManager.Instance.SoundIsPlaying(), 10));
            session.Execute("drag -400 0");
            Assert.True(session.WaitFor(() => Text("TopUITipPage/qJImageWinApp/infoText") == "秋水图", 10), Session.Screen());
            session.Execute("tap QJImage_142");
            Assert.True(session.WaitFor(() => Shown("QJImage2dNonePageAPP/nameText") && Text("QJImage2dNonePageAPP/nameText") == "秋水图", 10), Session.Screen());
            session.Wait(2);
            session.Execute("drag -400 0"); // the 2D page's gallery: the picture, then its view images with their captions
            Assert.True(session.WaitFor(() => Text("QJImage2dNonePageAPP/excelText").Contains("近景"), 5), Session.Screen());
            session.Execute("tap QJImage_142"); // tapped again while its 2D page is open: the linked exhibit's card is there once
            session.Wait(3);
            Assert.Single(Object.FindObjectsOfType<ShowElementImgAPPItem>(), i => i.gameObject.activeInHierarchy && i.GetComponentInParent<QJImage2dNonePageAPP>() != null);
        }

        [Fact]
        public void TheExhibitPageLikesFavouritesAndShares()
        {
            using var session = Open();
            UserInput.Click(Hud(161));
            Assert.True(session.WaitFor(() => Shown("ElementSalePageAPP/goodText") && Text("ElementSalePageAPP/goodText") == "3", 10), Session.Screen());
            session.Execute("click ElementSalePageAPP/goodBtn");
            Assert.True(session.WaitFor(() => Text("ElementSalePageAPP/goodText") == "4", 10));
            session.Execute("drag -400 0"); // the gallery: the cover, then its detail images with their captions
            Assert.True(session.WaitFor(() => Text("ElementSalePageAPP/excelText").Contains("局部：远山"), 5), Session.Screen());

            session.Execute("set ElementSalePageAPP/collectTog true"); // a guest logs in first
            LogIn(session);
            session.Wait(2); // the login's callback reopens the page
            session.Execute("set ElementSalePageAPP/collectTog true");
            Assert.True(session.WaitFor(() => Text("ElementSalePageAPP/collectText") == "1", 10));
            Assert.True(Stored(session, "favor", r => (long)r["collectId"] == 501 && (long)r["type"] == 2));
            UserInput.Click(Hud(161)); // reopened: the server's count, which holds the user's favourite
            session.Wait(2);
            Assert.Equal("1", Text("ElementSalePageAPP/collectText"));
            session.Execute("set ElementSalePageAPP/collectTog false");
            Assert.True(session.WaitFor(() => Text("ElementSalePageAPP/collectText") == "0", 10), Session.Screen());
            Assert.False(Stored(session, "favor", r => (long)r["collectId"] == 501 && (long)r["type"] == 2 && (int?)r["status"] != 0));

            session.Execute("click ElementSalePageAPP/shareBtn");
            Assert.True(session.WaitFor(() => Shown("ShareSDKPage"), 10));

            session.Execute("click BottomInfoPageAPP/voiceBtn"); // read aloud: text-to-audio, caption shown
            Assert.True(session.WaitFor(() => AudioManager.Instance.SoundIsPlaying() && Shown("BottomInfoPageAPP/audioText"), 10), Session.Screen());
            Assert.True(session.WaitFor(() => !AudioManager.Instance.SoundIsPlaying() && !Shown("BottomInfoPageAPP/audioText"), 10), Session.Screen()); // the caption goes with the narration
            session.Execute("click ElementSalePageAPP/ShowElementImgAPPItem"); // a linked exhibit opens its own page
            Assert.True(session.WaitFor(() => Shown("ElementSalePageAPP/nameText") && Text("ElementSalePageAPP/nameText") == "秋水图", 10), Session.Screen());
        }

        [Fact]
        public void TheExhibitPageClosedBeforeItsCoverArrivesThrowsNothing()
        {
            using var session = Open();
            var thrown = new System.Collections.Generic.List<string>();
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) thrown.Add(message); };
            Application.logMessageReceived += log;
            try
            {
                UserInput.Click(Hud(161));
                Assert.True(session.WaitFor(() => Shown("ElementSalePageAPP/nameText") && Text("ElementSalePageAPP/nameText") == "春山图", 10), Session.Screen());
                session.Execute("click ElementSalePageAPP/closeBtn"); // the cover is still on its way
                session.Wait(2);
            }
            finally { Application.logMessageReceived -= log; }
            Assert.Empty(thrown);
        }

        [Fact]
        public void CommentsListAndANewOneIsPostedButNotAnEmptyOne()
        {
            using var session = Open();
            UserInput.Click(Hud(161));
            Assert.True(session.WaitFor(() => Shown("ElementSalePageAPP/commentText") && Text("ElementSalePageAPP/commentText") == "2", 10));
            session.Execute("click ElementSalePageAPP/commentBtn");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("设色很雅。"), 10), Session.Screen());
            session.Execute("click CommentAPPItem/displayMoreBtn");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("同感！"), 5), Session.Screen());

            session.Execute("click CommentPageAPP/writeCommentBtn");
            LogIn(session);
            Assert.True(session.WaitFor(() => Shown("EditorCommentPage"), 10), Session.Screen());
            session.Execute("click EditorCommentPage/sureBtn");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("评论内容不能为空"), 5));
            session.Execute("type EditorCommentPage/commentInput 好画");
            session.Execute("click EditorCommentPage/sureBtn");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("\"好画\"") && Text("ElementSalePageAPP/commentText") == "3", 10), Session.Screen());
            Assert.True(Stored(session, "comment", r => (string)r["content"] == "好画" && (long)r["dataId"] == 501));
            Assert.DoesNotContain("displayMoreBtn [x]", Session.Screen()); // the refreshed rows start collapsed: one tap expands the replies
            UserInput.Click(Object.FindObjectsOfType<CommentAPPItem>().First(i => i.commentText.text == "设色很雅。").displayMoreBtn.gameObject);
            Assert.True(session.WaitFor(() => Session.Screen().Contains("同感！"), 5), Session.Screen());
        }

        [Fact]
        public void TheCurrentHallIsFavouritedSharedAndItsMessageBoardOpens()
        {
            using var session = Open();
            session.Execute("click MainPage_Mobile/showMyInfo");
            session.Execute("set myInfoMenuUI/collectImgtTog true");
            LogIn(session);
            session.Execute("set myInfoMenuUI/collectImgtTog true");
            Assert.True(session.WaitFor(() => Stored(session, "favor", r => (long)r["collectId"] == 1 && (long)r["type"] == 1), 15));
            session.Execute("set myInfoMenuUI/collectImgtTog false");
            Assert.True(session.WaitFor(() => !Stored(session, "favor", r => (long)r["collectId"] == 1 && (long)r["type"] == 1 && (int?)r["status"] != 0), 10));

            session.Execute("set myInfoMenuUI/shareImgTog true");
            Assert.True(session.WaitFor(() => Shown("ShareSDKPage"), 10));
            session.Execute("set myInfoMenuUI/messageBoardImgTog true");
            Assert.True(session.WaitFor(() => Shown("CommentPageAPP") && Session.Screen().Contains("展厅很漂亮。"), 10), Session.Screen());
        }
    }
}
