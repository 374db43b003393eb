/*
 * Drives the hall's mobile account screens end to end: each test opens a Session, sends it text
 * commands such as click, type, set, tap and drag aimed at slash paths of UI objects, and then
 * checks both what Unity shows and what the in-memory server Store holds. The helpers build on
 * each other: entering the stroll room comes first, then logging in from the room's user button,
 * which reuses the shared form-filling step. Tests read and write global state (GameManager's
 * signed-in user, PlayerPrefs, the net helper's authorization), and the "engine" collection keeps
 * xUnit from running them in parallel with other tests in that collection. Waits take a limit in
 * seconds and pass Session.Screen() as the failure message, so a timeout reports what was on
 * screen.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _Test.SyraTro;
using ExhibitionHall.Player;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static ExhibitionHall.Tests.Hall;

namespace ExhibitionHall.Tests
{
    /// <summary>Mobile account jobs from the start: log in, the account menu, the "暇逛" room and own elements.</summary>
    [Collection("engine")]
    public class AccountJobsTests
    {
        /// <summary>
        /// Reads the label of the UI object at a slash path; it is also used inside WaitFor
        /// conditions, where it is read again each time the condition is checked.
        /// </summary>
        static string TextOf(string path) => Session.Find(path).GetComponent<Text>().text;

        /// <summary>MainPage's "暇逛" button: the room's page with a picture on every panel.</summary>
        static void EnterStrollRoom(Session session)
        {
            session.Execute("click MainPage_Mobile/toDefaultStrollSpaceBtn");
            // The room counts as ready only when the page is shown, exactly three items exist and
            // each one is active, so a half-filled page keeps the wait going for up to 20 seconds.
            Assert.True(session.WaitFor(() => Shown("BrateRelPage") && Items().Count == 3 && Items().All(i => i.gameObject.activeSelf), 20), Session.Screen());
        }

        /// <summary>
        /// When BrateRelPage has not been loaded, GetPage gives null and the null-conditional falls
        /// back to an empty list, so callers can test Count inside a wait without a null check.
        /// </summary>
        static List<BrateRelItem> Items() => PageManager.Instance.GetPage<BrateRelPage>(BrateRelPage.PageName)?.items ?? new List<BrateRelItem>();

        static void LogIn(Session session, string password = "123456")
        {
            // Fills the form in order: phone, password, agreement toggle, then the enter button.
            // The default password is the one these tests expect the seeded account to accept, and
            // passing "wrong" drives the error path instead.
            session.Execute("type LoginPageAPP/userNameInput 13800138000");
            session.Execute("type LoginPageAPP/psdTypeInput " + password);
            session.Execute("set LoginPageAPP/agreeMentToggle true");
            session.Execute("click LoginPageAPP/enterBtn");
        }

        static void LogInFromTheRoom(Session session)
        {
            // Opens the login page from the room's user button, then waits until GameManager holds
            // a signed-in user and the login page has closed.
            session.Execute("click BrateRelPage/userInfoBtn");
            LogIn(session);
            Assert.True(session.WaitFor(() => GameManager.Instance.cUserBackVO != null && !Shown("LoginPageAPP"), 10), Session.Screen());
        }

        [Fact]
        public void APasswordLoginIsKeptAndReusedOnTheNextLaunch()
        {
            // All three sessions share one data directory, so what the first launch saves (the
            // kept login) is seen by the second launch, and the second launch's logout is seen by
            // the third.
            string dataDir = NewDataDir();
            using (var session = Open(dataDir))
            {
                // The account menu is opened by setting two toggles rather than by clicking, and
                // the person window's login button then leads to the login page.
                session.Execute("set MainPage_Mobile/showMyInfo true");
                session.Execute("set MainPage_Mobile/myInfoMenuUI/personTog true");
                session.Execute("click personWin/loginBtn");
                session.Execute("click LoginPageAPP/useBtn"); // ProtocolParentWin: the terms of use, not the privacy text
                Assert.True(Shown("protocolParentWin/useObj") && !Shown("protocolParentWin/yinsiObj"));
                session.Execute("click protocolParentWin/closeBtn");
                // A wrong password must show the error text within 10 seconds and leave
                // cUserBackVO null before the correct password is tried.
                LogIn(session, "wrong");
                Assert.True(session.WaitFor(() => TextOf("LoginPageAPP/errorText") == "账号或密码错误", 10), Session.Screen());
                Assert.Null(GameManager.Instance.cUserBackVO);

                LogIn(session);
                Assert.True(session.WaitFor(() => GameManager.Instance.cUserBackVO != null, 10), Session.Screen());
                Assert.Equal("展厅访客", GameManager.Instance.cUserBackVO.nickName);
                Assert.False(Shown("LoginPageAPP"));
            }

            using (var session = Open(dataDir))
            {
                // No login commands are sent here: the second launch has to sign in by itself from
                // the saved login, and the wait checks the user's phone against the number typed
                // in the first launch.
                Assert.True(session.WaitFor(() => GameManager.Instance.cUserBackVO?.phone == "13800138000" && !Shown("LoginPageAPP"), 20), Session.Screen());
                // The account menu's buttons open the user's comments and releases, and its logout ends the saved login.
                session.Execute("set MainPage_Mobile/showMyInfo true");
                session.Execute("set MainPage_Mobile/myInfoMenuUI/personTog true");
                session.Execute("click personWin/myCommentBtn");
                Assert.True(session.WaitFor(() => Shown("MyCommentPageAPP"), 10), Session.Screen());
                session.Execute("click personWin/myReleaseBtn");
                Assert.True(session.WaitFor(() => Shown("MyElementPublishPageAPP"), 10), Session.Screen());
                // With a user signed in, the same login button logs out; the wait needs both the
                // cleared user and the tip text on screen.
                session.Execute("click personWin/loginBtn");
                Assert.True(session.WaitFor(() => GameManager.Instance.cUserBackVO == null && Session.Screen().Contains("已经退出"), 10), Session.Screen());
            }

            using (var session = Open(dataDir))
            {
                // A fixed three-second pause gives any automatic login time to run; a user that is
                // still null afterwards shows that the logout removed the saved login.
                session.Wait(3);
                Assert.Null(GameManager.Instance.cUserBackVO);
            }
        }

        [Fact]
        public void AMobileNumberWhoseSecondDigitIs6LogsIn()
        {
            using var session = Open();
            // Find returns the row object held in the store's table itself, so setting its phone
            // here changes the account the server checks before the app logs in with that number.
            session.Server.Store.Find("customer", "id", "1")["phone"] = "16612345678";
            session.Execute("set MainPage_Mobile/showMyInfo true");
            session.Execute("set MainPage_Mobile/myInfoMenuUI/personTog true");
            session.Execute("click personWin/loginBtn");
            session.Execute("type LoginPageAPP/userNameInput 16612345678");
            session.Execute("type LoginPageAPP/psdTypeInput 123456");
            session.Execute("set LoginPageAPP/agreeMentToggle true");
            session.Execute("click LoginPageAPP/enterBtn");
            Assert.True(session.WaitFor(() => GameManager.Instance.cUserBackVO?.phone == "16612345678" && !Shown("LoginPageAPP"), 10), Session.Screen());
        }

        [Fact]
        public void AnSmsCodeLogsInAndSetsAPasswordAndAForgottenOneIsReset()
        {
            using var session = Open();
            var store = session.Server.Store;
            session.Execute("set MainPage_Mobile/showMyInfo true");
            session.Execute("set MainPage_Mobile/myInfoMenuUI/personTog true");
            session.Execute("click personWin/loginBtn");
            session.Execute("click LoginPageAPP/codeTypeBtn");
            session.Execute("type LoginPageAPP/userNameInput 13800138000");
            session.Execute("set LoginPageAPP/getCodeTog true");
            // The server records each code it sends in SentCodes, so the test reads the code from
            // the store instead of from any screen.
            Assert.True(session.WaitFor(() => store.SentCodes.ContainsKey("13800138000"), 10));
            session.Wait(2);
            // Two seconds after the request the label reads 58, which checks that the countdown
            // ticks once a second.
            Assert.Equal("58", TextOf("LoginPageAPP/getCodeTimer/showTimerText")); // GetCodeTimer counts down from 60

            session.Execute("type LoginPageAPP/codeTypeInput " + store.SentCodes["13800138000"]);
            session.Execute("set LoginPageAPP/agreeMentToggle true");
            session.Execute("click LoginPageAPP/enterBtn");
            // A code login is followed by the set-password window, and by then cUserBackVO already
            // holds customer id 1.
            Assert.True(session.WaitFor(() => Shown("LoginPageAPP/setPwdParentWin"), 10), Session.Screen());
            Assert.Equal("1", GameManager.Instance.cUserBackVO.id);
            session.Execute("type setPwdParentWin/pwdInput abc789");
            session.Execute("click setPwdParentWin/surePwdBtn");
            Assert.True(session.WaitFor(() => !Shown("LoginPageAPP"), 10), Session.Screen());
            // The password is read back from the store row, which proves the set-password window
            // saved it on the server and not only on screen.
            Assert.Equal("abc789", (string)store.Find("customer", "id", "1")["password"]);

            // Forgot password: the retrieve code, then two matching passwords.
            PageManager.Instance.LoadPage(LoginPageAPP.PageName);
            session.Execute("click LoginPageAPP/forgotPsdBtn");
            session.Execute("type forgotPwdParent/phoneInput 13800138000");
            session.Execute("set forgotPwdParent/getCodeTog true");
            Assert.True(session.WaitFor(() => store.SentCodes.ContainsKey("13800138000"), 10));
            session.Execute("type forgotPwdParent/codeInput " + store.SentCodes["13800138000"]);
            session.Execute("type forgotPwdParent/pwdInput new321");
            session.Execute("type forgotPwdParent/pwdAgainInput new321");
            session.Execute("click forgotPwdParent/sureBtn");
            Assert.True(session.WaitFor(() => !Shown("LoginPageAPP/forgotPwdParent"), 10), Session.Screen());
            Assert.Equal("new321", (string)store.Find("customer", "id", "1")["password"]);

            // Register mode signs a new number up with its code, then goes back to logging in.
            session.Execute("set LoginPageAPP/registerTol true");
            session.Execute("type LoginPageAPP/userNameInput 13700137000");
            // The toggle was left on by the earlier code request, so it is switched off and on
            // again to send a fresh request, this time for the new number.
            session.Execute("set LoginPageAPP/getCodeTog false");
            session.Execute("set LoginPageAPP/getCodeTog true");
            Assert.True(session.WaitFor(() => store.SentCodes.ContainsKey("13700137000"), 10));
            session.Execute("type LoginPageAPP/codeTypeInput " + store.SentCodes["13700137000"]);
            session.Execute("set LoginPageAPP/agreeMentToggle true");
            session.Execute("click LoginPageAPP/enterBtn");
            // Success needs both a new customer row with that phone and the login tab's toggle
            // back on, which shows the page returned to login mode.
            Assert.True(session.WaitFor(() => store.Find("customer", "phone", "13700137000") != null && Session.Find("LoginPageAPP/loginTol").GetComponent<Toggle>().isOn, 10), Session.Screen());
        }

        [Fact]
        public void TheAccountMenuShowsAndEditsTheAccountAndLogsOut()
        {
            using var session = Open();
            var store = session.Server.Store;
            EnterStrollRoom(session);
            LogInFromTheRoom(session);
            // The wait polls the button sprite's texture width until it is 64, the width of the
            // user's avatar image once it has loaded.
            Assert.True(session.WaitFor(() => Session.Find("BrateRelPage/userInfoBtn").GetComponent<Image>().sprite?.texture?.width == 64, 10)); // the avatar

            session.Execute("click BrateRelPage/userInfoBtn");
            session.Execute("click UserMenuPage/aboutUsBtn");
            // The about page's version label must be built from Application.version.
            Assert.Equal("版本号：" + Application.version, TextOf("AboutUsPageAPP/versionText1"));

            // Personal information: a new avatar from the gallery, a nickname, the e-mail checked.
            session.Execute("click BrateRelPage/userInfoBtn");
            session.Execute("click UserMenuPage/myUserInfoBtn");
            Assert.True(session.WaitFor(() => TextOf("showPersonInfoWin/nikeName") == "展厅访客", 10), Session.Screen());
            session.Execute("click showPersonInfoWin/setBtn");
            // A real PNG is written to the temp folder and set as NativeGallery.PickedImage, so
            // the avatar click takes this file as the gallery's pick.
            string photo = Path.Combine(Path.GetTempPath(), "eh-account-avatar.png");
            File.WriteAllBytes(photo, new Texture2D(40, 30).EncodeToPNG());
            NativeGallery.PickedImage = photo;
            session.Execute("click setPersonInfoWin/avatarImg");
            session.Execute("type setPersonInfoWin/nikeNameInput 新昵称");
            // A malformed e-mail must be refused with a tip within 3 seconds before a valid one is
            // entered and saved.
            session.Execute("type setPersonInfoWin/emailInput bad-mail");
            session.Execute("click setPersonInfoWin/sureBtn");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("输入的邮箱不正确"), 3));
            session.Execute("type setPersonInfoWin/emailInput new@example.com");
            session.Execute("click setPersonInfoWin/sureBtn");
            Assert.True(session.WaitFor(() => Shown("showPersonInfoWin") && TextOf("showPersonInfoWin/nikeName") == "新昵称", 10), Session.Screen());
            // The saved row must hold the new e-mail and an avatar path under upload/, and the
            // store must hold a file at that path that decodes as an image.
            var me = store.Find("customer", "id", "1");
            Assert.Equal("new@example.com", (string)me["email"]);
            Assert.StartsWith("upload/", (string)me["avatar"]);
            Assert.True(store.TryGetFile((string)me["avatar"], out byte[] avatar) && new Texture2D(2, 2).LoadImage(avatar));
            // A picture picked and then left with the return button is not uploaded by the next confirm.
            string kept = (string)me["avatar"];
            // The path kept above lets the next confirm be checked: a picture picked and then
            // abandoned with the return button must leave the avatar unchanged.
            session.Execute("click showPersonInfoWin/setBtn");
            session.Execute("click setPersonInfoWin/avatarImg");
            session.Execute("click setPersonInfoWin/returnBtn");
            session.Execute("click showPersonInfoWin/setBtn");
            session.Execute("click setPersonInfoWin/sureBtn");
            Assert.True(session.WaitFor(() => Shown("showPersonInfoWin") && !Shown("setPersonInfoWin"), 10), Session.Screen());
            Assert.Equal(kept, (string)store.Find("customer", "id", "1")["avatar"]);
            session.Execute("click showPersonInfoWin/returnBtn");

            // Favourites: the own-element tab lists the kept one, opens it, and drops it.
            session.Execute("click BrateRelPage/userInfoBtn");
            session.Execute("click UserMenuPage/myCollectBtn");
            // The favourites page must list one own-element item, whose name and detail page are
            // checked before its like is cancelled.
            Assert.True(session.WaitFor(() => Shown("CollectPageAPP/CollectMyElementItem"), 10), Session.Screen());
            Assert.Equal("青花瓷瓶", TextOf("CollectMyElementItem/nameText"));
            session.Execute("click CollectMyElementItem/linkOutBtn");
            Assert.True(session.WaitFor(() => Shown("MyElementInfoPageAPP") && TextOf("MyElementInfoPageAPP/codeText") == "青花瓷瓶", 10), Session.Screen());
            session.Execute("click MyElementInfoPageAPP/closeBtn");
            session.Execute("click CollectMyElementItem/cancelLikeBtn");
            Assert.True(session.WaitFor(() => !Shown("CollectPageAPP/CollectMyElementItem"), 10), Session.Screen());
            // No favor row of type 3 for collectId 1101 may remain, which shows the server dropped
            // the favourite and not only the list item.
            Assert.DoesNotContain(store.Rows("favor"), f => (int)f["type"] == 3 && (long)f["collectId"] == 1101);
            session.Execute("click CollectPageAPP/returnBtn");

            // My comments and my published elements.
            session.Execute("click BrateRelPage/userInfoBtn");
            session.Execute("click UserMenuPage/myRemarkBtn");
            Assert.True(session.WaitFor(() => Shown("MyBaoElementAPPItem/nameText") && TextOf("MyBaoElementAPPItem/nameText") == "青花瓷瓶", 10), Session.Screen());
            session.Execute("set MyCommentPageAPP/siteTog false"); // the exhibit tab: the one comment's item again, and no other
            session.Wait(2);
            // FindObjectsOfType returns every loaded item, so the predicate counts only the active
            // ones, and exactly one must be active.
            Assert.Single(Object.FindObjectsOfType<MyBaoElementAPPItem>(), i => i.gameObject.activeSelf);
            Assert.Equal("青花瓷瓶", TextOf("MyBaoElementAPPItem/nameText"));
            session.Execute("click MyCommentPageAPP/returnBtn");
            session.Execute("click BrateRelPage/userInfoBtn");
            session.Execute("click UserMenuPage/myPublishBtn");
            Assert.True(session.WaitFor(() => Shown("MyElementItem/titleText") && TextOf("MyElementItem/titleText") == "家传砚台", 10), Session.Screen());

            // Log out: the server session ends, the saved login goes, a new authorization is fetched.
            string before = ExhibitionHallNetHelper.authorization;
            // The authorization from before the logout is kept so the wait can check that logout
            // fetched a different one.
            session.Execute("click BrateRelPage/userInfoBtn");
            session.Execute("click UserMenuPage/logoutBtn");
            Assert.True(session.WaitFor(() => GameManager.Instance.cUserBackVO == null && ExhibitionHallNetHelper.authorization != before, 10), Session.Screen());
            // The saved phone key must be gone from PlayerPrefs, and the add button must then show
            // the same tip it gives before any login.
            Assert.False(PlayerPrefs.HasKey("LoginPhoneKey"));
            session.Execute("click BrateRelPage/addElementBtn");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("请先登陆"), 3));
        }

        [Fact]
        public void TheStrollRoomShowsRandomPicturesWithNarrationAndSwipes()
        {
            using var session = Open();
            EnterStrollRoom(session);
            var gallery = session.Server.Store.Rows("unitGram").ToList();
            // Each shown panel must match a unitGram row by both title and unitId, so the pictures
            // come from the server's gallery table.
            Assert.All(Items(), i => Assert.Contains(gallery, g => (string)g["title"] == i.model.imgName && (long)g["unitId"] == i.model.elementId));
            var first = Items().Select(i => i.model.imgName).ToList();
            session.Execute("click BrateRelPage/newImgBtn");
            // The refresh button only has to change the ordered list of names, so a reshuffle of
            // the same pictures also passes.
            Assert.True(session.WaitFor(() => !Items().Select(i => i.model.imgName).SequenceEqual(first), 10));

            // The second item is captured before the tap so its name can be compared with the info
            // text once the front view opens.
            var item = Items()[1];
            // The tapped M_02 panel is expected to be the second item, and narration must be
            // playing when the front view appears.
            session.Execute("tap spaceView_14/M_02/BrateRelItem");
            Assert.True(session.WaitFor(() => Shown("BrateRelFrontViewPage") && MonoSingleton<AudioManager>.Instance.SoundIsPlaying(), 10), Session.Screen());
            Assert.Equal(item.model.imgName, TextOf("TopUITipPage/qJImageWinApp/infoText"));
            // A 300-unit drag to the left steps to the next panel, so the info text must now name
            // the third item and the camera rig must stand near x 63.
            session.Execute("drag -300 0");
            Assert.Equal(Items()[2].model.imgName, TextOf("TopUITipPage/qJImageWinApp/infoText"));
            Assert.InRange(GameManager.Instance.cameraRig.position.x, 62.9f, 63.1f); // in front of the third panel

            // The HUD button opens the detail page for the panel now in front, which is the third
            // one.
            session.Execute("click BrateRelPage/BaoMyElementHUDItem");
            Assert.True(session.WaitFor(() => Shown("MyElementInfoPageAPP") && TextOf("MyElementInfoPageAPP/codeText") == Items()[2].model.imgName, 10), Session.Screen());
        }

        [Fact]
        public void AddingAnElementUploadsThePhotoAndOpensItsPage()
        {
            using var session = Open();
            var store = session.Server.Store;
            EnterStrollRoom(session);
            session.Execute("click BrateRelPage/addElementBtn");
            // Before any login the add button only shows the tip, within 3 seconds.
            Assert.True(session.WaitFor(() => Session.Screen().Contains("请先登陆"), 3));
            LogInFromTheRoom(session);

            string photo = Path.Combine(Path.GetTempPath(), "eh-account-photo.png");
            var picture = new Texture2D(64, 48);
            // Every pixel is the same red, so reading the first pixel back from the upload proves
            // the photo's data arrived.
            picture.SetPixels32(Enumerable.Repeat(new Color32(200, 30, 30, 255), 64 * 48).ToArray());
            File.WriteAllBytes(photo, picture.EncodeToPNG());
            NativeGallery.PickedImage = photo;
            session.Execute("click BrateRelPage/addElementBtn");
            // The row count is taken before the confirm so the later check can show that no
            // element was created without the photo.
            int owned = store.Rows("unitOwner").Count();
            // Holding the Store's monitor during both clicks makes any server code that locks the
            // same object, as ViewerPage does, wait until the block ends.
            lock (store) // the photo is still uploading: confirm waits for it, nothing is saved without it
            {
                session.Execute("click PickPhotoPageApp/pickImgBtn");
                session.Execute("click PickPhotoPageApp/confirmBtn");
            }
            session.Wait(2);
            // After the lock is released and two seconds pass, the unchanged row count and the
            // visible confirm button show that the first confirm saved nothing and left the form
            // open.
            Assert.Equal(owned, store.Rows("unitOwner").Count());
            Assert.True(Shown("PickPhotoPageApp/confirmBtn"), Session.Screen());
            session.Execute("type PickPhotoPageApp/nameInput 我的茶壶");
            session.Execute("type PickPhotoPageApp/noteInput 紫砂茶壶");
            session.Execute("type PickPhotoPageApp/audioTextInput 这是一把紫砂茶壶");
            session.Execute("click PickPhotoPageApp/confirmBtn");
            Assert.True(session.WaitFor(() => Shown("MyElementInfoPageAPP") && TextOf("MyElementInfoPageAPP/codeText") == "我的茶壶", 10), Session.Screen());

            // Single both finds the new row and fails if the title was saved more than once.
            var mine = store.Rows("unitOwner").Single(r => (string)r["title"] == "我的茶壶");
            // userId 1 ties the element to the customer signed in by LogInFromTheRoom.
            Assert.Equal(1, (long)mine["userId"]);
            Assert.StartsWith("upload/braterel/", (string)mine["imageUrl"]);
            Assert.True(store.TryGetFile((string)mine["imageUrl"], out byte[] bytes));
            var uploaded = new Texture2D(2, 2);
            Assert.True(uploaded.LoadImage(bytes));
            Assert.Equal(new Color32(200, 30, 30, 255), uploaded.GetPixels32()[0]); // the photo's pixels, not a blank
            var showImg = Session.Find("MyElementInfoPageAPP/showImg").GetComponent<RawImage>();
            Assert.True(session.WaitFor(() => showImg.texture != null, 10));
            var shown = (Texture2D)showImg.texture;
            // The detail page must show the picture at the photo's own 64 by 48 size.
            Assert.Equal(new[] { 64, 48 }, new[] { shown.width, shown.height });

            session.Execute("click MyElementInfoPageAPP/goodTog");
            Assert.True(session.WaitFor(() => TextOf("MyElementInfoPageAPP/goodtetText") == "1", 10));
            // mine is the row held in the store itself, so after the like its praiseNum reads "1"
            // without a new lookup.
            Assert.Equal("1", (string)mine["praiseNum"]);
            // The voice button must start sound playback, and the share and comment buttons must
            // each react within their waits.
            session.Execute("click BottomInfoPageAPP/voiceBtn");
            Assert.True(session.WaitFor(() => MonoSingleton<AudioManager>.Instance.SoundIsPlaying(), 10), Session.Screen());
            session.Execute("click MyElementInfoPageAPP/shareBtn");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("分享连接已经打开"), 3)); // ShareSDKPage's tip once shared
            session.Execute("click MyElementInfoPageAPP/commentBtn");
            Assert.True(session.WaitFor(() => Shown("CommentPageAPP/commentCountText"), 10), Session.Screen());
        }
    }
}
