using System.Collections.Generic;
using System.IO;
using ExhibitionHall.Player;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>The program started as the Player starts it, for the tests that go through the start.</summary>
    static class Hall
    {
        public static string NewDataDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "eh-test-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static bool Shown(string path)
        {
            var go = Session.Find(path);
            return go != null && go.activeInHierarchy;
        }

        /// <summary>Starts the program and waits for the showcase hall: WebGlStartPage takes the start background down
        /// once the camera is at the zero viewpoint.</summary>
        public static Session Open(string dataDir = null)
        {
            var session = new Session(dataDir: dataDir ?? NewDataDir());
            Assert.True(session.WaitFor(() => Shown("MainPage_Mobile") && !Shown("Canvas_Mobile/bg"), 60), Session.Screen());
            return session;
        }

        /// <summary>What the program logs while it is kept (the PDF renderer and web view stand-ins say what they opened).</summary>
        public sealed class LogLines : List<string>, System.IDisposable
        {
            public LogLines() { Application.logMessageReceived += Add; }
            void Add(string text, string stack, LogType type) { lock (this) Add(text); }
            public bool Has(string text) { lock (this) return Contains(text); }
            public void Dispose() => Application.logMessageReceived -= Add;
        }
    }
}
