/*
 * Exercises the Windows editor code directly through the engine loop instead of through the
 * Player's start. Each test gets a reset engine loop, network manager and page table, a fresh test
 * server registered as GameManager.Start does on Windows, and a GameManager on an inactive object;
 * Dispose resets the same shared static state. LoadHall repeats the hall load (site record,
 * b-file, spaces, slots, t-file), OpenWindowsStart walks the login and site-list pages into the
 * editor's top bar, and WithoutExceptions fails a test on any exception the program logs. The
 * tests cover the save and read-back round trip and its type refusal, page and item prefabs, the
 * model picker, roaming and viewpoint editing, slot paste and the element Excel page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using _Test.SyraTro;
using BestHTTP;
using ExhibitionHall.Server;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using Newtonsoft.Json;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Net;
using RALNOZA.Manager.Server;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>Rules of the Windows-only editor branch, through the first commit's own code.</summary>
    [Collection("engine")]
    public class WindowsBranchTests : IDisposable
    {
        /// <summary>
        /// Started anew for each test in the constructor and stopped in Dispose; tests also read
        /// and change its store directly.
        /// </summary>
        readonly StandInServer server;

        /// <summary>
        /// The engine loop, network manager and page table are reset first, so nothing left by an
        /// earlier test in the collection carries over.
        /// </summary>
        public WindowsBranchTests()
        {
            EngineLoop.Reset();
            QCNetManager.instance.Dispose();
            PageManager.Instance.PageDic.Clear();
            server = StandInServer.Start();
            // Set after the server has started, since its address is only known then; all requests
            // in the test go there.
            NetworkSetting.ServerAddress = server.Address;
            // As GameManager.Start registers the server on Windows.
            QCServerManager.AddServer(QCConfig.currentEnvironment, QCDefaults.DEFAULT,
                new QCServer(ExhibitionHallConst.SERVER_NAME, 0, QCDefaults.PLATFORM_TYPE.NULL, "", "", true));
            // A plain Canvas object for the pages that look for one by name.
            new GameObject("Canvas");
            var holder = new GameObject("GameManager");
            // The holder is deactivated before AddComponent so GameManager's Awake does not run;
            // the tests call the parts they need themselves.
            holder.SetActive(false);
            GameManager.Instance = holder.AddComponent<GameManager>();
        }

        public void Dispose()
        {
            SlotManager.Instance.ClearAll();
            // Cleared because APastedSlotGetsNewIdsUnderItsNewParent fills this static list.
            ExhibitionHallConst.COMMODITY_TYPE_LIST = null;
            QCNetManager.instance.Dispose();
            NetworkSetting.ServerAddress = null;
            GameManager.Instance = null;
            server.Stop();
            EngineLoop.Reset();
        }

        /// <summary>MineExhibitionHallWin's load: the site record, its b-file, the spaces, then the slots, points and paths.</summary>
        static ExhibitionHallData LoadHall(long siteId)
        {
            // The site info request is queued, and its data is turned into the current hall
            // record; the wait fails the test if it takes more than 10 seconds.
            var request = new QCNetRequest { api = "privenia/v1/site/base/info", httpMethods = HTTPMethods.Get };
            request.AddData("id", siteId);
            request.OnRequestCompleted = (req, res, json) =>
                GameManager.Instance.currentExhibitionHall = ExhibitionHallBackVO.Deserialize(JsonConvert.SerializeObject(res.data));
            QCNetManager.instance.Add(request);
            Assert.True(EngineLoop.RunUntil(() => GameManager.Instance.currentExhibitionHall != null, 10));

            // NewData prepares the hall data before the b-file is read into it.
            Singleton<ExhibitionHallFileManager>.Instance.NewData();
            int spaces = 0;
            bool loaded = false;
            Action<object> onSpace = o =>
            {
                // Counts space load-done notifications with a pre-increment: with three spaces,
                // the first two calls return and the third loads the slots and then the t-file,
                // whose callback sets loaded.
                if (++spaces < ExhibitionHallFileManager.Instance.exhibitionHallData.GetSpaceModels().Count) return;
                SlotManager.Instance.LoadSlotIntoScene(ExhibitionHallFileManager.Instance.exhibitionHallData.GetSlots());
                Singleton<ExhibitionHallHelper>.Instance.LoadTfile(() => loaded = true);
            };
            NotificationCenter.Instance.AddListener(SpaceSlotView.ON_SPACE_LOAD_DONE, onSpace);
            // The b-file is fetched from the resources URL plus the site's own url, and its bytes
            // go to LoadBfile; a download error fails the test.
            QJDownloader.LoadRawAsset<byte[]>(ExhibitionHallConst.RESOURCES_URL + GameManager.Instance.currentExhibitionHall.url,
                bytes => Singleton<ExhibitionHallHelper>.Instance.LoadBfile(bytes), error => Assert.Fail(error), null);
            Assert.True(EngineLoop.RunUntil(() => loaded, 20));
            // The listener is removed so it cannot react to space loads in later tests.
            NotificationCenter.Instance.RemoveListener(SpaceSlotView.ON_SPACE_LOAD_DONE, onSpace);
            return ExhibitionHallFileManager.Instance.exhibitionHallData;
        }

        [Fact]
        public void ASavedHallReadsBackWithTheSameSlotsPointsAndPaths()
        {
            var loaded = LoadHall(1);
            // Slots and points are compared as sorted JSON strings, so their order doesn't matter;
            // paths keep their order, so path order is checked too.
            var slots = loaded.GetSlots().Select(Json).OrderBy(s => s).ToList();
            // Serialize stores into loaded.pathData in place, so what was loaded is kept aside first.
            var points = loaded.pathData.pointList.Select(Json).OrderBy(s => s).ToList();
            var paths = loaded.pathData.pathList.Select(Json).ToList();
            long zero = loaded.pathData.zeroXWPointNetId;

            // ConfirmCompleteMeditor.UploadBFile: what the scene holds now, as the managers give it.
            string saved = Singleton<ExhibitionHallFileManager>.Instance.Serialize(
                SlotManager.Instance.GetAllSlotModels(),
                GameManager.Instance.lightIntensity,
                Singleton<PathManager>.Instance.GetModels<ABasePathModel>(),
                Singleton<PointManager>.Instance.GetModels<ABasePointModel>(),
                Singleton<PointManager>.Instance.zeroXWPointNetId,
                GameManager.Instance.settingData);

            ExhibitionHallData read = null;
            // read is assigned in the callback and checked right after, so the callback has run by
            // the time Deserialize returns.
            Singleton<ExhibitionHallFileManager>.Instance.Deserialize(saved, data => read = data);
            Assert.Equal(slots, read.GetSlots().Select(Json).OrderBy(s => s).ToList());
            Assert.Equal(points, read.pathData.pointList.Select(Json).OrderBy(s => s));
            Assert.Equal(paths, read.pathData.pathList.Select(Json));
            Assert.Equal(zero, read.pathData.zeroXWPointNetId);

            // A type outside the allowed list, even deep inside a slot, is refused before anything is built.
            var doc = Newtonsoft.Json.Linq.JObject.Parse(saved);
            // The first slot whose imageVo is an object gets its "$type" replaced with a
            // file-system type name.
            doc["slotData"]["slotList"].First(s => s["imageVo"] is Newtonsoft.Json.Linq.JObject)["imageVo"]["$type"] = "System.IO.FileInfo, System.IO.FileSystem";
            Assert.Throws<JsonSerializationException>(() => Singleton<ExhibitionHallFileManager>.Instance.Deserialize(doc.ToString(), data => { }));
        }

        /// <summary>
        /// Models are compared by their JSON form, so the checks need no equality members on them.
        /// </summary>
        static string Json(object model) => JsonConvert.SerializeObject(model);

        /// <summary>Runs the steps and fails on any exception the program logged meanwhile (a page or item that throws).</summary>
        static void WithoutExceptions(Action<List<string>> steps)
        {
            // The list is handed to the steps so they can add failures of their own, as the item
            // loop does.
            var failures = new List<string>();
            Action<string, string> onLog = (level, text) => { if (level == "Exception") failures.Add(text); };
            // The handler is removed in finally, so a failing step leaves no hook for later tests.
            Debug.logged += onLog;
            try { steps(failures); }
            finally { Debug.logged -= onLog; }
            // The message lists every collected failure, one per line.
            Assert.True(failures.Count == 0, string.Join("\n", failures));
        }

        [Fact]
        public void TheWindowsPagesAndItemsWakeWithTheirParts() => WithoutExceptions(failures =>
        {
            // Canvas_Mobile is the parent for every page and item created below.
            var canvas = new GameObject("Canvas_Mobile").transform;
            foreach (string page in new[] { EditTextPage.PageName, EditImgPage.PageName, PanoramaSettingPage.PageName, PanoramaLinkSettingPage.PageName, RecordVideoPage.PageName,
                ImgBackPage.PageName, YFileListPage.PageName, VfileListPage.PageName })
                UnityEngine.Object.Instantiate(Resources.Load<BasePage>(page), canvas);
            foreach (string item in new[] { "Items/ExhibitionHallItem", ImgBackItem.PrefabName, SetSortPageItem.PrefabName, "Items/PanoramLinkSphereItem", "Items/VfileItem",
                YFileBackItem.PrefabName, VR360ImageItem.PrefabName, SceneImgBackItem.PrefabName, "Items/HideImgBackItem", GoodsModelPageItem.PrefabName,
                ElementDetailImg.Name, ElementSaleImg.Name, ElementSaleImgItem.Name, ViewImg.PrefabName, "Items/RoamingPathItem",
                PanoramSettingPageImageListItem.PrefabName, PanoramaLinkListItem.PrefabName })
            {
                // Each item is loaded through the pool on its own; a failure is recorded with the
                // item's name and the loop goes on.
                try { PoolManager.Instance.LoadItem<Transform>(item).SetParent(canvas); }
                catch (Exception e) { failures.Add(item + ": " + e.Message); }
            }
            // One frame lets Start and the first Update of each page and item run and log their
            // exceptions.
            EngineLoop.Step();
        });

        [Fact]
        public void TheModelPickerListsTheModelsOfTheOwnerItsToggleNames() => WithoutExceptions(failures =>
        {
            var models = server.Store.Table("goodsModel");
            // The first model is marked as the user's own, so only it is listed while the
            // ownership toggle is on.
            models[0]["type"] = "user";
            foreach (string code in new[] { "GM002", "GM003" })
                models.Add(new Newtonsoft.Json.Linq.JObject { ["id"] = models.Count + 1, ["modelCode"] = code, ["slotCode"] = "GD000001A0", ["type"] = "public",
                    ["assetUrl"] = "model/M2GD000001A00001", ["modelTbnailUrl"] = "img/thumb.png" });
            new GameObject("Canvas_Mobile");
            var page = PageManager.Instance.LoadPage<VfileListPage>(VfileListPage.PageName);
            // Reads the names shown on the listed items, sorted so the comparison doesn't depend
            // on list order.
            string[] Listed() => page.listParent.GetComponentsInChildren<VfileItem>().Select(i => i.GetComponentInChildren<UnityEngine.UI.Text>().text).OrderBy(c => c).ToArray();
            // Waits for both a filled list and no running request, so the list is the finished
            // answer.
            Assert.True(EngineLoop.RunUntil(() => Listed().Length > 0 && !QCNetManager.instance.isRunning, 10), string.Join("\n", failures));
            Assert.Equal(new[] { "GM001" }, Listed());
            // The ownership toggle switched off lists the public models.
            page.myVfileToggle.isOn = true;
            Assert.True(UserInput.Click(page.myVfileToggle.gameObject));
            // The list changing from a single entry marks the new answer.
            Assert.True(EngineLoop.RunUntil(() => Listed().Length != 1 && !QCNetManager.instance.isRunning, 10), string.Join("\n", failures));
            Assert.Equal(new[] { "GM002", "GM003" }, Listed());
        });

        /// <summary>GameManager.Start's Windows branch and the user's part: log in, pick the seeded site in StartPage's list, edit it.</summary>
        TopBarPage OpenWindowsStart(List<string> failures)
        {
            // Tagged MainCamera so that Camera.main finds it.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("Canvas_Mobile"); // PageManager's parent while IsMobilePlat stays true
            GameManager.Instance.myLight = new GameObject("Directional Light").AddComponent<Light>(); // as GameManager.Awake finds it
            new GameObject("ExcelManager").AddComponent<ExcelManager>();
            GameManager.Instance.InitCamera();
            _Test.SyraTro.NetManager.Instance.Init();
            // Authorization codes are fetched first and kept in ExhibitionHallNetHelper before the
            // login page is loaded.
            NetApiFactory.GetFactor<LoginNetApi>().GetAuthorizations(result =>
            {
                ExhibitionHallNetHelper.authorization = result.authCode;
                PageManager.Instance.LoadPage(LoginPage.PageName, "");
            });
            Assert.True(EngineLoop.RunUntil(() => PageManager.Instance.PageDic.ContainsKey(LoginPage.PageName), 10));
            // One more frame lets the login page set itself up before its fields are used.
            EngineLoop.Step();
            var login = (LoginPage)PageManager.Instance.PageDic[LoginPage.PageName];
            // The phone and password are the ones the server's store holds, so the login succeeds.
            Assert.True(UserInput.Type(login.accountInput.gameObject, server.Store.Phone));
            Assert.True(UserInput.Type(login.pwdInpt.gameObject, server.Store.Password));
            Assert.True(UserInput.Click(login.loginBtn.gameObject));

            ExhibitionHallItem site = null;
            // Waits for site 1 in StartPage's list and for all requests to finish, so the list is
            // complete before it is clicked.
            Assert.True(EngineLoop.RunUntil(() => (site = UnityEngine.Object.FindObjectsOfType<ExhibitionHallItem>().FirstOrDefault(i => i.exhibitionHallVO?.id == 1)) != null
                && !QCNetManager.instance.isRunning, 10), string.Join("\n", failures));
            var start = (StartPage)PageManager.Instance.PageDic[StartPage.PageName];
            // Clicking the item makes it the list's current selection, which the edit button then
            // acts on.
            Assert.True(UserInput.Click(site.gameObject));
            Assert.Same(site, start.mineWin.currentSelect);
            Assert.True(UserInput.Click(start.editSiteBtn.gameObject));
            // Editing loads the hall, hence the longer wait; it ends with the top bar shown and
            // the start page hidden.
            Assert.True(EngineLoop.RunUntil(() => PageManager.Instance.PageDic.TryGetValue(TopBarPage.PageName, out var bar) && bar.gameObject.activeSelf
                && !start.gameObject.activeSelf, 20), string.Join("\n", failures));
            return (TopBarPage)PageManager.Instance.PageDic[TopBarPage.PageName];
        }

        [Fact]
        public void TheWindowsStartLogsInListsTheSitesAndLoadsOneIntoTheTopBar() => WithoutExceptions(failures =>
        {
            var bar = OpenWindowsStart(failures);
            // The top bar shows the name the store holds for site 1.
            Assert.Equal((string)server.Store.Find("site", "id", "1")["name"], bar.siteName.text);
        });

        [Fact]
        public void TheRoamingEditorsPreviewStepsThroughThePathsPoints() => WithoutExceptions(failures =>
        {
            Assert.True(UserInput.Click(OpenWindowsStart(failures).cameraRoaingEditBtn.gameObject));
            var page = (RoamingEditPage)PageManager.Instance.PageDic[RoamingEditPage.PageName];
            Assert.True(UserInput.Click(page.createPathBtn.gameObject));
            // Creating a path selects the new path once the server has answered.
            Assert.True(EngineLoop.RunUntil(() => page.selectedPathModel != null, 10), string.Join("\n", failures));
            // Two points, added from the top view where the camera stands.
            foreach (var at in new[] { new Vector3(0, 10, -3), new Vector3(1, 10, -2) })
            {
                // The count is taken before each add so the wait can look for exactly one more
                // point.
                int count = page.selectedPathModel.pointList.Count;
                // The camera is moved first, since a point is added where the camera stands.
                GameManager.Instance.cameraRig.MoveTo(at);
                Assert.True(UserInput.Click(page.addPointBtn.gameObject));
                Assert.True(EngineLoop.RunUntil(() => page.selectedPathModel.pointList.Count == count + 1, 10), string.Join("\n", failures));
            }
            // The path keeps point ids; they are turned into point models here.
            var points = page.selectedPathModel.pointList.Select(id => Singleton<PointManager>.Instance.GetPointModel<RoamingPointModel>(id)).ToList();
            // Clicking a point's view in the scene selects it in the page.
            Assert.True(UserInput.Click(points[0].controller.view.gameObject));
            Assert.Same(points[0], page.selectedPointModel);
            // A cleared height field saves the point with the height it had.
            string height = points[0].cameraHeight.ToString();
            // The height must not be 0, so saving a cleared field as 0 would show up as a
            // different value.
            Assert.NotEqual("0", height);
            bool saved = false;
            // The server's log hook sets saved when the point update request arrives.
            server.Log = line => { if (line.Contains("node/update")) saved = true; };
            EngineLoop.Step();
            Assert.True(UserInput.Type(page.roamingPointEditWin.heightInput.gameObject, ""));
            Assert.True(UserInput.Click(page.roamingPointEditWin.saveDataBtn.gameObject));
            Assert.True(EngineLoop.RunUntil(() => saved, 10), string.Join("\n", failures));
            // The stored height equals the one the point had before the field was cleared.
            Assert.Equal(height, (string)server.Store.Find("roamingPoint", "id", points[0].netId.ToString())["cameraHeight"]);
            Assert.True(UserInput.Click(page.previewPointBtn.gameObject));
            EngineLoop.Step();
            // Preview starts at the first of the two points.
            Assert.Equal("1/2", page.roamingPreviewPointWin.curIndexText.text);

            Assert.True(UserInput.Click(page.nextPreviewPointBtn.gameObject));
            Assert.Equal("2/2", page.roamingPreviewPointWin.curIndexText.text);
            // Moving to the next point also moves the camera rig to that point's position.
            Assert.True(EngineLoop.RunUntil(() => Vector3.Distance(GameManager.Instance.cameraRig.position, points[1].position) < 0.01f, 10));
            Assert.True(UserInput.Click(page.prevPreviewPointBtn.gameObject));
            Assert.Equal("1/2", page.roamingPreviewPointWin.curIndexText.text);
        });

        [Fact]
        public void TheViewpointEditorOpensAgainWithNothingSelectedToDelete() => WithoutExceptions(failures =>
        {
            var bar = OpenWindowsStart(failures);
            // Clicks on scene objects go through SelectObjectManager, so it is created before any
            // point is clicked.
            new GameObject("SelectObjectManager").AddComponent<SelectObjectManager>(); // on the scene's GameManager object, as the Player builds it
            Assert.True(UserInput.Click(bar.xwPointEditBtn.gameObject));
            var page = (XWPointEditPage)PageManager.Instance.PageDic[XWPointEditPage.PageName];
            EngineLoop.Step();
            // Viewpoint 702 is one of the hall's viewpoints.
            var point = Singleton<PointManager>.Instance.GetPointController<XWPointController>(702);
            Assert.True(UserInput.Click(point.GetView<XWPointView>().xwPointPartical.gameObject));
            Assert.Same(point, page.selectedPointCtrl);
            // Closed with the point selected and opened again: Delete (and its confirm, if asked) removes nothing.
            Assert.True(UserInput.Click(page.closeBtn.gameObject));
            Assert.True(UserInput.Click(bar.xwPointEditBtn.gameObject));
            EngineLoop.Step();
            UserInput.Click(page.deletePointBtn.gameObject);
            EngineLoop.Step();
            // Confirms the pop-up only if Delete asked for one.
            if (PageManager.Instance.PageDic.TryGetValue(PopWinPage.PageName, out var pop) && pop.gameObject.activeSelf)
                UserInput.Click(((PopWinPage)pop).confirmBtn.gameObject);
            // Any delete request is given time to reach the server before the check.
            EngineLoop.RunUntil(() => !QCNetManager.instance.isRunning, 5);
            // kept is worked out before the page is closed, and the assertion comes after, so the
            // page is closed even when the check fails.
            bool kept = Singleton<PointManager>.Instance.GetPointController<XWPointController>(702) != null && server.Store.Find("xwPoint", "id", "702") != null;
            Assert.True(UserInput.Click(page.closeBtn.gameObject)); // its scene-click listeners go with it
            Assert.True(kept, "the earlier selected, hidden viewpoint was deleted");
        });

        [Fact]
        public void APastedSlotGetsNewIdsUnderItsNewParent()
        {
            // The hall is loaded first so its slots are in the scene to copy.
            LoadHall(1);
            // LoginPage keeps the trigger types, which adding a trigger looks up.
            ExhibitionHallConst.COMMODITY_TYPE_LIST = null;
            // The list is filled from the server as the login page does, and the wait holds until
            // it arrives.
            NetApiFactory.GetFactor<TriggerNetApi>().GetCommodityTypes(types => ExhibitionHallConst.COMMODITY_TYPE_LIST = types);
            Assert.True(EngineLoop.RunUntil(() => ExhibitionHallConst.COMMODITY_TYPE_LIST != null, 10));
            var copyMgr = Singleton<ExhibitionHallHelper>.Instance.copyMgr;
            // Picks the first image slot with an image child that has at least one trigger, so the
            // paste has triggers to copy.
            var slot = SlotManager.Instance.GetSlotControllers<ImageSlotController>()
                .First(c => SlotManager.Instance.GetSlotControllersByParentId<QJImageSlotController>(c.id)
                    .Any(q => SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(q.id).Count > 0));
            // Single also checks that the slot holds exactly one image child.
            var image = SlotManager.Instance.GetSlotControllersByParentId<QJImageSlotController>(slot.id).Single().GetModel<QJImageModel>();
            int triggers = SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(image.id).Count;
            // The target wall is another sub-part in the same space, not the slot's own parent,
            // with a name starting "W_".
            var wall = SlotManager.Instance.GetSlotControllers<SubPartSlotController>().Select(c => c.GetModel<SubPartModel>())
                .First(m => m.id != slot.model.parentId && m.spaceId == slot.model.spaceId && m.gameObject.name.StartsWith("W_"));

            // RightEditSlotPage's copy, then RightEditMeshPage's paste onto a wall.
            copyMgr.ClearData();
            copyMgr.CopyImgSlot(slot.GetModel<ImageSlotModel>());
            Assert.True(copyMgr.CopyImageSlotModelSuccess());
            Assert.True(copyMgr.CopyQJImageModelSuccess());
            copyMgr.PasteImageSlot(wall);

            // Exactly one image slot of the same size must sit under the wall after the paste.
            var pasted = Assert.Single(SlotManager.Instance.GetSlotControllersByParentId<ImageSlotController>(wall.id), c => c.model.size == slot.model.size);
            Assert.NotEqual(slot.id, pasted.id);
            Assert.Equal(AttachType.wall, pasted.model.parentType);
            QJImageSlotController pastedImage = null;
            // The image child and its triggers of the pasted slot arrive later, so the wait covers
            // both, up to the original trigger count.
            Assert.True(EngineLoop.RunUntil(() => (pastedImage = SlotManager.Instance.GetSlotControllersByParentId<QJImageSlotController>(pasted.id).SingleOrDefault()) != null
                && SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(pastedImage.id).Count == triggers, 10));
            Assert.NotEqual(image.id, pastedImage.id);
            Assert.Equal(image.imageVo.url, pastedImage.GetModel<QJImageModel>().imageVo.url);
            // No pasted trigger id may match an id under the original image.
            Assert.All(SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(pastedImage.id),
                t => Assert.Null(SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(image.id).Find(o => o.id == t.id)));
            // The originals stay where they were.
            Assert.Equal(triggers, SlotManager.Instance.GetSlotControllersByParentId<TriggerSlotController>(image.id).Count);
        }

        [Fact]
        public void ADesktopElementPageShowsTheNamedSheetsEntries()
        {
            // Only the two Excel paths are set; the page reads them from the current hall.
            GameManager.Instance.currentExhibitionHall = new ExhibitionHallBackVO
            {
                elementExcel = "xlsx/element.xlsx", elementSaleExcel = "xlsx/elementSale.xlsx"
            };
            // The page's sheet reads go through ExcelManager.
            new GameObject("ExcelManager").AddComponent<ExcelManager>();
            var page = UnityEngine.Object.Instantiate(Resources.Load<ElementSalePage>("ElementSalePage"));

            // ElementSalePage.Show asks for both sheets at once; each answer lands in its own half.
            var element = new ElementBackVO { id = 501 };
            // Both sheets are requested back to back, and the text is only checked once both
            // halves have arrived.
            page.GetSaleExcelInfo(element);
            page.GetElementExcelInfo(element);
            Assert.True(EngineLoop.RunUntil(() => page.excelInfoText.text.Contains("作者") && page.excelInfoText.text.Contains("售价说明"), 10));
            // The sale sheet's entries come first, then the element sheet's, each as a name line
            // followed by its value.
            Assert.Equal("售价说明 : \n含装裱\n\n作者 : \n佚名\n年代 : \n明代\n", page.excelInfoText.text);

            // A later row is found by its id too.
            element = new ElementBackVO { id = 502 };
            page.GetSaleExcelInfo(element);
            page.GetElementExcelInfo(element);
            // The text is passed as the failure message so a wrong row shows what was read.
            Assert.True(EngineLoop.RunUntil(() => page.excelInfoText.text.Contains("不含装裱") && page.excelInfoText.text.Contains("清代"), 10), page.excelInfoText.text);
            Assert.Equal("售价说明 : \n不含装裱\n\n作者 : \n佚名\n年代 : \n清代\n", page.excelInfoText.text);
        }
    }
}
