using System;
using System.Linq;
using ExhibitionHall.Server;
using FENVALIX.CameraController;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Server;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>The project's own classes behind a tour's narration and the saved hall's file, through the first commit's callers.</summary>
    [Collection("engine")]
    public class OwnClassesTests : IDisposable
    {
        readonly StandInServer server;

        public OwnClassesTests()
        {
            EngineLoop.Reset();
            // The network manager is disposed at both ends of each test, so no request or
            // connection passes from one test to the next.
            QCNetManager.instance.Dispose();
            server = StandInServer.Start();
            NetworkSetting.ServerAddress = server.Address;
            // As GameManager.Start registers it on mobile.
            QCServerManager.AddServer(QCConfig.currentEnvironment, QCDefaults.DEFAULT,
                new QCServer(ExhibitionHallConst.APP_SERVER_NAME, 0, QCDefaults.PLATFORM_TYPE.NULL, "", "", true));
        }

        public void Dispose()
        {
            Singleton<PathManager>.Instance.Stop();
            Singleton<PathManager>.Instance.DeletePath(880100);
            // These deletes run after every test, including tests that never created these ids.
            foreach (long id in new long[] { 880101, 880102, 880103 }) Singleton<PointManager>.Instance.DeletePoint(id);
            QCNetManager.instance.Dispose();
            NetworkSetting.ServerAddress = null;
            server.Stop();
        }

        /// <summary>
        /// Name and code are built from sort ("p1", "xwd1"), and the net id is set before the point
        /// is registered with the PointManager.
        /// </summary>
        static XWPointModel Point(long netId, int sort, Vector3 pos)
        {
            var model = new XWPointModel("p" + sort, "xwd" + sort, sort, 0, 1, 0, "#FFFFFFFF", 1600, 1, 0.5f, 0, pos, Vector3.zero, false, "zh");
            model.SetNetId(netId);
            Singleton<PointManager>.Instance.CreatePoint(model);
            return model;
        }

        static ABasePathController Tour(CameraRig rig, XWPointModel first, XWPointModel second)
        {
            // A no-stop tour with a blocking route narration (audio 601).
            var path = new XWPathModel("tour", "", 1, 1600, 1, 1, 0, 1, rig, false, "zh");
            path.SetNetId(880100);
            // The narration is given as audio id 601, so it is fetched from the server by id
            // before it can play.
            path.SetAudio(601, "user");
            path.isNoStop = true;
            path.AddPoint(first);
            path.AddPoint(second);
            // CreatePath returns the controller that the tests play and whose pathStatus they
            // watch.
            return Singleton<PathManager>.Instance.CreatePath(path);
        }

        [Fact]
        public void ATourWithBlockingNarrationMovesOnOnlyWhenTheNarrationFetchedByIdHasEnded()
        {
            var rig = new GameObject("CameraRig").AddComponent<CameraRig>();
            var first = Point(880101, 1, new Vector3(1, 0, 2));
            var second = Point(880102, 2, new Vector3(6, 0, 2));
            var ctrl = Tour(rig, first, second);

            // CameraRoamingUI: picking the tour puts the camera on its first point, paused; play starts it.
            Singleton<PathManager>.Instance.Play(ctrl);
            // Play alone leaves the tour paused with the camera on the first point; it moves only
            // after UnPause.
            Assert.Equal(PathStatus.Pause, ctrl.pathStatus);
            Assert.Equal(first.GetCameraPosition(), rig.position);
            Singleton<PathManager>.Instance.UnPause();

            AudioSource narration = null;
            Assert.True(EngineLoop.RunUntil(() =>
                (narration = MonoSingleton<AudioManager>.Instance.GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.isPlaying)) != null, 10));
            // The start time is taken once the narration is seen playing, so the wait measured at
            // 491 is the narration's own.
            float started = Time.time;
            // The tour is still paused while the narration plays, because blocking narration holds
            // it at the point.
            Assert.Equal(PathStatus.Pause, ctrl.pathStatus);
            Assert.True(narration.clip.length > 1);

            Assert.True(EngineLoop.RunUntil(() => ctrl.pathStatus == PathStatus.Play, 10));
            // The tour resumes within 0.1 s either side of the clip's length: for a 3 s clip,
            // between 2.9 and 3.1 s after it started.
            Assert.InRange(Time.time - started, narration.clip.length - 0.1f, narration.clip.length + 0.1f);
            Assert.False(narration.isPlaying);

            // The tour then goes on to the second point and ends there.
            Assert.True(EngineLoop.RunUntil(() => ctrl.pathStatus == PathStatus.Stop, 10));
            // The tour ends with the camera on the second point's camera position.
            Assert.Equal(second.GetCameraPosition(), rig.position);
        }

        [Fact]
        public void ATourPausedDuringItsBlockingNarrationGoesOnWhenResumed()
        {
            var rig = new GameObject("CameraRig").AddComponent<CameraRig>();
            var first = Point(880101, 1, new Vector3(1, 0, 2));
            var second = Point(880102, 2, new Vector3(6, 0, 2));
            var ctrl = Tour(rig, first, second);
            Singleton<PathManager>.Instance.Play(ctrl);
            Singleton<PathManager>.Instance.UnPause();
            AudioSource narration = null;
            Assert.True(EngineLoop.RunUntil(() =>
                (narration = MonoSingleton<AudioManager>.Instance.GetComponentsInChildren<AudioSource>().FirstOrDefault(s => s.isPlaying)) != null, 10));

            // Paused while the route narration plays (as a group route passes on its pause), then resumed.
            Singleton<PathManager>.Instance.Pause();
            // Pausing the tour stops its narration too; UnPause restarts that same source at once,
            // and the tour still runs through to Stop.
            Assert.False(narration.isPlaying);
            Singleton<PathManager>.Instance.UnPause();
            Assert.True(narration.isPlaying);
            // The timeout here is 20 s, twice that at 495, to cover the resumed narration and the
            // move to the second point.
            Assert.True(EngineLoop.RunUntil(() => ctrl.pathStatus == PathStatus.Stop, 20));
            Assert.Equal(second.GetCameraPosition(), rig.position);
        }

        [Fact]
        public void AViewpointTakesTheServersCodeAndARotatePointKeepsItsRoute()
        {
            var point = Point(880101, 1, Vector3.zero);
            ((XWPointController)point.controller).SetData(new XWPointBackVO { id = 880101, code = "xwd7", color = "#3CC8FF", isDisplay = 1, lng = "zh" });
            Assert.Equal("xwd7", point.code);

            var center = new RotateCenterPointModel(880102, Vector3.zero, Vector3.zero, 1600, false, 2);
            ((RotateCenterPointController)Singleton<PointManager>.Instance.CreatePoint(center)).SetCameraRoutedId(880100);
            var start = new RotateStartPointModel(880103, Vector3.zero, Vector3.zero, 1600, false, 1);
            ((RotateStartPointController)Singleton<PointManager>.Instance.CreatePoint(start)).SetCameraRoutedId(880100);
            // SetCameraRoutedId stores the route id as each rotate point's parentNetId.
            Assert.Equal(new long[] { 880100, 880100 }, new[] { center.parentNetId, start.parentNetId });
        }

        [Fact]
        public void ASavedHallReadsBackButAFileNamingAForeignTypeIsRefused()
        {
            var point = new XWPointModel("p1", "xwd1", 1, 0, 1, 0, "#FFFFFFFF", 1600, 1, 2, 0, new Vector3(1, 0, 2), Vector3.zero, false, "zh");
            point.SetNetId(880201);
            var path = new XWPathModel("tour", "", 1, 1600, 1, 1, 0, 1, null, false, "zh");
            path.SetNetId(880200);
            path.AddPoint(point);
            var files = Singleton<ExhibitionHallFileManager>.Instance;
            // The hall is serialized with no slots, one path and one point, and 880201 as the zero
            // viewpoint id.
            string json = files.Serialize(new System.Collections.Generic.List<ASlotModelBase>(), 1,
                new System.Collections.Generic.List<ABasePathModel> { path },
                new System.Collections.Generic.List<ABasePointModel> { point }, 880201, null);

            ExhibitionHallData read = null;
            // read is checked straight after this call, so Deserialize must invoke its callback
            // before it returns.
            files.Deserialize(json, data => read = data);
            var readPoint = Assert.IsType<XWPointModel>(Assert.Single(read.pathData.pointList));
            Assert.Equal(new Vector3(1, 0, 2), readPoint.position);
            Assert.Equal(880201, read.pathData.zeroXWPointNetId);
            // The path keeps point net ids, not point objects, so its list reads back as just
            // 880201.
            Assert.Equal(new long[] { 880201 }, Assert.IsType<XWPathModel>(Assert.Single(read.pathData.pathList)).pointList);

            // The file names each model type as "FullName, AssemblyName"; the point's type is
            // swapped for an unrelated framework type.
            string foreign = json.Replace(typeof(XWPointModel).FullName + ", " + typeof(XWPointModel).Assembly.GetName().Name,
                "System.IO.FileInfo, System.IO.FileSystem");
            // This check confirms the replacement happened, so the throw that follows comes from
            // the foreign type name and not from an unchanged file.
            Assert.NotEqual(json, foreign);
            Assert.Throws<JsonSerializationException>(() => files.Deserialize(foreign, data => { }));
        }
    }
}
