/*
 * Drives the running Player through the mobile room and media jobs: the search room's condition
 * hotspots, its result list, record details and the choice sent to the server; the sort room's
 * height slider; the 360 picture sphere; the video controls; the PDF viewer; and the outside-link
 * browser. Each test opens its own session with Open, acts through screen paths with Execute or by
 * tapping hotspot icons, and then waits on visible state, camera position or log lines. TapHotspot
 * and OpenElementBar give every test the same way into a hotspot or the element's bottom bar. The
 * "engine" collection keeps these tests from running alongside other tests in that collection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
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
    /// <summary>The mobile room and media jobs through the Player's start: search room, sort room, 360 picture, video, PDF and web pages.</summary>
    [Collection("engine")]
    public class RoomAndMediaJobsTests
    {
        /// <summary>Taps the HUD icon of a hotspot, as the user does.</summary>
        static void TapHotspot(Session session, long triggerId)
        {
            // First throws when no HUD item is bound to the trigger id, so a missing hotspot fails
            // here rather than later; items whose comModel is still null are skipped.
            var icon = Object.FindObjectsOfType<CommodityHudItem>().First(h => h.comModel != null && h.comModel.id == triggerId);
            Assert.True(UserInput.Click(icon.gameObject));
            // The short wait lets the click's handlers run before the caller checks the result.
            session.Wait(0.1f);
        }

        /// <summary>
        /// Read afresh on every use, so each comparison sees where the camera rig stands at that
        /// moment.
        /// </summary>
        static Vector3 Rig => GameManager.Instance.cameraRig.position;

        static Vector3 ZeroViewpoint()
        {
            // The zero viewpoint is looked up by the net id stored in the hall's path data, and
            // its camera position is where leaving the sort room brings the rig back to.
            long id = ExhibitionHallFileManager.Instance.exhibitionHallData.pathData.zeroXWPointNetId;
            return PointManager.Instance.GetPointModel<XWPointModel>(id).GetCameraPosition();
        }

        /// <summary>Opens element 501 from its hotspot: its page and the bottom bar with the outside link, PDF, video and 360 buttons.</summary>
        static void OpenElementBar(Session session)
        {
            TapHotspot(session, 161);
            // The video button being shown is the sign that the bottom bar is up; Session.Screen()
            // goes into the failure message.
            Assert.True(session.WaitFor(() => Shown("BottomInfoPageAPP/videoBtn"), 10), Session.Screen());
        }

        [Fact]
        public void TheSearchRoomTogglesConditionsSearchesShowsAndChoosesARecord()
        {
            using var session = Open();
            // Record 5003 is added under the store's lock before the room is entered, so the later
            // search can return it.
            lock (session.Server.Store)
                session.Server.Store.Table("vfileData").Add(JObject.Parse("{'dataId':'5003','url':'img/p2.png','vfileCategoryCode':'SF','attrs':{'cz':'纸&绢','名称':'合璧图'}}"));
            TapHotspot(session, 162); // 前往检索厅
            // Both conditions must hold together: the room's page is shown and the rig sits within
            // 1 cm of the room's point (20, 1.6, -3).
            Assert.True(session.WaitFor(() => Shown("SearchPage/searchWin") && Vector3.Distance(Rig, new Vector3(20, 1.6f, -3)) < 0.01f, 10), Session.Screen());
            var page = Session.Find("SearchPage").GetComponent<SearchPage>();

            // The value is set on trigger 261's model before the tap, so the tap picks up this
            // text as its condition.
            var silk = SlotManager.Instance.GetSlotController<TriggerSlotController>(261).GetModel<TriggerModel>();
            silk.subValue2 = "纸&绢"; // a condition value with Chinese text and '&'
            TapHotspot(session, 261);
            TapHotspot(session, 262);
            TapHotspot(session, 262); // a second tap drops the condition again
            session.Wait(1);
            Assert.True(Shown("SearchPage/searchWin"), Session.Screen()); // the room's page stays, the camera too
            Assert.True(Vector3.Distance(Rig, new Vector3(20, 1.6f, -3)) < 0.01f);
            // After 262 was toggled on and then off again, only 261's value is left in the
            // argument list.
            Assert.Equal(new[] { "纸&绢" }, page.GetTriggerSearchArgList().Select(a => a.value));

            session.Execute("click SearchPage/searchWin/searchBtn");
            SearchVfileResultItem[] items = null;
            // The assignment inside the lambda keeps the last item array for the checks below; the
            // wait also covers the thumbnail sprite, which arrives after the item itself.
            Assert.True(session.WaitFor(() => (items = page.resultWin.itemParent.GetComponentsInChildren<SearchVfileResultItem>()).Length == 1
                && items[0].vfileImage.sprite != null, 10), Session.Screen());
            Assert.Equal(600, items[0].vfileImage.sprite.texture.width); // the record's thumbnail
            // Switching the result item's toggle on picks the record, which requests its details.
            session.Execute("set SearchPage/resultWin/itemParent/SearchVfileResultItem true");
            Assert.True(session.WaitFor(() => page.resultWin.detailText.text.Contains("材质 : 纸&绢"), 10), Session.Screen());
            Assert.Contains("名称 : 合璧图", page.resultWin.detailText.text);

            session.Execute("click SearchPage/resultWin/confirmBtn");
            Assert.True(session.WaitFor(() => Shown("SearchPage/searchWin"), 10), Session.Screen());
            using (var http = new HttpClient())
            {
                // The server is asked which record was chosen for the current search site id; the
                // confirm must have sent 5003.
                string chosen = http.GetStringAsync(session.Server.Address + "/api/open/space/v1/vfile/data/choose/data?code=" + GameManager.Instance.searchSiteId).Result;
                Assert.Equal(5003, (long)JObject.Parse(chosen)["data"]["data"]);
            }

            session.Execute("click SearchPage/searchWin/searchBtn");
            Assert.True(session.WaitFor(() => Shown("SearchPage/resultWin"), 10), Session.Screen());
            session.Execute("set SearchPage/resultWin/itemParent/SearchVfileResultItem true"); // picked, not confirmed
            session.Execute("click SearchPage/resultWin/returnBtn");
            // Return empties the condition list, so the next search starts with no conditions.
            Assert.Empty(page.GetTriggerSearchArgList());
            Assert.True(Shown("SearchPage/searchWin"));

            TapHotspot(session, 262); // 明代, which no record meets: nothing to choose from, nothing chosen
            session.Execute("click SearchPage/searchWin/searchBtn");
            Assert.True(session.WaitFor(() => Shown("SearchPage/resultWin") && page.resultWin.itemParent.GetComponentsInChildren<SearchVfileResultItem>().Length == 0, 10), Session.Screen());
            session.Execute("click SearchPage/resultWin/confirmBtn");
            // A confirm with nothing to pick from shows this message text on screen instead of
            // sending a choice.
            Assert.True(session.WaitFor(() => Session.Screen().Contains("未选择场景"), 5), Session.Screen());

            // Picks within one frame, before their details arrive: the last picked record's detail shows, and nothing throws.
            lock (session.Server.Store)
                session.Server.Store.Table("vfileData").Add(JObject.Parse("{'dataId':'5004','url':'img/p1.png','vfileCategoryCode':'SF','attrs':{'cz':'纸&绢','名称':'双璧图'}}"));
            // LogLines collects every log line from here on, for the exception check at the end.
            using var logs = new LogLines();
            // Each array is one round of picks made within one frame; the last entry decides which
            // record's detail must end up shown.
            foreach (int[] picks in new[] { new[] { 0, 1, 0 }, new[] { 1, 0, 1 } })
            {
                // Each round dismisses the pop-up and the result page, then searches again with
                // only 261's condition, which both records meet.
                session.Execute("click PopWinPage/confirmBtn");
                session.Execute("click SearchPage/resultWin/returnBtn");
                TapHotspot(session, 261);
                session.Execute("click SearchPage/searchWin/searchBtn");
                Assert.True(session.WaitFor(() => (items = page.resultWin.itemParent.GetComponentsInChildren<SearchVfileResultItem>()).Length == 2, 10), Session.Screen());
                if (picks[0] == 1) // the second record's detail is already at hand
                {
                    items[1].GetComponent<Toggle>().isOn = true;
                    Assert.True(session.WaitFor(() => page.resultWin.detailText.text.Contains("双璧图"), 10), Session.Screen());
                }
                // All three toggles are set without a wait in between, so their detail requests
                // overlap and the latest pick must win.
                foreach (int pick in picks) items[pick].GetComponent<Toggle>().isOn = true;
                session.Wait(2);
                // Worked example: for {1, 0, 1} the last pick is index 1, so the second record's
                // name is expected; for {0, 1, 0} it is the first record's.
                Assert.Contains(picks[2] == 0 ? "名称 : 合璧图" : "名称 : 双璧图", page.resultWin.detailText.text);
            }
            // Covers the whole test from the point where logs was created, including the
            // overlapping picks.
            Assert.DoesNotContain(logs, line => line.Contains("Exception"));
        }

        [Fact]
        public void TheSortRoomSliderMovesTheCameraWithinTheRoomHeight()
        {
            using var session = Open();
            session.Execute("click MainPage_Mobile/toDefaultSortSpaceBtn");
            Assert.True(session.WaitFor(() => Shown("SortPage"), 10), Session.Screen());
            var slider = Session.Find("SortPage/scrollbar").GetComponent<Slider>();
            // Worked numbers: 0.10 × 8 = 0.8 and 0.85 × 8 = 6.8.
            Assert.Equal(0.8f, slider.minValue, 3); // 10 % .. 85 % of the 8 m room
            Assert.Equal(6.8f, slider.maxValue, 3);
            // The rig starts at the top of the slider's range.
            Assert.Equal(6.8f, Rig.y, 3);

            // No wait follows: setting the slider moves the rig's height within the same call.
            session.Execute("set SortPage/scrollbar 2");
            Assert.Equal(2f, Rig.y, 3);
            session.Execute("set SortPage/scrollbar 5.5");
            Assert.Equal(5.5f, Rig.y, 3);

            session.Execute("click SortPage/returnBtn");
            // Returning puts the camera back on the zero viewpoint and brings the main page back.
            Assert.True(session.WaitFor(() => Shown("MainPage_Mobile") && Vector3.Distance(Rig, ZeroViewpoint()) < 0.01f, 10), Session.Screen());
            Assert.False(Shown("SortPage"));
        }

        [Fact]
        public void The360PictureGoesOntoTheSphereAndCloseRestoresTheCameraAndPage()
        {
            using var session = Open();
            OpenElementBar(session);
            // Kept so that closing can be checked against the position from before the picture
            // opened.
            Vector3 before = Rig;
            session.Execute("click BottomInfoPageAPP/fullViewBtn");
            var sphere = Session.Find("shareObj").GetComponent<MeshRenderer>();
            // The rig is moved to (1000, 1000, 1000), the same point the sphere is placed at, so
            // the picture is seen from inside the sphere.
            Assert.True(session.WaitFor(() => sphere.material.mainTexture != null && Rig == Vector3.one * 1000, 10), Session.Screen());
            Assert.Equal(512, sphere.material.mainTexture.width); // img/pano.png
            Assert.Equal(Vector3.one * 1000, sphere.transform.position);
            Assert.False(Shown("MainPage_Mobile"));

            session.Execute("click Show360ImagePage/closeBtn");
            session.Wait(1);
            Assert.False(Shown("Show360ImagePage"));
            // Closing must bring the rig back within 1 cm of where it stood.
            Assert.True(Vector3.Distance(Rig, before) < 0.01f, Session.Screen());
            Assert.True(Shown("MainPage_Mobile") && Shown("CommodityBtnShowPage"));
        }

        [Fact]
        public void TheVideoPagePlaysPausesStopsAndCloses()
        {
            using var session = Open();
            OpenElementBar(session);
            session.Execute("click BottomInfoPageAPP/videoBtn");
            var player = Session.Find("VideoPlayerPage").GetComponent<VideoPlayerPage>().videoPlayer;
            Assert.True(session.WaitFor(() => player.isPlaying, 10), Session.Screen());
            Assert.EndsWith("video/intro.mp4", player.url);
            var picture = Session.Find("VideoPlayerPage/rawImg").GetComponent<RawImage>();
            // The raw image shows the video through a 640 × 360 texture.
            Assert.Equal(640, picture.texture.width);
            Assert.Equal(360, picture.texture.height);

            session.Execute("click VideoPlayerPage/pauseBtn");
            session.Wait(0.5f);
            Assert.False(player.isPlaying);
            // Pause stops playback but keeps the video prepared, so play resumes it without
            // preparing again.
            Assert.True(player.isPrepared);
            session.Execute("click VideoPlayerPage/playBtn");
            session.Wait(0.5f);
            Assert.True(player.isPlaying);
            session.Execute("click VideoPlayerPage/stopBtn");
            // Stop is checked at once: it releases the prepared state as well.
            Assert.False(player.isPlaying || player.isPrepared);
            session.Execute("click VideoPlayerPage/playBtn");
            // After stop the video has to be prepared again, hence the wait here and not after a
            // pause.
            Assert.True(session.WaitFor(() => player.isPlaying, 10));
            session.Execute("click VideoPlayerPage/closeBtn");
            Assert.False(Shown("VideoPlayerPage"));
            // Closing the page also stops playback.
            Assert.False(player.isPlaying);
        }

        [Fact]
        public void ThePdfPageOpensTheDocumentWithItsPages()
        {
            using var logs = new LogLines();
            using var session = Open();
            OpenElementBar(session);
            session.Execute("click BottomInfoPageAPP/pdfBtn");
            // The viewer's log line names the opened document and its page count, which is the
            // only sign the PDF was read.
            Assert.True(session.WaitFor(() => logs.Has("PDFViewer: https://pro-file.storage.example/static/resource/publish/doc/guide.pdf opened, 2 pages"), 10), Session.Screen());
            Assert.True(Shown("PreviewPDFPage"));
            session.Execute("click PreviewPDFPage/closeBtn");
            Assert.False(Shown("PreviewPDFPage"));
        }

        [Fact]
        public void AnOutsideLinkOpensTheWebPageByTheUrlRules()
        {
            using var logs = new LogLines();
            using var session = Open();
            session.Execute("click MainPage_Mobile/toDefaultSortSpaceBtn");
            Assert.True(session.WaitFor(() => Shown("SortPage"), 10), Session.Screen());
            // Trigger 561's model is kept so its link text can be changed between taps.
            var shop = SlotManager.Instance.GetSlotController<TriggerSlotController>(561).GetModel<TriggerModel>();

            TapHotspot(session, 561); // its link is "//site.example/shop/502"
            var loading = Session.Find("BrowserPageAPP/loadingObj");
            // The loading object turning inactive marks the end of the page load.
            Assert.True(session.WaitFor(() => !loading.activeSelf, 10), Session.Screen());
            Assert.True(Shown("BrowserPageAPP"));
            // A link starting with "//" is loaded with http in front.
            Assert.True(logs.Has("UniWebView: loaded http://site.example/shop/502 (200)"));
            session.Execute("click BrowserPageAPP/closeBtn");
            Assert.False(Shown("BrowserPageAPP"));

            // A single leading slash is completed to the same http form.
            shop.typeValue = "/site.example/shop/501";
            TapHotspot(session, 561);
            Assert.True(session.WaitFor(() => logs.Has("UniWebView: loaded http://site.example/shop/501 (200)"), 10));
            session.Execute("click BrowserPageAPP/closeBtn");

            shop.typeValue = "商店 https://site.example/shop/501"; // a scheme inside the text: refused
            TapHotspot(session, 561);
            // The link is refused with an error log line and the browser page is not opened.
            Assert.True(logs.Has("外联地址错误，商店 https://site.example/shop/501"));
            Assert.False(Shown("BrowserPageAPP"));
        }
    }
}
