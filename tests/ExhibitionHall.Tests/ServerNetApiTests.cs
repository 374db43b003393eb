/*
 * Drives the mobile NetApi classes end to end against a StandInServer: sign-in and refused
 * answers, comments, likes, avatar upload, and the default site's data file and room bundles. Each
 * test gets a fresh server and a client set up in the constructor: a server registry entry,
 * NetManager initialised and an inactive GameManager. Dispose stops the server and clears the
 * statics the test set. Requests go through NetApiFactory.GetFactor and report through callbacks.
 * Ask and EngineLoop.RunUntil step frames until a callback has fired and fail the test if none
 * comes within the limit. SignIn is called by the tests that need a signed-in customer; the like
 * and site tests send their requests without it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using _Test.SyraTro;
using ExhibitionHall.Server;
using FENVALIX.Common;
using FENVALIX.ExhibitionHall;
using FENVALIX.SELVELIA.Utility;
using RALNOZA.Core.Main;
using RALNOZA.Manager.Net;
using RALNOZA.Manager.Server;
using UnityEngine;
using Xunit;

namespace ExhibitionHall.Tests
{
    /// <summary>The mobile jobs' requests, through the project's NetApi classes, against the server stand-in.</summary>
    [Collection("engine")]
    public class ServerNetApiTests : IDisposable
    {
        /// <summary>
        /// Started in the constructor and stopped in Dispose, so each test talks to its own server.
        /// </summary>
        readonly StandInServer server;

        public ServerNetApiTests()
        {
            EngineLoop.Reset();
            // QCNetManager is disposed here as well as in Dispose, so a test starts from the same
            // state even if an earlier test ended without cleaning up.
            QCNetManager.instance.Dispose();
            PageManager.Instance.PageDic.Clear();
            new GameObject("Canvas_Mobile");
            server = StandInServer.Start();
            NetworkSetting.ServerAddress = server.Address;
            // As GameManager.Start does on mobile (its Awake/Start are left out: they start the whole app).
            QCServerManager.RemoveServer(QCConfig.currentEnvironment, QCDefaults.DEFAULT);
            QCServerManager.AddServer(QCConfig.currentEnvironment, QCDefaults.DEFAULT, new QCServer(
                ExhibitionHallConst.APP_SERVER_NAME, 0, QCDefaults.PLATFORM_TYPE.NULL, "", "", true));
            _Test.SyraTro.NetManager.Instance.Init();
            var holder = new GameObject("GameManager");
            // Deactivating the holder before AddComponent is what keeps GameManager's Awake from
            // running.
            holder.SetActive(false);
            GameManager.Instance = holder.AddComponent<GameManager>();
        }

        public void Dispose()
        {
            // Teardown stops the server before disposing the network manager, then clears the
            // address, the token and the GameManager.
            server.Stop();
            QCNetManager.instance.Dispose();
            NetworkSetting.ServerAddress = null;
            ExhibitionHallNetHelper.authorization = null;
            GameManager.Instance = null;
            EngineLoop.Reset();
        }

        /// <summary>Runs a NetApi call and the frames until its callback came.</summary>
        static T Ask<T>(Action<Action<T>> call) where T : class
        {
            // got stays null until the callback runs, which is why T is limited to classes. A
            // callback that answers with null looks the same as no answer and fails with "no
            // answer".
            T got = null;
            call(r => got = r);
            Assert.True(EngineLoop.RunUntil(() => got != null, 10), "no answer");
            return got;
        }

        void SignIn()
        {
            // The token must be stored before Login is sent, so the method waits for it first.
            // Login must then answer code 0.
            NetApiFactory.GetFactor<LoginNetApi>().GetAuthorizations(r => ExhibitionHallNetHelper.authorization = r.authCode);
            Assert.True(EngineLoop.RunUntil(() => ExhibitionHallNetHelper.authorization != null, 10));
            Assert.Equal(0, Ask<QCResultVO>(a => NetApiFactory.GetFactor<LoginNetApi>().Login(server.Store.Phone, server.Store.Password, a)).code);
        }

        [Fact]
        public void SignInTiesTheTokenToTheCustomerAndAWrongPasswordShowsTheServersMessage()
        {
            NetApiFactory.GetFactor<LoginNetApi>().GetAuthorizations(r => ExhibitionHallNetHelper.authorization = r.authCode);
            // The token alone is enough for the first refusal check below.
            Assert.True(EngineLoop.RunUntil(() => !string.IsNullOrEmpty(ExhibitionHallNetHelper.authorization), 10));

            // With the token alone there is no profile: the customer api answers a code, which the helper drops silently.
            var refused = new List<int>();
            // The handler records every non-zero code the manager reports. Here it counts the
            // profile refusal and the wrong-password login, which makes 2 in all.
            QCNetManager.instance.ResponseCodeError += (req, result, desc) => refused.Add(result.code);
            CUserBackVO profile = null;
            NetApiFactory.GetFactor<CUserNetApi>().GetUserInfo(u => profile = u);
            // The wait is on the refusal rather than the profile, because the profile callback is
            // expected never to run.
            Assert.True(EngineLoop.RunUntil(() => refused.Count == 1, 10));
            Assert.Null(profile);

            // A wrong password: the login's callback never runs and the server's message pops up.
            bool answered = false;
            NetApiFactory.GetFactor<LoginNetApi>().Login(server.Store.Phone, "wrong", r => answered = true);
            // The count reaching 2 marks the wrong-password answer; the callback must still not
            // have run.
            Assert.True(EngineLoop.RunUntil(() => refused.Count == 2, 10));
            Assert.False(answered);
            // The refused login leaves the server's message in PopWinPage's text.
            Assert.Equal("账号或密码错误", PageManager.Instance.GetPage<PopWinPage>(PopWinPage.PageName).msgText.text);

            // The same token with the right password signs in, and the profile request then
            // returns the store's phone.
            Assert.Equal(0, Ask<QCResultVO>(a => NetApiFactory.GetFactor<LoginNetApi>().Login(server.Store.Phone, server.Store.Password, a)).code);
            Assert.Equal(server.Store.Phone, Ask<CUserBackVO>(a => NetApiFactory.GetFactor<CUserNetApi>().GetUserInfo(a)).phone);
        }

        [Fact]
        public void ACommentAndAReplyAreListedNextTimeUnderTheSignedInName()
        {
            // The comments are expected to be listed under the signed-in user's name, so sign-in
            // comes first.
            SignIn();
            var comments = NetApiFactory.GetFactor<CommentNetApi>();
            bool added = false;
            // The two calls pass 0 and then 1001 as the fourth argument. The second comment is
            // later found in the commentList of comment 1001, the id given there.
            comments.AddComment(501, 2, "好画，想看原作", 0, () => added = true);
            Assert.True(EngineLoop.RunUntil(() => added, 10));
            added = false;
            comments.AddComment(501, 2, "同去", 1001, () => added = true);
            Assert.True(EngineLoop.RunUntil(() => added, 10));

            var list = Ask<CommentListBackVO>(a => comments.GetCommentList(501, 2, a));
            // The test expects the newest top-level comment to come first in the list.
            Assert.Equal("好画，想看原作", list.records[0].content);
            Assert.Equal("展厅访客", list.records[0].userName);
            Assert.Contains(list.records.Single(c => c.id == 1001).commentList, r => r.content == "同去");
            // The same comment also appears in the signed-in user's own list, fetched with type 2.
            Assert.Contains(Ask<CommentListBackVO>(a => NetApiFactory.GetFactor<MyCommentNetApi>().GetMyCommentList(2, a)).records, c => c.content == "好画，想看原作");
        }

        [Fact]
        public void ALikeRaisesTheElementsCount()
        {
            var elements = NetApiFactory.GetFactor<ElementNetApi>();
            // praiseNum comes back as a string, so it is parsed before and after the like. For
            // example, "4" must become "5".
            int before = int.Parse(Ask<ElementBackVO>(a => elements.GetItem(501, a)).praiseNum);
            bool liked = false;
            // No SignIn here: the like is expected to be accepted on a client that has not signed
            // in.
            NetApiFactory.GetFactor<BaoElementNetApi>().AddElementLikeData(ElementType.Element, 501, () => liked = true);
            Assert.True(EngineLoop.RunUntil(() => liked, 10));
            Assert.Equal(before + 1, int.Parse(Ask<ElementBackVO>(a => elements.GetItem(501, a)).praiseNum));
        }

        [Fact]
        public void AnUploadedAvatarIsServedAtItsUrlAndKeptInTheProfile()
        {
            SignIn();
            // An 8x6 texture encoded to PNG gives real image bytes to upload.
            byte[] picture = new Texture2D(8, 6).EncodeToPNG();
            var result = Ask<QCResultVO>(a => NetApiFactory.GetFactor<FileNetApi>().PostFile(picture, "avatar", "me.png", a));
            // The upload answers with a url that is relative to RESOURCES_URL. It is used both to
            // download the file and as the avatar value saved below.
            string url = result.data["url"].ToString();

            // The file downloaded from that url must match the uploaded bytes exactly.
            Assert.Equal(picture, Ask<byte[]>(a => QJDownloader.LoadRawAsset(ExhibitionHallConst.RESOURCES_URL + url, a)));
            bool saved = false;
            // The fourth argument is the uploaded url. The profile fetched afterwards must carry
            // it as avatar, together with the new nickname.
            NetApiFactory.GetFactor<CUserNetApi>().UpdateUserInfo("新昵称", "me@example.com", "", url, () => saved = true);
            Assert.True(EngineLoop.RunUntil(() => saved, 10));
            var profile = Ask<CUserBackVO>(a => NetApiFactory.GetFactor<CUserNetApi>().GetUserInfo(a));
            Assert.Equal(url, profile.avatar);
            Assert.Equal("新昵称", profile.nickName);
        }

        [Fact]
        public void TheShowcaseSitesBfileAndRoomBundlesLoad()
        {
            var sites = NetApiFactory.GetFactor<SiteNetApi>();
            long siteId = 0;
            // The site id arrives through a callback, and 0 means no answer has come yet.
            sites.GetDefaultSite(id => siteId = id);
            Assert.True(EngineLoop.RunUntil(() => siteId != 0, 10));
            var site = Ask<ExhibitionHallBackVO>(a => sites.WebGetSiteBaseInfo(siteId, a));

            // The site's url points to the data file, which is downloaded and read as UTF-8 text.
            byte[] bfile = Ask<byte[]>(a => QJDownloader.LoadRawAsset(ExhibitionHallConst.RESOURCES_URL + site.url, a));
            ExhibitionHallData data = null;
            // data is used on the next lines without waiting, so the test expects Deserialize to
            // call back before it returns.
            ExhibitionHallFileManager.Instance.Deserialize(Encoding.UTF8.GetString(bfile), d => data = d);

            // Rooms of the types the pages switch on, a zero viewpoint, a tour the roaming list shows.
            var spaceTypes = Ask<SpaceTypeListVO>(a => NetApiFactory.GetFactor<SpaceNetApi>().GetSpaceTypes(a)).records;
            // Each space model is cast to SpaceSlotModel. Cast throws if any space model is of
            // another type.
            var spaces = data.GetSpaceModels().Cast<SpaceSlotModel>().ToList();
            // Exactly five rooms are expected, in this order, each matched by its spaceType id to
            // a type name from the server. Single also fails if a type id is missing or appears
            // twice.
            Assert.Equal(new[] { "展厅", "搜索", "360", "暇逛", "分类" }, spaces.Select(s => spaceTypes.Single(t => t.id == s.spaceType).name));
            // The zero viewpoint id in the path data must name an XWPointModel in the point list.
            Assert.Contains(data.pathData.pointList, p => p.netId == data.pathData.zeroXWPointNetId && p is XWPointModel);
            // At least one tour must have status 1, and every point id it lists must exist among
            // the path data's points.
            Assert.Contains(data.pathData.pathList, p => p is XWPathModel && p.status == 1 && p.pointList.All(id => data.pathData.pointList.Any(q => q.netId == id)));
            var linkTypes = Ask<CommodityTypeListVO>(a => NetApiFactory.GetFactor<TriggerNetApi>().GetCommodityTypes(a)).records;
            // Every trigger's linkType must be one of the commodity type ids the server lists.
            Assert.All(data.GetSlots().OfType<TriggerModel>(), t => Assert.Contains(linkTypes, l => l.id == t.linkType));

            // Each room's bundle holds "<name>.Prefab" with every mesh the b-file places slots on.
            foreach (var space in spaces)
            {
                // The room's name is the file name of its asset url. The bundle's prefab is looked
                // up by that name.
                string name = Path.GetFileName(space.siteModelBackVO.assetUrl);
                // UrlHelper builds the bundle url from that name with "prod" and the base address.
                // The space's version is passed along with it.
                var bundle = Ask<AssetBundle>(a => QJDownloader.LoadAssetBundle(UrlHelper.GetModelUrl(name, "prod", "https://resources.example"), space.siteModelBackVO.version, a));
                var room = bundle.LoadAsset<GameObject>(name + ".Prefab");
                // Slot paths are recorded from the scene root. Unity adds "(Clone)" to an
                // instantiated object's name. For a space with id 7 and name "roomA", the prefix
                // would be "spaceView_7/roomA(Clone)/".
                string prefix = "spaceView_" + space.id + "/" + name + "(Clone)/";
                // Panels and sub-parts store their own path in hierarchicalPath. Wall boards store
                // the path of their parent in parentPath. All three must resolve inside the
                // prefab.
                var paths = data.GetSlots(space.id).OfType<MPanelModel>().Select(m => m.hierarchicalPath)
                    .Concat(data.GetSlots(space.id).OfType<SubPartModel>().Select(m => m.hierarchicalPath))
                    .Concat(data.GetSlots(space.id).OfType<WallBoardModel>().Select(m => m.parentPath));
                Assert.All(paths, p =>
                {
                    Assert.StartsWith(prefix, p);
                    // Once the prefix is stripped, the rest of the path is looked up under the
                    // prefab root with transform.Find.
                    Assert.NotNull(room.transform.Find(p.Substring(prefix.Length)));
                });
            }
        }
    }
}
