/*
 * Tests two mobile page behaviours by loading pages through PageManager and stepping the engine
 * with EngineLoop. The constructor resets the loop, empties the page registry and creates the
 * "Canvas_Mobile" object before each test. Dispose disposes QCNetManager, clears the server
 * address and resets the loop, so tests in the "engine" collection start from the same static
 * state. The top-tip test only touches page objects. The favourites test starts a StandInServer,
 * signs in through SignIn and reads the favourites lists through Favourites. Each network step
 * waits through EngineLoop.RunUntil with a limit of 10 and fails the test if it returns false.
 */
using System;
using _Test.SyraTro;
using ExhibitionHall.Server;
using FENVALIX.ExhibitionHall;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Net;
using RALNOZA.Manager.Server;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>Rules of the mobile pages (src/_Test/SyraTro), through the pages themselves.</summary>
    [Collection("engine")]
    public class PagesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test in the
        /// class.
        /// </summary>
        public PagesTests()
        {
            EngineLoop.Reset();
            // Emptying PageDic keeps pages registered by an earlier test from being handed back to
            // this one.
            PageManager.Instance.PageDic.Clear();
            new GameObject("Canvas_Mobile");
        }

        public void Dispose()
        {
            // Dispose runs after each test, even a failed one, and undoes the network and loop
            // state that the favourites test sets up.
            QCNetManager.instance.Dispose();
            NetworkSetting.ServerAddress = null;
            EngineLoop.Reset();
        }

        [Fact]
        public void TopTipShowsOnePanelAndKeepsAViewpointNoteInFront()
        {
            var pages = PageManager.Instance;
            // Loading the tip page with an XWPointModel shows the viewpoint panel and puts the
            // model's note into its text.
            var tip = pages.LoadPage<TopUITipPage>(TopUITipPage.PageName, new XWPointModel { note = "展厅入口" });
            Assert.True(tip.xwPointWinApp.gameObject.activeSelf);
            Assert.Equal("展厅入口", tip.xwPointWinApp.infoText.text);

            // A picture tapped while the viewpoint note is up does not replace it.
            pages.LoadPage(TopUITipPage.PageName, new QJImageModel { imgName = "秋水图" });
            // The second LoadPage passes a QJImageModel to the same page, but the viewpoint panel
            // stays up and the image panel stays hidden.
            Assert.True(tip.xwPointWinApp.gameObject.activeSelf);
            Assert.False(tip.qJImageWinApp.gameObject.activeSelf);

            // Once it is closed, the picture's name shows, alone.
            pages.UnLoadPage(TopUITipPage.PageName);
            Assert.False(tip.xwPointWinApp.gameObject.activeSelf);
            // This is the same call that was ignored above. With the viewpoint panel closed by
            // UnLoadPage, it now shows the image panel.
            pages.LoadPage(TopUITipPage.PageName, new QJImageModel { imgName = "秋水图" });
            Assert.True(tip.qJImageWinApp.gameObject.activeSelf);
            Assert.Equal("秋水图", tip.qJImageWinApp.infoText.text);
            Assert.False(tip.xwPointWinApp.gameObject.activeSelf);
        }

        [Fact]
        public void AnOwnElementIsKeptAmongTheOwnElementFavourites()
        {
            // The finally block stops the server and clears the static sign-in state even when an
            // assertion fails part-way.
            var server = StandInServer.Start();
            try
            {
                // The address is set before SignIn because all of SignIn's requests go to the
                // server entry it registers.
                NetworkSetting.ServerAddress = server.Address;
                SignIn(server.Store.Phone, server.Store.Password);

                // 1202 is another user's own element ("老照片", kept by nobody yet).
                var page = PageManager.Instance.LoadPage<MyElementInfoPageAPP>(MyElementInfoPageAPP.PageName, 1202L);
                // The page fills its fields from a request, so frames are stepped until the name
                // text arrives.
                Assert.True(EngineLoop.RunUntil(() => page.codeText.text == "老照片", 10));
                // No one keeps this element yet, so the toggle starts off.
                Assert.False(page.collectToggle.isOn);

                // Setting isOn fires the toggle's change event just as a tap would. The count text
                // is expected to go from 0 to 1.
                page.collectToggle.isOn = true;
                Assert.True(EngineLoop.RunUntil(() => page.collectText.text == "1", 10));
                // The kept element shows up in the list fetched with type 3 and not in the one
                // fetched with type 2.
                Assert.Contains(Favourites(3), f => f.collectId == 1202);
                Assert.DoesNotContain(Favourites(2), f => f.collectId == 1202);

                // Opened again, the page knows it is kept; unticked, it leaves the list.
                page.Hide();
                // The test keeps using the same page variable after this reload, so it expects
                // LoadPage to reuse the instance it hid.
                PageManager.Instance.LoadPage(MyElementInfoPageAPP.PageName, 1202L);
                // After the reload the toggle must come back on, because the server now reports
                // the element as kept.
                Assert.True(EngineLoop.RunUntil(() => page.collectToggle.isOn, 10));
                page.collectToggle.isOn = false;
                // Unticking sends the removal, and the count text drops back from 1 to 0.
                Assert.True(EngineLoop.RunUntil(() => page.collectText.text == "0", 10));
                Assert.DoesNotContain(Favourites(3), f => f.collectId == 1202);
            }
            finally
            {
                server.Stop();
                // The authorization token and GameManager.Instance are statics, so they are
                // cleared here to keep them out of later tests.
                ExhibitionHallNetHelper.authorization = null;
                GameManager.Instance = null;
            }
        }

        /// <summary>Signs in as GameManager does on mobile (token, then phone login and the profile).</summary>
        static void SignIn(string phone, string password)
        {
            // This registers the app server under the default name in the current environment,
            // with port 0, the NULL platform, two empty strings and https on.
            QCServerManager.AddServer(QCConfig.currentEnvironment, QCDefaults.DEFAULT, new QCServer(
                ExhibitionHallConst.APP_SERVER_NAME, 0, QCDefaults.PLATFORM_TYPE.NULL, "", "", true));
            _Test.SyraTro.NetManager.Instance.Init();
            // The holder is deactivated before AddComponent. Unity does not call Awake on a
            // component added to an inactive GameObject, so the GameManager exists without running
            // its own startup.
            var holder = new GameObject("GameManager");
            holder.SetActive(false);
            GameManager.Instance = holder.AddComponent<GameManager>();
            bool done = false;
            // The token request comes first. Its authCode goes into the static authorization, and
            // the login is only sent after done turns true.
            NetApiFactory.GetFactor<LoginNetApi>().GetAuthorizations(r => { ExhibitionHallNetHelper.authorization = r.authCode; done = true; });
            Assert.True(EngineLoop.RunUntil(() => done, 10));
            done = false;
            // done only turns true for code 0, so a refused login makes RunUntil return false and
            // the assertion fail.
            NetApiFactory.GetFactor<LoginNetApi>().Login(phone, password, r => done = r.code == 0);
            Assert.True(EngineLoop.RunUntil(() => done, 10));
            // The signed-in profile is stored on GameManager.Instance, and the wait ends once it
            // is set.
            NetApiFactory.GetFactor<CUserNetApi>().GetUserInfo(u => GameManager.Instance.cUserBackVO = u);
            Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.cUserBackVO != null, 10));
        }

        /// <summary>
        /// Fetches the favourites of the given type, passing 1 as the second argument. It waits for
        /// the answer and turns null records into an empty array, so Contains and DoesNotContain
        /// still work on an empty list.
        /// </summary>
        static CollectBackVO[] Favourites(int type)
        {
            CollectListBackVO list = null;
            NetApiFactory.GetFactor<CollectSiteElementNetApi>().GetCollectList(type, 1, r => list = r);
            Assert.True(EngineLoop.RunUntil(() => list != null, 10));
            return list.records ?? new CollectBackVO[0];
        }
    }
}
