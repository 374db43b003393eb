using System;
using System.IO;
using ExhibitionHall.Server;
using FENVALIX.Common;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>The FENVALIX/Common library rules the app's jobs rest on, against the server stand-in.</summary>
    [Collection("engine")]
    public class LibraryRulesTests : IDisposable
    {
        readonly StandInServer server;
        /// <summary>
        /// before holds the persistent data path that was in force before the test, so Dispose can
        /// restore it; root is this test's own folder.
        /// </summary>
        readonly string before, root;

        public LibraryRulesTests()
        {
            // The engine loop is reset before anything is started, so the test begins from the
            // loop's reset state.
            EngineLoop.Reset();
            server = StandInServer.Start();
            NetworkSetting.ServerAddress = server.Address;
            before = Application.persistentDataPath;
            // The "N" format gives 32 hex digits with no dashes, so each test instance gets its
            // own folder name.
            root = Path.Combine(Path.GetTempPath(), "rules-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = root;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            NetworkSetting.ServerAddress = null;
            server.Stop();
            Application.persistentDataPath = before;
            // The delete is recursive and removes the cache and version files the tests wrote; the
            // Exists check covers a test that never created the folder.
            if (Directory.Exists(root)) Directory.Delete(root, true);
        }

        [Fact]
        public void CsvReaderFindsRowsAndColumnsByHeaderAndConvertsValues()
        {
            // A header row and two data rows, with mixed \r\n and \n line endings and one blank
            // line between the rows.
            var csv = new CSVReader("Name,Header1,Number,Special\r\nRow1,a1,1.25,true\n\nRow2,a2,2.5,false\n");

            // RowCount includes the header row: header, Row1 and Row2 give 3.
            Assert.Equal(3, csv.RowCount); // the blank line is dropped
            Assert.Equal(4, csv.ColumnCount);
            Assert.Equal(new[] { "Name", "Row1", "Row2" }, csv.GetRowHeaders());
            Assert.Equal(new[] { "Row2", "a2", "2.5", "false" }, csv.GetRow("Row2"));
            Assert.Equal(new[] { "Number", "1.25", "2.5" }, csv.GetColumn("Number"));
            Assert.Null(csv.GetRow("Row9"));
            // Columns are indexed from zero, so 4 is one past the last of the four columns and
            // yields null.
            Assert.Null(csv.GetColumn(4));

            // Row index 2 is Row2, because row 0 is the header; its Number cell is "2.5".
            Assert.Equal(2.5f, csv.GetValue<float>(2, "Number", 0f));
            Assert.True(csv.GetValue<bool>("Row1", "Special", false));
            Assert.Equal(1.5f, csv.GetValue<float>("Row1", "Special", 1.5f)); // not a number: the default
            // An unknown row name gives the default, -1, instead of throwing.
            Assert.Equal(-1, csv.GetValue<int>("Row9", 2, -1));
            // The second argument sets the separators; with ";" the header is k and v, and row x
            // holds "7" under v, parsed as an int.
            Assert.Equal(7, new CSVReader("k;v\nx;7", new[] { ";" }).GetValue<int>("x", "v"));
            // A row with fewer cells than the header (one against two) makes the constructor
            // throw.
            Assert.Throws<DataMisalignedException>(() => new CSVReader("a,b\nc"));
        }

        [Fact]
        public void VersionControllerUpdatesToTheServersNewerVersionAndRecordsIt()
        {
            string record = Path.Combine(root, "version", "appversion.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(record));
            File.WriteAllText(record, "{\"assetUrl\":[],\"version\":0}");
            bool initialized = false, loaded = false;
            VersionController.localAssetVersionFilePath = "/version/appversion.txt";
            // VersionControllerDemo's address; the network setting sends it to the stand-in (version 1, one room bundle).
            VersionController.remoteAssetVersionFilePath = "http://203.0.113.10:53923/api/values/appversion";
            VersionController.onInitializedDone = () => initialized = true;
            VersionController.onBundleLoaded = () => loaded = true;
            try
            {
                VersionController.Init();
                Assert.True(EngineLoop.RunUntil(() => initialized, 10));
                // After initialization the local version is still the seeded 0, which is why
                // HasNewVersion is true.
                Assert.Equal(0u, VersionController.localVersion.version);
                Assert.True(VersionController.HasNewVersion());

                // onBundleLoaded can fire before the local version changes, so the version bump to
                // 1 is waited for separately.
                VersionController.UpdateAssetVersion();
                Assert.True(EngineLoop.RunUntil(() => loaded, 10));
                Assert.True(VersionController.bundles[0].Contains("M2EH000011A00001.prefab"));
                Assert.True(EngineLoop.RunUntil(() => VersionController.localVersion.version == 1, 5));
                Assert.False(VersionController.HasNewVersion());
                // The new version is written back to the record file under root, so a later check
                // finds nothing newer.
                Assert.Equal(1, (int)JObject.Parse(File.ReadAllText(record))["version"]);

                // QJResourceManager over the recorded version: a main asset released by its last user loads again.
                QJResourceManager.Init(VersionController.localAssetVersionFilePath, VersionController.remoteAssetVersionFilePath);
                VersionController.LoadLocalVersion();
                Assert.True(EngineLoop.RunUntil(() => QJResourceManager.IsMainAssetReady, 10));
                var user = new GameObject("User");
                GameObject first = null, again = null;
                QJResourceManager.LoadMainAsset<GameObject>(user, "M2EH000011A00001.prefab", go => first = go);
                Assert.True(EngineLoop.RunUntil(() => first != null, 5));
                // user is the only referencer, so this unload releases the asset; the second load
                // must still produce a usable object.
                QJResourceManager.UnloadAsset(user, ref first);
                QJResourceManager.LoadMainAsset<GameObject>(user, "M2EH000011A00001.prefab", go => again = go);
                Assert.True(EngineLoop.RunUntil(() => again != null, 5));
            }
            finally
            {
                // The finally block tears down the manager's static state and memory cache even
                // when an assertion fails, so the next test starts empty.
                QJResourceManager.Destroy();
                QJResourceManager.ClearMemoryCache();
            }
        }

        [Fact]
        public void QJResourceManagerSharesACachedAssetUntilItsLastReferencerUnloadsItThenReadsTheDiskCopy()
        {
            string url = server.Address + "/site/1/hall.json";
            var a = new GameObject("A");
            var b = new GameObject("B");
            QJResourceManager.StringContainer first = null, again = null, fromDisk = null;

            QJResourceManager.LoadAsset<QJResourceManager.StringContainer>(a, url, 1, s => first = s);
            Assert.True(EngineLoop.RunUntil(() => first != null, 10));
            Assert.StartsWith("{", first.text);
            string cache = Path.Combine(root, "cache");
            // The disk copy is written after the first callback, so the test waits until exactly
            // one hall.json exists under the cache folder.
            Assert.True(EngineLoop.RunUntil(() => Directory.Exists(cache) && Directory.GetFiles(cache, "hall.json", SearchOption.AllDirectories).Length == 1, 5));

            // From memory, at once, for a second referencer and again while one referencer still holds it.
            QJResourceManager.LoadAsset<QJResourceManager.StringContainer>(b, url, 1, s => again = s);
            // This is asserted with no loop run in between: a memory hit calls back at once with
            // the same object.
            Assert.Same(first, again);
            var held = first;
            // Unloading through ref sets the caller's variable to null; b still holds the asset,
            // so the next load is again served from memory.
            QJResourceManager.UnloadAsset(a, ref held);
            Assert.Null(held);
            again = null;
            QJResourceManager.LoadAsset<QJResourceManager.StringContainer>(b, url, 1, s => again = s);
            Assert.Same(first, again);

            // The last referencer unloads it: the next load reads the disk copy (the server is gone).
            held = again;
            QJResourceManager.UnloadAsset(b, ref held);
            // With the server stopped, the disk copy is the only source left.
            server.Stop();
            QJResourceManager.LoadAsset<QJResourceManager.StringContainer>(a, url, 1, s => fromDisk = s);
            // fromDisk is still null right after the call, because a disk read completes on later
            // loop runs, unlike a memory hit.
            Assert.Null(fromDisk);
            Assert.True(EngineLoop.RunUntil(() => fromDisk != null, 5));
            // A different object with the same text shows the asset was read back from disk and
            // not taken from memory.
            Assert.NotSame(first, fromDisk);
            Assert.Equal(first.text, fromDisk.text);
            QJResourceManager.ClearMemoryCache();
        }
    }
}
