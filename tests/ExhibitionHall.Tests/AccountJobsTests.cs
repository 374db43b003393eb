using System.IO;
using _Test.SyraTro;
using ExhibitionHall.Player;
using FENVALIX.ExhibitionHall;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace ExhibitionHall.Tests
{
    /// <summary>Mobile account jobs from the start: log in, the account menu, the "暇逛" room and own elements.</summary>
    [Collection("engine")]
    public class AccountJobsTests
    {
        readonly ITestOutputHelper output;
        public AccountJobsTests(ITestOutputHelper output) { this.output = output; }

        static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eh-account-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        static bool Shown(string page)
        {
            var go = Session.Find(page);
            return go != null && go.activeInHierarchy;
        }

        [Fact]
        public void Explore()
        {
            using var session = new Session(dataDir: NewDataDir());
            Assert.True(session.WaitFor(() => Shown("MainPage_Mobile") && !Shown("Canvas_Mobile/bg"), 60), Session.Screen());
            GameManager.Instance.ChangeCameraPosRot(new Vector3(60, 1.6f, 0), Vector3.zero);
            session.Wait(5);
            output.WriteLine(Session.Screen());
            var page = PageManager.Instance.GetPage<BrateRelPage>(BrateRelPage.PageName);
            foreach (var it in page.items) { var t = it.transform; string path = t.name; while (t.parent != null) { t = t.parent; path = t.name + "/" + path; } output.WriteLine(path + " " + it.gameObject.activeInHierarchy + " " + it.model.imageVo.url); }
            foreach (var l in System.IO.File.ReadAllLines("/tmp/j12/cmds.txt")) { output.WriteLine("> " + l); output.WriteLine(session.Execute(l));
                if (l.StartsWith("click BaoMy")) { bool last = false; for (int i = 0; i < 300; i++) { var pg = PageManager.Instance.GetPage<BasePage>("MyElementInfoPageAPP"); bool a = pg != null && pg.gameObject.activeSelf; if (a != last) output.WriteLine("frame " + i + " active " + a); last = a; EngineLoop.Step(); System.Threading.Thread.Sleep(2); } } }
            foreach (var kv in PageManager.Instance.PageDic) output.WriteLine(kv.Key + " " + kv.Value.GetType().Name + " " + kv.Value.gameObject.activeSelf + " " + kv.Value.transform.parent?.name);
        }
    }
}
