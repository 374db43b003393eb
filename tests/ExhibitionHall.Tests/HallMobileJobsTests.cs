/*
 * Starts the program through Hall.Open, or through a Session on its own data folder when the hall
 * file must be changed before launch, then drives it with session.Execute commands and UserInput
 * calls. Each test checks the results on the camera rig, the manager singletons and
 * Session.Screen(). The managers are read only after the start has finished, since they belong to
 * the running session. Log listeners added to Application.logMessageReceived are always removed in
 * a finally, so a later test never gets an earlier test's messages.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using _Test.SyraTro;
using ExhibitionHall.Player;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using Xunit;
using static ExhibitionHall.Tests.Hall;

namespace ExhibitionHall.Tests
{
    /// <summary>The hall's mobile jobs through the Player's start: moving, rooms, viewpoints, tours, video screens, language and currency.</summary>
    [Collection("engine")]
    public class HallMobileJobsTests
    {
        /// <summary>
        /// Read through GameManager.Instance on each use, so it always gives the rig of the session
        /// that is open now.
        /// </summary>
        static Transform Rig => GameManager.Instance.cameraRig.transform;

        /// <summary>
        /// The pad hides by being scaled to zero, not by being deactivated, so the tests compare
        /// this scale with Vector3.zero.
        /// </summary>
        static Vector3 DpadScale => Session.Find("CameraControlDpadView").transform.localScale;

        [Fact]
        public void EveryPageAndPooledItemWakesWithoutAnException()
        {
            // Opened first so that Canvas_Mobile exists to parent the pages under, and so the
            // managers that item prefabs use are running.
            using var session = Open();
            // Each class's page or item, by the name the mobile program loads it under, loaded as PageManager and
            // PoolManager do; left out are those only the Windows editor opens.
            var editorOnly = new System.Collections.Generic.HashSet<string>(("EditImgPage EditTextCommodityPage EditTextPage ElementDetailImg ElementSaleImg " +
                "ElementSaleImgItem GoodsModelPageItem ImgBackItem ImgBackPage MyCollectPage PanoramaLinkListItem PanoramaLinkSettingPage PanoramaSettingPage " +
                "PanoramSettingPageImageListItem RecordVideoPage SceneImgBackItem SceneImgBackPage SetSortPageItem StartPage ViewImg ViewImgBackItem " +
                "ViewImgBackPage VR360ImageItem YFileBackItem YFileListPage").Split(' '));
            // Only messages of type Exception are kept; errors and warnings logged while the items
            // wake do not fail the test.
            var thrown = new System.Collections.Generic.List<string>();
            Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) thrown.Add(message); };
            Application.logMessageReceived += log;
            try
            {
                // Every type in the assembly that holds BasePage is tried with all four member
                // names, so a type that has more than one such member is loaded once for each of
                // them.
                foreach (var type in typeof(BasePage).Assembly.GetTypes())
                foreach (string member in new[] { "PageName", "PrefabName", "ItemName", "Name" })
                {
                    var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public;
                    // A public static field is tried first, and a property only when there is no
                    // field or the field holds null.
                    object name = type.GetField(member, flags)?.GetValue(null) ?? type.GetProperty(member, flags)?.GetValue(null);
                    // Editor-only names are matched on the last part of the path, so a path ending
                    // in "/StartPage" is skipped just as a bare "StartPage" would be.
                    if (!typeof(MonoBehaviour).IsAssignableFrom(type) || !(name is string path) || path == "" || editorOnly.Contains(System.IO.Path.GetFileName(path))) continue;
                    // Pages are cloned from Resources under the canvas, while items go through the
                    // pool, as the program itself loads them.
                    if (typeof(BasePage).IsAssignableFrom(type)) UnityEngine.Object.Instantiate(Resources.Load<BasePage>(path), GameObject.Find("Canvas_Mobile").transform);
                    else PoolManager.Instance.LoadItem<Transform>(path);
                }
            }
            finally { Application.logMessageReceived -= log; }
            // Every exception message is joined into the failure text, so one run reports them
            // all.
            Assert.True(thrown.Count == 0, string.Join("\n", thrown));
        }

        [Fact]
        public void TheDpadDragPinchAndDoubleTapMoveTheCamera()
        {
            using var session = Open();
            session.Execute("click MainPage_Mobile/returnPhaseBtn"); // the hall's own tour waits at its first point: stop it
            session.Wait(1);
            Assert.False(PathManager.Instance.isPlaying);

            session.Execute("tap FL_01 2");
            // Three seconds gives the glide to the tapped floor point time to end before the
            // position is read.
            session.Wait(3);
            Assert.InRange(Rig.position.z, -0.5f, 0.5f); // glided to the floor point under the screen centre's bottom, same height
            Assert.Equal(1.6f, Rig.position.y, 2);

            // The hold lasts one second and must carry the rig more than one unit forward from
            // this z.
            float z = Rig.position.z;
            session.Execute("hold CameraControlDpadView/btnMoveForward 1");
            Assert.True(Rig.position.z > z + 1, Session.Screen());

            session.Execute("drag 200 0");
            // A 200-pixel drag to the right must turn the yaw to somewhere between 10 and 90
            // degrees.
            Assert.InRange(Rig.eulerAngles.y, 10, 90);

            session.Execute("pinch 150");
            Assert.InRange(Camera.main.fieldOfView, 30, 50);
            // The large pinch runs into the lower limit, so the field of view must be exactly 30
            // and not lower.
            session.Execute("pinch 1000");
            Assert.Equal(30, Camera.main.fieldOfView, 2);
        }

        [Fact]
        public void TheRoomButtonsSwitchRoomsBehindTheMask()
        {
            using var session = Open();
            session.Execute("click MainPage_Mobile/toDefaultSearchSpaceBtn");
            // Checked at once, without waiting, because the mask is up only while the room loads.
            Assert.True(Shown("UIMaskPage"), Session.Screen()); // the mask while the room loads
            Assert.True(session.WaitFor(() => Shown("SearchPage") && !Shown("UIMaskPage"), 20), Session.Screen());

            Assert.Equal(12, GameManager.Instance.currentSpaceId); // the default "搜索" room
            Assert.True(Shown("CommodityBtnShowPage"));
            Assert.False(Shown("MainPage_Mobile"));
            session.Wait(1); // the glide there
            Assert.Equal(20f, Rig.position.x, 1); // its centre, at the owner's camera-node height
            Assert.Equal(1.6f, Rig.position.y, 2);
            // Each marker is an XWPointView, so two views means the room has two viewpoints other
            // than the zero one.
            Assert.Equal(2, Object.FindObjectsOfType<XWPointView>().Length); // one marker per viewpoint but the zero one, after the room's sync
        }

        [Fact]
        public void TappingAViewpointMovesThereShowsItsTipAndPlaysItsAudio()
        {
            using var session = Open();
            session.Execute("click MainPage_Mobile/returnPhaseBtn");
            var point = PointManager.Instance.GetPointController<XWPointController>(702);
            var marker = point.GetView<XWPointView>().xwPointPartical.gameObject; // put in the hall by the launch's sync
            Assert.True(marker.activeInHierarchy);

            UserInput.Click(marker);
            Assert.True(session.WaitFor(() => AudioManager.Instance.SoundIsPlaying(), 10));
            // The 0.01 margin expects the rig to end exactly on the point's camera position, not
            // merely close to it.
            Assert.True(Vector3.Distance(Rig.position, point.GetModel<XWPointModel>().GetCameraPosition()) < 0.01f);
            // The rig stands in the point's trigger volume: its tip shows and the pad hides.
            Assert.True(Shown("TopUITipPage"));
            Assert.Contains("相位点备注2", Session.Screen());
            Assert.Equal(Vector3.zero, DpadScale);
        }

        [Fact]
        public void TheHallsTourWaitsAtItsFirstPointThenPlaysPausesAndSwitchesRooms()
        {
            using var session = Open();
            // Read straight after the start, while the tour the start began is still paused at its
            // first point.
            var tour = PathManager.Instance.currentCtrl; // the hall's routeId tour, started by the list
            Assert.Equal(GameManager.Instance.currentExhibitionHall.routeId, tour.model.netId);
            Assert.Equal(PathStatus.Pause, tour.pathStatus);
            Assert.Contains("全馆导览", Session.Screen());
            Assert.True(Shown("MainPage_Mobile/CameraRoamingUI/playOrPauseBtn"), Session.Screen());

            session.Execute("click MainPage_Mobile/CameraRoamingUI/playOrPauseBtn");
            Assert.Equal(PathStatus.Play, tour.pathStatus);
            Assert.Equal(Vector3.zero, DpadScale);
            // Execute returns a message, and the "nothing took it" prefix shows the hold found no
            // control to receive it.
            Assert.StartsWith("nothing took it", session.Execute("hold CameraControlDpadView/btnMoveForward 1")); // the hidden pad
            session.Execute("drag 200 0"); // the turn is frozen while the tour plays
            // The turn is checked against 0 degrees because the drag must leave the tour's
            // starting yaw unchanged.
            Assert.Equal(0f, Rig.eulerAngles.y, 1);
            session.Execute("click MainPage_Mobile/CameraRoamingUI/playOrPauseBtn");
            Assert.Equal(PathStatus.Pause, tour.pathStatus);
            // Although the wait is longer than the stop, the tour is paused, so the room must
            // still be 11.
            session.Wait(3); // longer than the first point's 2 s stop
            Assert.Equal(11, GameManager.Instance.currentSpaceId);

            // Playing again lets the tour carry on to its second point, 702, which lies in room 12
            // with its search page.
            session.Execute("click MainPage_Mobile/CameraRoamingUI/playOrPauseBtn");
            var second = PointManager.Instance.GetPointModel<XWPointModel>(702);
            Assert.True(session.WaitFor(() => GameManager.Instance.currentSpaceId == 12 && Shown("SearchPage"), 20), Session.Screen());
            Assert.True(Vector3.Distance(Rig.position, second.GetCameraPosition()) < 0.01f);
        }

        [Fact]
        public void TappingVideoScreensPlaysPausesAndSwitchesThem()
        {
            using var session = Open();
            session.Execute("click MainPage_Mobile/returnPhaseBtn");
            var first = Session.Find("VideoSlot#1").GetComponentInChildren<VideoPlayer>();
            var second = Session.Find("VideoSlot#2").GetComponentInChildren<VideoPlayer>();
            // Prepared but not playing means both screens show their poster frames and neither has
            // started.
            Assert.True(session.WaitFor(() => first.isPrepared && second.isPrepared && !first.isPlaying, 10)); // poster frames

            session.Execute("tap VideoSlot#1");
            session.Wait(0.5f);
            Assert.True(first.isPlaying);
            session.Execute("tap VideoSlot#1");
            session.Wait(0.5f);
            Assert.False(first.isPlaying);
            // The first screen is started again and then the second is tapped: starting one screen
            // must stop the other.
            session.Execute("tap VideoSlot#1");
            session.Execute("tap VideoSlot#2");
            session.Wait(0.5f);
            Assert.True(second.isPlaying);
            Assert.False(first.isPlaying);
        }

        [Fact]
        public void ALanguagePickResyncsTheHallAndACurrencyPickGoesIntoPriceRequests()
        {
            using var session = Open();
            // Label of text slot 151, held across the language change so its text can be watched
            // as the hall resyncs.
            var label = SlotManager.Instance.GetSlotController<TextSlotController>(151).GetView<TextSlotView>().GetComponentInChildren<TMP_Text>();
            Assert.Equal("春山图 · 绢本设色", label.text); // the hall's "zh" row, not the "en" one
            session.Execute("click MainPage_Mobile/showMyInfo");
            session.Execute("set MainPage_Mobile/myInfoMenuUI/languageTog true");
            Assert.True(session.WaitFor(() => Session.Screen().Contains("English"), 10), Session.Screen());
            session.Execute("click LanguageAPPItem#2");
            Assert.True(session.WaitFor(() => label.text == "Spring Mountains · ink and colour on silk", 10), label.text);
            Assert.Equal("en", GameManager.Instance.lan);

            var sent = new List<string>();
            // Every message is kept, whatever its type, because the price request's URL is found
            // among the program's log lines.
            Application.LogCallback log = (message, stack, type) => sent.Add(message);
            Application.logMessageReceived += log;
            try
            {
                session.Execute("set MainPage_Mobile/myInfoMenuUI/moneyTog true");
                Assert.True(session.WaitFor(() => Session.Screen().Contains("美元"), 10), Session.Screen());
                session.Execute("click CurrencyItem#2");
                Assert.Equal("USD", GameManager.Instance.currency.code);
                // The first icon whose exhibit id is not zero, so that entering it makes a price
                // request.
                var icon = Object.FindObjectsOfType<CommodityHudItem>().First(i => i.comModel != null && i.comModel.elementId != 0);
                UserInput.Enter(icon.gameObject); // an exhibit's hotspot icon: its price read aloud
                Assert.True(session.WaitFor(() => sent.Any(m => m.Contains("element/price/audio/url") && m.Contains("currencyCode=USD")), 10));
            }
            finally { Application.logMessageReceived -= log; }
        }

        [Fact]
        public void AHallWhoseZeroViewpointIsInA360RoomOpensAtThatRoomsWaypoint()
        {
            // A Session on its own folder, and not Open, because Open waits for the main page,
            // which this hall does not reach the same way.
            string dir = Path.Combine(Path.GetTempPath(), "eh-hall-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            using var session = new Session(dataDir: dir);
            const string url = "site/1/hall.json"; // the seeded hall's b-file, served to the launch that follows
            Assert.True(session.Server.Store.TryGetFile(url, out byte[] bytes));
            var hall = JObject.Parse(System.Text.Encoding.UTF8.GetString(bytes));
            hall["pathData"]["zeroXWPointNetId"] = 703; // the viewpoint in the "360" room 全景厅
            // Only space 13 is left marked as the zero space; every other Space row is set to
            // false, so no hall has two zero spaces.
            foreach (var space in hall["slotData"]["slotList"].Where(s => (string)s["SlotType"] == "Space"))
                space["isZeroSpace"] = (long)space["id"] == 13;
            session.Server.Store.PutFile(url, System.Text.Encoding.UTF8.GetBytes(hall.ToString()));

            // Waits for room 13, with the start background and the mask both gone, as the sign
            // that the edited hall has opened.
            Assert.True(session.WaitFor(() => GameManager.Instance != null && GameManager.Instance.currentSpaceId == 13 && !Shown("Canvas_Mobile/bg") && !Shown("UIMaskPage"), 60), Session.Screen());
            // The waypoint is taken from the room's own space360WaypointId, so the check also
            // shows that the room names 703.
            var waypoint = PointManager.Instance.GetPointModel<XWPointModel>(SlotManager.Instance.GetSlotController<SpaceSlotController>(13).GetModel<SpaceSlotModel>().space360WaypointId);
            Assert.Equal(703, waypoint.netId);
            session.Wait(1);
            Assert.True(Vector3.Distance(Rig.position, waypoint.position) < 0.01f, Rig.position.ToString()); // the waypoint itself, not the zero viewpoint's camera height
            // The rig must also face 90 degrees of yaw once it stands at the waypoint.
            Assert.Equal(90f, Rig.eulerAngles.y, 1);
        }
    }
}
