// The start: dotnet run --project stubs/Player [-- script.txt] [--server URL] [--scene ClassName] [--data DIR]
//   [--pick IMAGE] [--link JSON (the deep link's custom parameters)] [--version V (Application.version)]; reads one command a line from the script or standard input.
using System;
using System.IO;
using System.Linq;

namespace ExhibitionHall.Player
{
    /// <summary>
    /// Reads the options, opens a Session, then passes each script or standard-input line to
    /// Session.Execute until quit or input ends; an unknown --scene gives exit code 2.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string script = null, server = null, scene = null, data = null, link = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--server": server = args[++i]; break;
                    case "--scene": scene = args[++i]; break;
                    case "--data": data = args[++i]; break;
                    case "--pick": NativeGallery.PickedImage = NativeCamera.PictureFile = args[++i]; break;
                    case "--link": link = args[++i]; break;
                    // Unity's Application.version is read-only; this stub lets it be set.
                    case "--version": UnityEngine.Application.version = args[++i]; break;
                    default: script = args[i]; break;
                }
            }
            Type sceneClass = null;
            if (scene != null)
            {
                sceneClass = typeof(_Test.SyraTro.GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == scene || t.FullName == scene);
                if (sceneClass == null)
                {
                    Console.Error.WriteLine("no class named " + scene);
                    return 2;
                }
            }
            using var session = new Session(server, data, sceneClass);
            if (session.Server != null) Console.WriteLine("server stand-in at " + session.Server.Address);
            if (link != null) com.moblink.unity3d.MobLink.OpenLink(Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Hashtable>(link));
            TextReader input = script != null ? new StreamReader(script) : Console.In;
            session.Wait(0.1f);
            string line;
            while (!session.Quit && (line = input.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                string shown = session.Execute(line);
                if (shown.Length > 0) Console.WriteLine(shown.TrimEnd());
            }
            return 0;
        }
    }
}
