/*
 * Launches the mobile build through a Player session and checks where the launch ends: which pages
 * show, how many slot controllers of each kind exist, where the camera rig stands and what the
 * screen text holds. The [Collection("engine")] attribute keeps these tests from running in
 * parallel with others in that collection, since they share engine singletons and the global
 * Application.version.
 */
using _Test.SyraTro;
using ExhibitionHall.Player;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using Xunit;
using static ExhibitionHall.Tests.Hall;

namespace ExhibitionHall.Tests
{
    /// <summary>The mobile launch as the Player starts it: GameManager -> authorization -> version check -> showcase hall.</summary>
    [Collection("engine")]
    public class LaunchTests
    {
        [Fact]
        public void TheLaunchOpensTheShowcaseHallAtItsZeroViewpoint()
        {
            using var session = Open();

            var data = ExhibitionHallFileManager.Instance.exhibitionHallData;
            Assert.False(Shown("VersionComparePage"));
            // Expects exactly one space slot controller per space model in the loaded hall data,
            // so a missing or duplicated space changes the count.
            Assert.Equal(data.GetSpaceModels().Count, SlotManager.Instance.GetSlotControllers<SpaceSlotController>().Count);
            Assert.NotEmpty(SlotManager.Instance.GetSlotControllers<QJImageSlotController>());
            Assert.NotEmpty(SlotManager.Instance.GetSlotControllers<TextSlotController>());
            Assert.NotEmpty(SlotManager.Instance.GetSlotControllers<TriggerSlotController>());
            var zero = PointManager.Instance.GetPointModel<XWPointModel>(data.pathData.zeroXWPointNetId);
            // Compared within 0.01 rather than for equality, so float rounding in placing the rig
            // does not fail the test.
            Assert.True(Vector3.Distance(zero.GetCameraPosition(), GameManager.Instance.cameraRig.position) < 0.01f);
            Assert.Equal("云上展厅", GameManager.Instance.currentExhibitionHall.name);
            Assert.Contains("全馆导览", Session.Screen());
        }

        [Fact]
        public void ADeepLinkOfType1OpensItsExhibitOnceTheHallIsOpen()
        {
            using var session = new Session(dataDir: NewDataDir());
            com.moblink.unity3d.MobLink.OpenLink(new System.Collections.Hashtable { ["type"] = "1", ["currentSiteId"] = "1", ["id"] = "501" });
            // The screen text is the failure message, so a timeout shows what was on screen.
            Assert.True(session.WaitFor(() => Session.Screen().Contains("ElementSalePageAPP/nameText \"春山图\""), 60), Session.Screen());
            Assert.Null(GameManager.Instance.h5BackVO);
        }

        [Fact]
        public void AnAppOlderThanAForcedReleaseKeepsTheUpdatePromptOpen()
        {
            Application.version = "0.8"; // as the Player's --version 0.8: the seeded 0.9 release of the app's type (2) is forced
            try
            {
                // The session starts after the version is set, so the launch's version check sees
                // 0.8.
                using var session = new Session(dataDir: NewDataDir());
                Assert.True(session.WaitFor(() => Shown("VersionComparePage/content") && Session.Screen().Contains("新版本 1.0.0"), 30));

                // With a forced release the close button stays hidden, leaving the upgrade button
                // as the only way on.
                Assert.False(Shown("VersionComparePage/closeBtn"));
                session.Execute("click VersionComparePage/upgradeBtn");
                Assert.Contains("https://site.example/download", Application.openedUrls);
                session.Wait(3);
                // After the upgrade click the start page never appears, so the launch stays at the
                // prompt.
                Assert.Null(Session.Find("WebGlStartPage"));
            }
            finally { Application.version = "1.0.0"; }
        }
    }
}
