/*
 * Exercises library pieces one at a time on the test engine loop: the camera d-pad, FileUtility's
 * disk calls, the localization reader, and two demo scenes run in Player sessions. The d-pad, file
 * and localization tests call EngineLoop.Reset first and then step frames by hand or with
 * RunUntil, so each asserted position depends on a known count of frames.
 */
using System;
using System.IO;
using System.Text;
using FENVALIX.Common;
using FENVALIX.Common.Localization;
using FENVALIX.MobileCameraController;
using Library.Com.QJ.Manager.CameraDpad;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ExhibitionHall.Tests
{
    [Collection("engine")]
    public class LibraryTests
    {
        [Fact]
        public void HoldingADpadButtonMovesTheCameraUntilItIsReleased()
        {
            EngineLoop.Reset();
            // Created before the controller and pad are built, so a Canvas_Mobile object exists
            // when they are set up.
            new GameObject("Canvas_Mobile").AddComponent<RectTransform>();
            var controller = MobileCameraController.GetInstance();
            var dpad = new CameraControlDpadController(controller);
            // Entering the in-room view glides the rig to the anchor first.
            for (int i = 0; i < 40; i++) EngineLoop.Step();
            Transform rig = controller.cameraRig.transform;
            // Read after the 40-frame glide, so the offsets below measure d-pad movement only.
            Vector3 start = rig.position;

            Hold(dpad.m_view.transform.Find("btnMoveForward").gameObject, 10);
            // Ten held frames give 0.5 on z, that is 0.05 per frame.
            Near(start + new Vector3(0, 0, 0.5f), rig.position);
            for (int i = 0; i < 10; i++) EngineLoop.Step();
            // Ten more frames after release leave the rig where it was: movement stops once the
            // button is up.
            Near(start + new Vector3(0, 0, 0.5f), rig.position);

            Hold(dpad.m_view.transform.Find("btnMoveLeft").gameObject, 4);
            // Four frames on the left button add -0.2 on x at the same 0.05 per frame, while z
            // keeps its 0.5.
            Near(start + new Vector3(-0.2f, 0, 0.5f), rig.position);

            // A tap presses and releases in one frame: the pad never sees the button held.
            Assert.True(UserInput.Click(dpad.m_view.transform.Find("btnMoveBackward").gameObject));
            EngineLoop.Step();
            // Unchanged from the last check.
            Near(start + new Vector3(-0.2f, 0, 0.5f), rig.position);
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            // The 1e-4 tolerance absorbs float error from adding a step each frame; the message
            // shows both vectors.
            Assert.True(Vector3.Distance(expected, actual) < 1e-4f, "expected " + expected + ", was " + actual);
        }

        /// <summary>A finger down on the button for the given frames, then up.</summary>
        static void Hold(GameObject button, int frames)
        {
            // The mouse button is fed down before UserInput.Down and up after UserInput.Up, so it
            // reads as held on every stepped frame.
            Input.FeedMouseButton(0, true);
            Assert.True(UserInput.Down(button));
            for (int i = 0; i < frames; i++) EngineLoop.Step();
            UserInput.Up(button);
            Input.FeedMouseButton(0, false);
            // One more frame after release, so the caller measures after a frame with the button
            // up.
            EngineLoop.Step();
        }

        [Fact]
        public void FileUtilityKeepsItsFilesUnderPersistentDataPath()
        {
            EngineLoop.Reset();
            string before = Application.persistentDataPath;
            // A fresh folder per run ("N" formats the Guid as 32 hex digits without hyphens),
            // deleted in finally.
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
                // Despite the leading '/', the file lands under the redirected root, in nested
                // cache and site folders.
                Assert.True(File.Exists(Path.Combine(root, "cache", "site", "b.json")));

                FileUtility.LoadFromDisk("/cache/site/b.json", bytes => loaded = bytes);
                Assert.True(EngineLoop.RunUntil(() => loaded != null, 5));
                Assert.Equal(data, loaded);

                // Deleting "/cache" removes the whole tree, the nested site folder included.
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
            // CSV with a header naming the columns key, description, en, cn and debugkey, then one
            // row per key.
            reader.AddTerms("key,description,en,cn,debugkey\ndemo_text_1,greeting,Hello,你好,DEMO_TEXT_1\ndemo_text_2,farewell,Bye,再见,DEMO_TEXT_2");

            reader.ChangeLanguage(LocalizationReader.ENGLISH);
            // Only this first read is waited for; every later check reads right after
            // ChangeLanguage returns.
            Assert.True(EngineLoop.RunUntil(() => reader.GetLocalizedText("demo_text_2") == "Bye", 5));
            Assert.Equal("Hello", reader.GetLocalizedText("demo_text_1"));

            reader.ChangeLanguage(LocalizationReader.CHINESE);
            Assert.Equal("你好", reader.GetLocalizedText("demo_text_1"));
            // The choice is stored in PlayerPrefs under "language"; for CHINESE the stored value
            // is "zh".
            Assert.Equal("zh", PlayerPrefs.GetString("language"));

            reader.ChangeLanguage(LocalizationReader.SHOW_KEY);
            // SHOW_KEY answers from the debugkey column, and a key with no row comes back
            // unchanged.
            Assert.Equal("DEMO_TEXT_1", reader.GetLocalizedText("demo_text_1"));
            Assert.Equal("no_such_key", reader.GetLocalizedText("no_such_key"));

            reader.ChangeLanguage("fr");
            // An unsupported code makes lookups return "XXX" and stores "unsupported" as the
            // language.
            Assert.Equal("XXX", reader.GetLocalizedText("demo_text_1"));
            Assert.Equal("unsupported", PlayerPrefs.GetString("language"));
        }

        [Fact]
        public void TheColorPickerDemoPicksAnotherColourForTheSwatch()
        {
            // sceneClass runs the given demo scene in place of the hall launch.
            using var session = new ExhibitionHall.Player.Session(dataDir: Hall.NewDataDir(), sceneClass: typeof(ColorPickerUtil.Demo));
            session.Execute("click Demo/Open");
            session.Execute("set Demo/ColorPicker/Red 0.9");
            session.Execute("click Demo/Pick");
            // Only red is set; the asserted swatch has red 0.900 with the other channels at 0.600,
            // 0.900 and 1.000.
            Assert.Contains("Demo/Swatch colour RGBA(0.900, 0.600, 0.900, 1.000)", ExhibitionHall.Player.Session.Screen());
        }

        [Fact]
        public void TheHoveredCubeOfTheHighlighterHoverDemoIsHighlighted()
        {
            using var session = new ExhibitionHall.Player.Session(dataDir: Hall.NewDataDir(), sceneClass: typeof(HighlightingSystem.Demo.HighlighterHover));
            session.Execute("enter HighlighterHover/Cube");
            // "enter" moves the pointer onto the cube; the screen line reports its hover highlight
            // in red.
            Assert.Contains("HighlighterHover/Cube highlighted hover RGBA(1.000, 0.000, 0.000, 1.000)", ExhibitionHall.Player.Session.Screen());
        }
    }
}
