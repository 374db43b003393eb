/*
 * Drives pages and list items the way a user does, with UserInput sending clicks, typing and
 * pointer enter/exit through the EventSystem. There is no constructor or Dispose here, so each
 * test calls Scene first to build a canvas with a GraphicRaycaster, an EventSystem and an empty
 * page registry. The test that starts a server, and the one that registers notification listeners,
 * undo that in their own finally blocks. Many checks use UserInput's return value, which is false
 * when the click could not act, for example on a hidden button.
 */
using System.Collections.Generic;
using _Test.SyraTro;
using ExhibitionHall.Server;
using FENVALIX.ExhibitionHall;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>The first commit's pages and items driven as the user drives them: clicks and typing through the EventSystem.</summary>
    [Collection("engine")]
    public class UiTests
    {
        /// <summary>
        /// Each test builds its own scene. The GraphicRaycaster lets pointer events reach UI
        /// elements, and the EventSystem becomes EventSystem.current, which the login test reads.
        /// </summary>
        static void Scene()
        {
            EngineLoop.Reset();
            var canvas = new GameObject("Canvas_Mobile");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<GraphicRaycaster>();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            PageManager.Instance.PageDic.Clear();
        }

        [Fact]
        public void PopWinAnswersWithTheButtonClickedAndHides()
        {
            Scene();
            var answers = new List<object>();
            // The page is given a message and a callback that records each answer.
            var page = PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, "确定删除?", answers.Add);
            EngineLoop.Step();
            Assert.Equal("确定删除?", page.msgText.text);

            // Cancel answers false to the callback and hides the page.
            Assert.True(UserInput.Click(page.cancelBtn.gameObject));
            Assert.Equal(new object[] { false }, answers);
            Assert.False(page.gameObject.activeSelf);

            // The reload passes a null message and switches to the confirm style. The next line
            // expects the earlier text to remain on the same page instance.
            PageManager.Instance.LoadPage<PopWinPage>(PopWinPage.PageName, null, answers.Add).SetStyle(PopWinPage.PopWinStyle.POPWIN_STYLE_CONFIRM);
            Assert.Equal("确定删除?", page.msgText.text);
            // In confirm style the cancel button can't be clicked, so only confirm answers, adding
            // true.
            Assert.False(UserInput.Click(page.cancelBtn.gameObject));
            Assert.True(UserInput.Click(page.confirmBtn.gameObject));
            Assert.Equal(new object[] { false, true }, answers);
            Assert.False(page.gameObject.activeSelf);
        }

        [Fact]
        public void LoginChecksTheAgreementThenTheTypedNameAndShowPasswordSwitchesTheField()
        {
            Scene();
            var login = PageManager.Instance.LoadPage<LoginPageAPP>(LoginPageAPP.PageName);
            // SetIsOnWithoutNotify switches the tab without firing its change handler.
            login.loginTol.SetIsOnWithoutNotify(true); // the page opens on the login tab
            EngineLoop.Step();

            // Entering before accepting the agreement puts a SystemTipItem under the tip page. The
            // item can appear a few frames later, hence the wait.
            UserInput.Click(login.enterBtn.gameObject);
            var tip = PageManager.Instance.GetPage<TipPage>(TipPage.PageName);
            Assert.True(EngineLoop.RunUntil(() => tip.GetComponentInChildren<SystemTipItem>() != null, 5));
            Assert.Equal("请阅读隐私条款和遐念协议", tip.GetComponentInChildren<SystemTipItem>().msgText.text);

            UserInput.Click(login.agreeMentToggle.gameObject);
            // "abc" is neither a phone number nor an email, so entering shows the input error
            // instead of sending a login.
            Assert.True(UserInput.Type(login.userNameInput.gameObject, "abc"));
            UserInput.Click(login.enterBtn.gameObject);
            Assert.Equal("手机号码或邮箱输入有误", login.errorText.text);

            // Each click flips the password field between Standard and Password. The field also
            // stays selected after the switch.
            UserInput.Click(login.showPwdType.gameObject);
            Assert.Equal(InputField.ContentType.Standard, login.psdTypeInput.contentType);
            Assert.Same(login.psdTypeInput.gameObject, EventSystem.current.currentSelectedGameObject);
            UserInput.Click(login.showPwdType.gameObject);
            Assert.Equal(InputField.ContentType.Password, login.psdTypeInput.contentType);
        }

        [Fact]
        public void AudioListKeepsOneRowSelected()
        {
            Scene();
            // The page and its rows are created straight from prefabs under the canvas. Each row
            // is initialised with ids 1 to 3 and given the page.
            var page = Object.Instantiate(Resources.Load<AudioBackPage>(AudioBackPage.PageName), GameObject.Find("Canvas_Mobile").transform);
            var rows = new List<UIAudioItem>();
            for (int i = 0; i < 3; i++)
            {
                var row = Object.Instantiate(Resources.Load<UIAudioItem>(UIAudioItem.PrefabName), page.parent);
                row.Init(new AudioBackVO { id = i + 1, name = "clip" + i }, page);
                rows.Add(row);
            }
            EngineLoop.Step();

            // Each click on a row's toggle makes that row the page's currentSelect and turns the
            // other toggles off.
            UserInput.Click(rows[0].toggle.gameObject);
            Assert.Same(rows[0], page.currentSelect);
            UserInput.Click(rows[2].toggle.gameObject);
            Assert.Same(rows[2], page.currentSelect);
            Assert.Equal(new[] { false, false, true }, rows.ConvertAll(r => r.toggle.isOn));
            // Selecting a row sets its audio entry's audioType to "user".
            Assert.Equal("user", rows[2].audioBackVO.audioType);

            // The group does not let the last row switch off.
            UserInput.Click(rows[2].toggle.gameObject);
            Assert.True(rows[2].toggle.isOn);
            Assert.Same(rows[2], page.currentSelect);
        }

        [Fact]
        public void CollectTabsLightTheLabelOfTheToggleThePressSelected()
        {
            Scene();
            // The network manager is disposed before the server starts and again in finally, so no
            // request from this test outlives it.
            QCNetManager.instance.Dispose();
            var server = StandInServer.Start();
            NetworkSetting.ServerAddress = server.Address;
            QCServerManager.AddServer(QCConfig.currentEnvironment, QCDefaults.DEFAULT,
                new QCServer(ExhibitionHallConst.APP_SERVER_NAME, 0, QCDefaults.PLATFORM_TYPE.NULL, "", "", true));
            try
            {
                var page = Object.Instantiate(Resources.Load<CollectPageAPP>(CollectPageAPP.PageName), GameObject.Find("Canvas_Mobile").transform);
                // The page's toggles are replaced with three built ones. Each has a Label Text
                // child, because the test checks the label colours.
                page.toggles = System.Array.ConvertAll(new[] { "myElementToggle", "siteToggle", "elementToggle" }, name =>
                {
                    var toggle = new GameObject(name).AddComponent<Toggle>();
                    toggle.transform.SetParent(page.transform);
                    new GameObject("Label").AddComponent<Text>().transform.SetParent(toggle.transform);
                    return toggle;
                });
                EngineLoop.Step();

                bool answered = false;
                // Any refused answer counts as the end of the request.
                QCNetManager.instance.ResponseCodeError += (req, res, json) => answered = true;
                UserInput.Click(page.toggles[1].gameObject);
                // The pressed toggle's label turns white and the other two labels turn black.
                Assert.Equal(new[] { Color.black, Color.white, Color.black },
                    System.Array.ConvertAll(page.toggles, t => t.GetComponentInChildren<Text>().color));
                // The tab asks for its list behind the mask; the list itself is the collect page's job.
                var mask = PageManager.Instance.GetPage<UIMaskPage>(UIMaskPage.PageName);
                // The wait ends when the request is refused or when the mask hides again.
                Assert.True(EngineLoop.RunUntil(() => answered || !mask.gameObject.activeSelf, 5));
            }
            finally
            {
                QCNetManager.instance.Dispose();
                NetworkSetting.ServerAddress = null;
                server.Stop();
            }
        }

        [Fact]
        public void SlotsBroadcastClicksAndOnlyLongHovers()
        {
            Scene();
            // The camera sits 10 units in front of the origin. A default BoxCollider is a unit
            // cube at the origin, so a ray to its centre hits the front face at z = -0.5, the
            // point checked below.
            var cam = new GameObject("Main Camera") { tag = "MainCamera" };
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            var slot = new GameObject("slot");
            slot.AddComponent<BoxCollider>();
            slot.AddComponent<SelectAbility>();

            var sent = new List<(string name, PointerEvent e)>();
            // Listeners on the shared NotificationCenter record each broadcast's name and
            // PointerEvent payload.
            foreach (var name in new[] { SelectAbility.POINTER_CLICK_EVENT, SelectAbility.POINTER_ENTER_EVENT, SelectAbility.POINTER_EXIT_EVENT })
                NotificationCenter.Instance.AddListener(name, o => sent.Add((name, (PointerEvent)o)));
            try
            {
                // A click broadcasts exactly one click event, and its press raycast must lie on
                // the front face.
                Assert.True(UserInput.Click(slot));
                var click = Assert.Single(sent);
                Assert.Equal(SelectAbility.POINTER_CLICK_EVENT, click.name);
                Assert.True(Vector3.Distance(new Vector3(0, 0, -0.5f), click.e.data.pointerPressRaycast.worldPosition) < 0.001f);

                sent.Clear();
                // Leaving after one frame broadcasts only the exit. The 30 extra frames give a
                // delayed enter time to appear, and none must.
                UserInput.Enter(slot);
                EngineLoop.Step();
                UserInput.Exit(slot);
                for (int i = 0; i < 30; i++) EngineLoop.Step();
                Assert.Equal(new[] { SelectAbility.POINTER_EXIT_EVENT }, sent.ConvertAll(s => s.name));

                sent.Clear();
                UserInput.Enter(slot);
                // Staying 30 frames broadcasts the enter once, with no exit.
                for (int i = 0; i < 30; i++) EngineLoop.Step();
                Assert.Equal(new[] { SelectAbility.POINTER_ENTER_EVENT }, sent.ConvertAll(s => s.name));
            }
            finally
            {
                // NotificationCenter is a shared instance, so the listeners are removed to keep
                // them from recording events in later tests.
                NotificationCenter.Instance.RemoveAllListener(SelectAbility.POINTER_CLICK_EVENT);
                NotificationCenter.Instance.RemoveAllListener(SelectAbility.POINTER_ENTER_EVENT);
                NotificationCenter.Instance.RemoveAllListener(SelectAbility.POINTER_EXIT_EVENT);
            }
        }
    }
}
