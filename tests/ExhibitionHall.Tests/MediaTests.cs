/*
 * Tests media and tour helpers against local fakes: a slow HTTP host on the loopback address in
 * place of remote storage, a temporary persistentDataPath, and a workbook built by hand as a zip.
 * NetworkSetting.ServerAddress is pointed at the fake host so the downloader and ExcelManager
 * reach it, and each test resets it in finally. The last test creates three path points, plays a
 * path over them on a camera rig, and checks the order and Time.time of the reached and complete
 * notifications. Every test calls EngineLoop.Reset and moves callbacks forward with RunUntil or
 * Step.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using FENVALIX.CameraController;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using _Test.SyraTro;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    [Collection("engine")]
    public class MediaTests
    {
        /// <summary>A storage host on 127.0.0.1 that holds every answer 300 ms and counts requests in flight.</summary>
        sealed class SlowStorage : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Maps a request path to its body; null or empty makes the answer a 404.
            /// </summary>
            readonly Func<string, byte[]> files;
            /// <summary>
            /// Requests received per path, counted as each arrives.
            /// </summary>
            readonly ConcurrentDictionary<string, int> hits = new ConcurrentDictionary<string, int>();
            /// <summary>
            /// Requests currently inside their 300 ms hold; MaxInFlight keeps the peak of this
            /// count.
            /// </summary>
            int inFlight;
            public int MaxInFlight;
            public string Address { get; }

            public SlowStorage(Func<string, byte[]> files)
            {
                this.files = files;
                // Port 0 lets the OS choose a free port; the probe is read and stopped so the
                // listener can take that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Address = "http://127.0.0.1:" + port;
                listener.Prefixes.Add(Address + "/");
                listener.Start();
                // Serve runs on the thread pool, so the constructor returns with the listener
                // already started.
                Task.Run(Serve);
            }

            public int Hits(string path) => hits.TryGetValue(path, out int n) ? n : 0;

            async Task Serve()
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContextAsync throws once the listener is stopped or closed, which ends
                    // the loop.
                    try { context = await listener.GetContextAsync(); } catch { return; }
                    // Each request runs on its own task so several 300 ms holds overlap and
                    // inFlight can rise above one.
                    _ = Task.Run(async () =>
                    {
                        string path = context.Request.Url.AbsolutePath;
                        hits.AddOrUpdate(path, 1, (_, n) => n + 1);
                        int now = Interlocked.Increment(ref inFlight);
                        // The lock makes reading and raising MaxInFlight one step, which
                        // Interlocked.Increment alone does not cover.
                        lock (hits) MaxInFlight = Math.Max(MaxInFlight, now);
                        await Task.Delay(300);
                        // Decremented before the body is written, so a request counts as in flight
                        // only during its hold.
                        Interlocked.Decrement(ref inFlight);
                        byte[] body = files(path) ?? new byte[0];
                        context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    });
                }
            }

            /// <summary>
            /// Stopping the listener makes the pending GetContextAsync throw, ending Serve.
            /// </summary>
            public void Dispose() { listener.Stop(); listener.Close(); }
        }

        [Fact]
        public void QJDownloaderRunsTwoDownloadsAtOnceSharesAUrlAndReportsErrors()
        {
            EngineLoop.Reset();
            using var storage = new SlowStorage(path => path.StartsWith("/files/") ? Encoding.UTF8.GetBytes("text of " + path) : null);
            // The https URLs below name another host, yet the Hits count by path shows their
            // requests reach this listener.
            NetworkSetting.ServerAddress = storage.Address;
            try
            {
                var texts = new List<string>();
                // "a" appears twice: four calls, three distinct URLs.
                foreach (string name in new[] { "a", "b", "c", "a" })
                {
                    QJDownloader.LoadText("https://storage.example/files/" + name + ".txt", texts.Add, e => texts.Add("error " + e));
                }
                Assert.True(EngineLoop.RunUntil(() => texts.Count == 4, 20));
                // Sorted because completion order is not fixed; both calls for a receive its text.
                Assert.Equal(new[] { "text of /files/a.txt", "text of /files/a.txt", "text of /files/b.txt", "text of /files/c.txt" }, texts.OrderBy(t => t));
                // The second call for a shares the first download, so only one request reaches the
                // host.
                Assert.Equal(1, storage.Hits("/files/a.txt"));
                // With three distinct URLs each held 300 ms, a peak of two shows that no more than
                // two downloads ran at once.
                Assert.Equal(2, storage.MaxInFlight);

                string error = null;
                // This path is not under /files/, so the host answers 404 and the error callback
                // gets a message containing it.
                QJDownloader.LoadText("https://storage.example/missing.txt", t => error = "done " + t, e => error = e);
                Assert.True(EngineLoop.RunUntil(() => error != null, 20));
                Assert.Contains("404", error);
            }
            finally
            {
                NetworkSetting.ServerAddress = null;
            }
        }

        [Fact]
        public void ExcelManagerReadsTheHallsCaptionSheetFromAnXlsx()
        {
            EngineLoop.Reset();
            // A workbook with one sheet: a header row and one caption row (columns from E on are joined).
            var xlsx = new MemoryStream();
            // leaveOpen true keeps the MemoryStream usable after the archive is disposed, which
            // finishes writing the zip; ToArray below then reads the complete file.
            using (var zip = new ZipArchive(xlsx, ZipArchiveMode.Create, true))
            {
                // Writes one zip entry holding an XML declaration followed by the given markup.
                void Part(string name, string xml) { using var w = new StreamWriter(zip.CreateEntry(name).Open()); w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + xml); }
                string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
                Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/></Types>");
                Part("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + rel + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Part("xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + rel + "\"><sheets><sheet name=\"captions\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>");
                Part("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + rel + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                // Builds one row: cells take references A, B, C and on in order; a value that
                // parses as a double becomes a numeric v element, anything else, the empty string
                // included, an inline string. For Row(2, "E7", "", "", "", …, "1200"), A2 is the
                // inline string E7 and F2 the number 1200.
                string Row(int r, params string[] cells) => "<row r=\"" + r + "\">" + string.Concat(cells.Select((c, i) => "<c r=\"" + (char)('A' + i) + r + "\"" + (double.TryParse(c, out _) ? "><v>" + c + "</v>" : " t=\"inlineStr\"><is><t>" + c + "</t></is>") + "</c>")) + "</row>";
                Part("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>"
                    + Row(1, "id", "a", "b", "c", "名称", "价格") + Row(2, "E7", "", "", "", "青花瓷", "1200") + "</sheetData></worksheet>");
            }
            // Only a path ending in /captions.xlsx gets the workbook, and the hall's elementExcel
            // names that file.
            using var storage = new SlowStorage(path => path.EndsWith("/captions.xlsx") ? xlsx.ToArray() : null);
            NetworkSetting.ServerAddress = storage.Address;
            try
            {
                var holder = new GameObject("GameManager");
                // Adding the component to an inactive object keeps Unity from calling its Awake;
                // Instance is set by hand instead.
                holder.SetActive(false);
                GameManager.Instance = holder.AddComponent<GameManager>();
                GameManager.Instance.currentExhibitionHall = new ExhibitionHallBackVO { elementExcel = "hall/captions.xlsx" };
                var excel = new GameObject("ExcelManager").AddComponent<ExcelManager>();

                excel.GetAPPExcelData();
                Assert.True(EngineLoop.RunUntil(() => excel.elementExcelDic.Count > 0, 20));
                // Each column from E on becomes its header, a colon and the cell in backquotes,
                // joined with no separator and keyed by column A.
                Assert.Equal("名称:`青花瓷`价格:`1200`", excel.elementExcelDic["E7"]);
                // The header row is read as data too, keyed by its "id" cell, so each header is
                // paired with itself.
                Assert.Equal("名称:`名称`价格:`价格`", excel.elementExcelDic["id"]);
            }
            finally
            {
                GameManager.Instance = null;
                NetworkSetting.ServerAddress = null;
            }
        }

        [Fact]
        public void FileUtilityCompressesSavesLoadsAndDecompresses()
        {
            EngineLoop.Reset();
            string root = Path.Combine(Path.GetTempPath(), "media-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = root;
            // 200 lines whose room number cycles through 0 to 6, so the text repeats heavily.
            string text = string.Concat(Enumerable.Range(0, 200).Select(i => "{\"assetUrl\":[\"hall/room" + (i % 7) + ".bundle\"],\"version\":" + i + "}\n"));
            byte[] compressed = null;
            string result = null;
            Exception failure = null;

            // Compress, save, load and decompress each start inside the previous step's callback;
            // an error from any step lands in failure and ends the chain.
            FileUtility.Compress(text, bytes =>
            {
                compressed = bytes;
                FileUtility.SaveToDisk("/cache/version.lzf", bytes, () =>
                    FileUtility.LoadFromDisk("/cache/version.lzf", loaded =>
                        FileUtility.DecompressToString(loaded, s => result = s, e => failure = e),
                        e => failure = e),
                    e => failure = e);
            }, e => failure = e);

            // Waits for either outcome, so a failure ends the wait early and is reported by the
            // next assert.
            Assert.True(EngineLoop.RunUntil(() => result != null || failure != null, 20));
            Assert.Null(failure);
            Assert.Equal(text, result);
            // The repeated text must shrink below a third of its length.
            Assert.True(compressed.Length < text.Length / 3);
            // The bytes on disk equal the compressed output handed to SaveToDisk.
            Assert.Equal(compressed, File.ReadAllBytes(Path.Combine(root, "cache", "version.lzf")));
            // The overloads without callbacks return their results directly and must round-trip
            // the same text.
            Assert.Equal(text, FileUtility.DecompressToString(FileUtility.Compress(text)));
            Directory.Delete(root, true);
        }

        [Fact]
        public void XWPathViewToursItsPointsWithTweensAndTimersAndPauses()
        {
            EngineLoop.Reset();
            var points = Singleton<PointManager>.Instance;
            points.ClearData();
            for (int i = 1; i <= 3; i++)
            {
                // Point i stands at (4i, 0, i) facing 30i degrees about y, with cameraHeight 1600
                // and a 0.5 delay.
                points.CreatePoint(new XWPointModel { netId = i, position = new Vector3(4 * i, 0, i), rotation = new Vector3(0, 30 * i, 0), cameraHeight = 1600, delay = 0.5f });
            }
            // The path visits points 1, 2 and 3 by netId.
            var path = new XWPathController(new XWPathModel { netId = 10, pointList = new List<long> { 1, 2, 3 } }, null, null);
            var rig = new GameObject("CameraRig").AddComponent<CameraRig>();
            path.SetCameraRig(rig);

            var events = new List<string>();
            // Records the point's netId and Time.time to two decimals, so timing shows in the
            // asserted strings.
            Action<object> reached = e => events.Add("reached " + ((PathAnimatorEvent)e).controller.netId + " at " + Time.time.ToString("F2"));
            Action<object> complete = e => events.Add("complete at " + Time.time.ToString("F2"));
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, reached);
            NotificationCenter.Instance.AddListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, complete);
            try
            {
                path.Play();
                // Play places the rig on point 1 and leaves the path paused; cameraHeight 1600
                // appears as y 1.6.
                Assert.Equal(PathStatus.Pause, path.pathStatus);
                Assert.Equal(new Vector3(4, 1.6f, 1), rig.transform.position);

                path.UnPause();
                Assert.True(EngineLoop.RunUntil(() => events.Count == 1, 5));
                path.Pause();
                for (int i = 0; i < 100; i++) EngineLoop.Step();
                // 100 frames while paused add no event and leave the rig where it stood.
                Assert.Single(events);
                Assert.Equal(new Vector3(4, 1.6f, 1), rig.transform.position);

                path.UnPause();
                Assert.True(EngineLoop.RunUntil(() => path.pathStatus == PathStatus.Stop, 5));
                // These times come from Time.time on the engine loop, so they depend on its frame
                // length as well as on the points' delays.
                Assert.Equal(new[] { "reached 2 at 0.52", "reached 3 at 3.04", "complete at 3.56" }, events);
                Assert.Equal(new Vector3(12, 1.6f, 3), rig.transform.position);
                // The tour ends on point 3 at (12, 1.6, 3), facing 90 = 30 × 3 degrees about y.
                Assert.Equal(90f, rig.transform.eulerAngles.y, 3);
            }
            finally
            {
                // Removed in finally so notifications from later tests never reach this test's
                // list.
                NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_RECHED_POINT_EVENT, reached);
                NotificationCenter.Instance.RemoveListener(BasePathAnimator.ANIM_ON_COMPLETE_EVENT, complete);
            }
        }
    }
}
