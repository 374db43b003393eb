using System.IO;
using System.Linq;
using _Test.SyraTro;
using ExhibitionHall.Player;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Xunit.Abstractions;

namespace ExhibitionHall.Tests
{
    [Collection("engine")]
    public class ExhibitJobsTests
    {
        readonly ITestOutputHelper output;
        public ExhibitJobsTests(ITestOutputHelper o) { output = o; }

        static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eh-jobs11-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static bool Shown(string page)
        {
            var go = Session.Find(page);
            return go != null && go.activeInHierarchy;
        }

        static GameObject Hud(long triggerId) =>
            Object.FindObjectsOfType<CommodityHudItem>().First(h => h.comModel != null && h.comModel.id == triggerId).gameObject;

        [Fact]
        public void Debug()
        {
            using var session = new Session(dataDir: NewDataDir());
            Assert.True(session.WaitFor(() => Shown("MainPage_Mobile") && !Shown("Canvas_Mobile/bg"), 60), Session.Screen());
            foreach (var h in Object.FindObjectsOfType<CommodityHudItem>()) output.WriteLine(h.comModel?.id + " " + h.comModel?.name + " " + h.comModel?.linkType);
            session.Execute("click MainPage_Mobile/returnPhaseBtn");
            session.Execute("enter Trigger_161");
            session.Wait(2);
            output.WriteLine(Session.Screen());
            foreach (long id in new long[] { 166, 167, 168, 169 })
            {
                output.WriteLine("== " + id + " " + UserInput.Click(Hud(id)));
                session.Wait(3);
                output.WriteLine(Session.Screen() + " sound " + AudioManager.Instance.SoundIsPlaying());
                foreach (var n in new[]{"PreviewPDFPage","Show360ImagePage","VideoPlayerPage","QJImage2dNonePageAPP"}) { var g = Session.Find(n); if (g != null && g.activeInHierarchy) { output.WriteLine("close " + n); session.Execute("click " + n + "/closeBtn"); session.Execute("click " + n + "/backBtn"); session.Wait(1);} }
            }
        }
    }
}
