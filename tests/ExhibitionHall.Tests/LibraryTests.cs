using System;
using System.IO;
using System.Text;
using FENVALIX.Common;
using FENVALIX.Common.Localization;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    [Collection("engine")]
    public class LibraryTests
    {
        [Fact]
        public void FileUtilityKeepsItsFilesUnderPersistentDataPath()
        {
            EngineLoop.Reset();
            string before = Application.persistentDataPath;
            string root = Path.Combine(Path.GetTempPath(), "library-" + Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = root;
            try
            {
                byte[] data = Encoding.UTF8.GetBytes("{\"version\":3}");
                bool saved = false;
                byte[] loaded = null;

                // The cache and version paths of QJResourceManager and VersionController start with '/'.
                FileUtility.SaveToDisk("/cache/site/b.json", data, () => saved = true);
                Assert.True(EngineLoop.RunUntil(() => saved, 5));
                Assert.True(File.Exists(Path.Combine(root, "cache", "site", "b.json")));

                FileUtility.LoadFromDisk("/cache/site/b.json", bytes => loaded = bytes);
                Assert.True(EngineLoop.RunUntil(() => loaded != null, 5));
                Assert.Equal(data, loaded);

                FileUtility.DeleteDirectory("/cache");
                Assert.True(EngineLoop.RunUntil(() => !Directory.Exists(Path.Combine(root, "cache")), 5));
            }
            finally
            {
                Application.persistentDataPath = before;
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void LocalizationReaderAnswersInTheChosenLanguage()
        {
            EngineLoop.Reset();
            var reader = LocalizationReader.instance;
            reader.AddTerms("key,description,en,cn,debugkey\ndemo_text_1,greeting,Hello,你好,DEMO_TEXT_1\ndemo_text_2,farewell,Bye,再见,DEMO_TEXT_2");

            reader.ChangeLanguage(LocalizationReader.ENGLISH);
            Assert.True(EngineLoop.RunUntil(() => reader.GetLocalizedText("demo_text_2") == "Bye", 5));
            Assert.Equal("Hello", reader.GetLocalizedText("demo_text_1"));

            reader.ChangeLanguage(LocalizationReader.CHINESE);
            Assert.Equal("你好", reader.GetLocalizedText("demo_text_1"));
            Assert.Equal("zh", PlayerPrefs.GetString("language"));

            reader.ChangeLanguage(LocalizationReader.SHOW_KEY);
            Assert.Equal("DEMO_TEXT_1", reader.GetLocalizedText("demo_text_1"));
            Assert.Equal("no_such_key", reader.GetLocalizedText("no_such_key"));

            reader.ChangeLanguage("fr");
            Assert.Equal("XXX", reader.GetLocalizedText("demo_text_1"));
            Assert.Equal("unsupported", PlayerPrefs.GetString("language"));
        }
    }
}
