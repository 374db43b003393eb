// Part of the server stand-in: the api table (api path -> operation on the store) and the operations.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExhibitionHall.Server
{
    internal static class Routes
    {
        // "<api> <op>[:table[:arg=field]]". Generic ops: list (filtered by the args that name a field of
        // the table's rows, then to the rows of the x-local language where there are any, paged by
        // page/limit), get (one row by id, or by arg=field), add, update, remove (id/data, or records
        // for a batch). The rest are named below.
        private static readonly string[] Table =
        {
            "user/v1/authtoken/check auth",
            "open/user/v1/login/phone login", "user/v1/customer/login/phone login", "user/v1/customer/login/email login",
            "user/v1/info/get login", "user/v1/customer/login/validate loginCode",
            "user/v1/customer/login/send/message sendCode", "user/v1/customer/login/send/retrieve/message sendCode",
            "user/v1/customer/login/retrieve/password retrievePassword", "user/v1/customer/login/set/password setPassword",
            "user/v1/customer/register/phone register", "user/v1/customer/register/email register",
            "user/v1/customer/info/get me", "user/v1/customer/info/update meUpdate", "user/v1/customer/info/login/out logout",
            "privenia/v1/siteinitparam/get siteInitParam", "common/v1/app/version/get appVersion",
            "common/v1/file/upload upload", "common/v1/text/to/audio/translate tts", "privenia/v1/element/price/audio/url priceAudio",
            "common/v1/site/type/list list:siteType", "common/v1/space/type/list list:spaceType", "common/v1/trigger/type/list/all list:triggerType",
            "common/v1/goods/collect/list list:goods", "common/v1/goods/collect/list/random random:goods",
            "kwhy/v1/site/get/gram/site defaultSite",
            "kwhy/v1/site/base/info get:site", "privenia/v1/site/view/info get:site", "privenia/v1/site/base/info get:site", "privenia/v1/site/info get:site",
            "privenia/v1/site/init add:site", "privenia/v1/site/update update:site", "privenia/v1/site/viewable/update update:site", "privenia/v1/site/clean remove:site", "privenia/v1/site/remove remove:site",
            "privenia/v1/site/list list:site", "privenia/v1/site/list/mine mine:site", "privenia/v1/site/list/customer list:site", "privenia/v1/site/list/scene list:site",
            "kwhy/v1/site/favor/add favorAdd", "kwhy/v1/site/favor/remove favorRemove", "kwhy/v1/site/favor/get favorGet", "kwhy/v1/site/favor/page mine:favor",
            "kwhy/v1/site/comment/page commentPage", "kwhy/v1/site/comment/add commentAdd", "kwhy/v1/site/comment/my/commented mine:comment",
            "kwhy/v1/praise/add praise",
            "kwhy/v1/element/info/get get:element", "open/kwhy/v1/element/statistic/update get:element:elementId=id",
            "kwhy/v1/unit/gram/page list:unitGram", "kwhy/v1/unit/gram/list/random random:unitGram",
            "kwhy/v1/unit/gram/get get:unitGram:unitId=unitId", "kwhy/v1/unit/gram/get/info get:unitGram",
            "kwhy/v1/unit/owner/add ownerAdd", "kwhy/v1/unit/owner/page/my mine:unitOwner", "kwhy/v1/unit/owner/get get:unitOwner:ownerUnitId=id",
            "privenia/v1/element/currency/list list:currency", "privenia/v1/sitelng/support/list list:language",
            "privenia/v1/element/get elementGet", "privenia/v1/element/list list:element", "privenia/v1/element/list/free/time list:element",
            "privenia/v1/element/image/list list:elementImage",
            "privenia/v1/hidden/image/list list:hiddenImage", "privenia/v1/hidden/image/get get:hiddenImage",
            "privenia/v1/view/image/list list:viewImage", "privenia/v1/view/image/get get:viewImage", "privenia/v1/view/image/add add:viewImage",
            "privenia/v1/view/image/update update:viewImage", "privenia/v1/view/image/remove remove:viewImage",
            "privenia/v1/image/list list:siteImage", "privenia/v1/image/get get:siteImage", "privenia/v1/image/add add:siteImage",
            "privenia/v1/image/update update:siteImage", "privenia/v1/image/remove remove:siteImage", "privenia/v1/image/remove/list remove:siteImage",
            "privenia/v1/image/update/batch/sort sort:siteImage", "privenia/v1/image/element/add update:siteImage",
            "privenia/v1/image/panorama/get get:panorama", "privenia/v1/image/panorama/list list:panorama", "privenia/v1/image/panorama/update update:panorama",
            "privenia/v1/image/panorama/link/list list:panoramaLink:id=panoramaImageId", "privenia/v1/image/panorama/link/update update:panoramaLink",
            "privenia/v1/panorama/anchor/add add:anchor", "privenia/v1/panorama/anchor/update update:anchor",
            "privenia/v1/space/get/scene/site/id list:space", "privenia/v1/space/get get:space", "privenia/v1/space/add add:space",
            "privenia/v1/space/update update:space", "privenia/v1/space/remove remove:space",
            "privenia/v1/panel/get/scene/space/id list:panel", "privenia/v1/panel/get get:panel", "privenia/v1/panel/add add:panel",
            "privenia/v1/panel/add/list addList:panel", "privenia/v1/panel/update update:panel", "privenia/v1/panel/remove remove:panel",
            "privenia/v1/panel/update/batch/sort sort:panel",
            "privenia/v1/text/get/scene/text list:text", "privenia/v1/text/add add:text", "privenia/v1/text/update update:text",
            "privenia/v1/text/remove remove:text", "privenia/v1/text/remove/list remove:text",
            "privenia/v1/trigger/list/back list:trigger", "privenia/v1/trigger/info get:trigger:triggerId=id", "privenia/v1/trigger/add add:trigger",
            "privenia/v1/trigger/update update:trigger", "privenia/v1/trigger/remove remove:trigger",
            "privenia/v1/node/camera/list list:xwPoint", "privenia/v1/node/camera/get get:xwPoint", "privenia/v1/node/camera/add add:xwPoint",
            "privenia/v1/node/camera/update update:xwPoint", "privenia/v1/node/camera/remove remove:xwPoint",
            "privenia/v1/route/camera/list list:xwPath", "privenia/v1/route/camera/get get:xwPath", "privenia/v1/route/camera/add add:xwPath",
            "privenia/v1/route/camera/update update:xwPath", "privenia/v1/route/camera/remove remove:xwPath",
            "privenia/v1/route/camera/node/ref/add nodeRefAdd", "privenia/v1/route/camera/node/ref/remove nodeRefRemove",
            "privenia/v1/node/list list:roamingPoint", "privenia/v1/node/get get:roamingPoint", "privenia/v1/node/add add:roamingPoint",
            "privenia/v1/node/update update:roamingPoint", "privenia/v1/node/remove remove:roamingPoint",
            "privenia/v1/route/list list:roamingPath", "privenia/v1/route/get get:roamingPath", "privenia/v1/route/add add:roamingPath",
            "privenia/v1/route/update update:roamingPath", "privenia/v1/route/remove remove:roamingPath",
            "privenia/v1/route/rotate/list list:rotatePath", "privenia/v1/route/rotate/get get:rotatePath", "privenia/v1/route/rotate/add add:rotatePath",
            "privenia/v1/route/rotate/update update:rotatePath", "privenia/v1/route/rotate/remove remove:rotatePath",
            "privenia/v1/route/group/list list:groupPath", "privenia/v1/route/group/get get:groupPath", "privenia/v1/route/group/add add:groupPath",
            "privenia/v1/route/group/update update:groupPath", "privenia/v1/route/group/remove remove:groupPath",
            "privenia/v1/route/group/item/list list:groupPathItem", "privenia/v1/route/group/item/add add:groupPathItem",
            "privenia/v1/route/group/item/update update:groupPathItem", "privenia/v1/route/group/item/remove remove:groupPathItem",
            "privenia/v1/audio/list list:audio", "privenia/v1/audio/get get:audio", "privenia/v1/audio/add add:audio",
            "privenia/v1/audio/update update:audio", "privenia/v1/audio/remove remove:audio", "privenia/v1/audio/batch/remove remove:audio",
            "privenia/v1/public/audio/list list:publicAudio", "privenia/op/v1/public/audio/get get:publicAudio", "privenia/op/v1/audio/get get:publicAudio",
            "privenia/op/v1/audio/add add:publicAudio", "privenia/op/v1/audio/update update:publicAudio", "privenia/op/v1/audio/remove remove:publicAudio",
            "privenia/v1/kwaimage/list list:kwaImage", "privenia/v1/kwaimage/get get:kwaImage", "privenia/v1/kwaimage/add add:kwaImage",
            "privenia/v1/kwaimage/update update:kwaImage", "privenia/v1/kwaimage/remove remove:kwaImage", "privenia/v1/kwaimage/batch/remove remove:kwaImage",
            "privenia/v1/public/image/list list:publicImage", "privenia/v1/kwaiimagefolder/list list:imageFolder",
            "privenia/v1/doc/list list:doc", "privenia/v1/doc/get get:doc", "privenia/v1/yfile/list list:yfile",
            "goods/v1/model/get modelGet", "goods/v1/model/list list:goodsModel", "goods/v1/model/info get:goodsModel:modelCode=modelCode",
            "activity/v1/bless/video/list list:video", "activity/v1/bless/video/type/list/show list:videoType",
            "space/v1/house/vfile/category/list list:searchCategory", "space/v1/house/vfile/category/search list:searchCondition",
            "space/v1/vfile/data/list vfileSearch", "space/v1/vfile/data/info vfileInfo",
            "space/v1/vfile/data/choose vfileChoose", "space/v1/vfile/data/choose/data vfileChosen",
            "space/v1/vfile/list list:vfile", "space/v1/vfile/info get:vfile:vfileId=id", "space/v1/vtype/list/all list:vfileType",
            "space/v1/vfile/type/code/list list:vfile:typeCode=typeCode",
        };

        private static readonly HashSet<string> NotFilters = new HashSet<string> { "page", "limit" };

        public static Dictionary<string, Func<Call, JToken>> Build(Store store)
        {
            var ops = new Ops(store);
            var routes = new Dictionary<string, Func<Call, JToken>>();
            foreach (string line in Table)
            {
                string[] parts = line.Split(' ');
                string[] op = parts[1].Split(':');
                string table = op.Length > 1 ? op[1] : null;
                string[] map = op.Length > 2 ? op[2].Split('=') : null;
                string arg = map?[0] ?? "id", field = map?[1] ?? "id";
                Func<Call, JToken> f;
                switch (op[0])
                {
                    case "list": f = c => ops.List(c, store.Rows(table), map); break;
                    case "mine": f = c => ops.Mine(c, table); break;
                    case "random": f = c => ops.Random(c, table); break;
                    case "get": f = c => ops.Get(c, table, arg, field); break;
                    case "add": f = c => ops.Add(c, table); break;
                    case "addList": f = c => ops.AddList(c, table); break;
                    case "update": f = c => ops.Update(c, table); break;
                    case "sort": f = c => ops.Sort(c, table); break;
                    case "remove": f = c => ops.Remove(c, table); break;
                    default:
                        var m = typeof(Ops).GetMethod(char.ToUpper(op[0][0]) + op[0].Substring(1)) ?? throw new InvalidOperationException("no op " + op[0]);
                        f = c => (JToken)m.Invoke(ops, new object[] { c });
                        break;
                }
                routes[parts[0]] = c =>
                {
                    try { return f(c); }
                    catch (System.Reflection.TargetInvocationException e) when (e.InnerException is ApiError) { throw e.InnerException; }
                };
            }
            return routes;
        }

        /// <summary>The operations, each answering the reply's data.</summary>
        public sealed class Ops
        {
            private readonly Store s;
            private readonly Random random = new Random(7);
            private readonly Dictionary<string, string> chosen = new Dictionary<string, string>();

            public Ops(Store store) { s = store; }

            public JObject List(Call c, IEnumerable<JObject> rows, string[] map = null)
            {
                var list = rows.ToList();
                foreach (var p in c.Args.Properties())
                {
                    string value = p.Value.Type == JTokenType.Null ? "" : p.Value.ToString();
                    string key = map != null && p.Name == map[0] ? map[1] : p.Name;
                    if (NotFilters.Contains(p.Name) || value == "" || !list.Any(r => r[key] != null)) continue;
                    list = list.Where(r => r[key] != null && r[key].ToString() == value).ToList();
                }
                var ofLng = list.Where(r => c.Lng != null && r["lng"]?.ToString() == c.Lng).ToList();
                if (ofLng.Count > 0) list = ofLng;
                return Page(c, list);
            }

            private static JObject Page(Call c, List<JObject> list)
            {
                int page = Math.Max(1, c.I("page", 1));
                int limit = c.I("limit", 0);
                if (limit <= 0) limit = Math.Max(1, list.Count);
                var records = new JArray(list.Skip((page - 1) * limit).Take(limit));
                return new JObject
                {
                    ["records"] = records, ["total"] = list.Count, ["size"] = limit, ["current"] = page,
                    ["pages"] = (list.Count + limit - 1) / limit, ["searchCount"] = true,
                };
            }

            /// <summary>The signed-in customer's rows of the table.</summary>
            public JObject Mine(Call c, string table)
            {
                string me = s.NeedCustomer(c)["id"].ToString();
                return List(c, s.Rows(table).Where(r => r["userId"]?.ToString() == me));
            }

            public JObject Random(Call c, string table)
            {
                var rows = s.Rows(table).OrderBy(_ => random.Next()).Take(Math.Max(1, c.I("limit", 10))).ToList();
                return Page(new Call(c.Api, (JObject)null), rows);
            }

            public JObject Get(Call c, string table, string arg, string field)
            {
                string key = c.S(arg);
                return s.Find(table, field, key) ?? throw new ApiError(404, c.Api + ": 数据不存在 (" + arg + "=" + key + ")");
            }

            public JObject Add(Call c, string table)
            {
                var row = new JObject();
                foreach (var p in c.Args.Properties()) row[p.Name] = p.Value;
                row["id"] = s.NextId();
                if (row["status"] == null) row["status"] = 1;
                var me = s.Customer(c);
                if (me != null && row["userId"] == null) row["userId"] = me["id"];
                row["createTime"] = row["updateTime"] = Store.Now();
                s.Table(table).Add(row);
                return row;
            }

            public JObject AddList(Call c, string table)
            {
                var added = new List<JObject>();
                foreach (JObject r in c.Args["records"] ?? new JArray()) added.Add(Add(new Call(c.Api, r, c.Token), table));
                return Page(new Call(c.Api, (JObject)null), added);
            }

            public JObject Update(Call c, string table)
            {
                var row = Get(c, table, "id", "id");
                foreach (var p in c.Args.Properties()) row[p.Name] = p.Value;
                row["updateTime"] = Store.Now();
                return row;
            }

            /// <summary>Batch sort update: data is a list of {id, sort}.</summary>
            public JToken Sort(Call c, string table)
            {
                foreach (JObject item in c.Args["data"] ?? c.Args["records"] ?? new JArray())
                {
                    var row = s.Find(table, "id", item["id"]?.ToString());
                    if (row != null) row["sort"] = item["sort"];
                }
                return null;
            }

            public JToken Remove(Call c, string table)
            {
                var ids = c.Args["records"] is JArray a ? a.Select(t => t.ToString()).ToList() : new List<string> { c.S("data") ?? c.S("id") };
                var rows = s.Table(table);
                int before = rows.Count;
                foreach (var row in rows.Cast<JObject>().Where(r => ids.Contains(r["id"]?.ToString())).ToList()) rows.Remove(row);
                if (rows.Count == before) throw new ApiError(404, c.Api + ": 数据不存在 (" + string.Join(",", ids) + ")");
                return null;
            }

            /// <summary>Ties camera nodes to a camera route (cameraRouteId) or unties them.</summary>
            public JToken NodeRefAdd(Call c) => NodeRef(c, c.L("cameraRouteId"));
            public JToken NodeRefRemove(Call c) => NodeRef(c, 0);

            private JToken NodeRef(Call c, long routeId)
            {
                var path = Get(c, "xwPath", "cameraRouteId", "id");
                foreach (var id in c.Args["cameraNodeIds"] ?? new JArray())
                {
                    var point = s.Find("xwPoint", "id", id.ToString()) ?? throw new ApiError(404, c.Api + ": 相位点不存在 (" + id + ")");
                    point["cameraRouteId"] = routeId;
                }
                path["nodeNum"] = s.Rows("xwPoint").Count(p => p["cameraRouteId"]?.ToString() == path["id"].ToString());
                return null;
            }

            // Sign-in: a plain stand-in of the user service.
            public JToken Auth(Call c) => new JObject { ["authCode"] = s.NewToken(), ["status"] = 1 };

            public JToken Login(Call c)
            {
                string who = c.S("phone") ?? c.S("email");
                var user = s.Rows("customer").FirstOrDefault(r => (string)r["phone"] == who || (string)r["email"] == who);
                if (user == null) throw new ApiError(10002, "用户不存在");
                if ((string)user["password"] != c.S("password")) throw new ApiError(10001, "账号或密码错误");
                s.SignIn(c.Token, (long)user["id"]);
                return Profile(user, c.Token);
            }

            public JToken SendCode(Call c)
            {
                string phone = c.S("mobile") ?? c.S("phone") ?? "";
                s.SentCodes[phone] = (100000 + random.Next(900000)).ToString();
                Console.WriteLine("stand-in server: sign-in code for " + phone + " is " + s.SentCodes[phone]);
                return null;
            }

            private void CheckCode(string phone, string code)
            {
                if (phone == null || !s.SentCodes.TryGetValue(phone, out string sent) || sent != code) throw new ApiError(10003, "验证码错误");
                s.SentCodes.Remove(phone);
            }

            public JToken LoginCode(Call c)
            {
                CheckCode(c.S("mobile"), c.S("validate"));
                var user = s.Find("customer", "phone", c.S("mobile")) ?? NewCustomer(c.S("mobile"), null, null);
                s.SignIn(c.Token, (long)user["id"]);
                return Profile(user, c.Token);
            }

            public JToken Register(Call c)
            {
                string phone = c.S("phone") ?? c.S("mobile"), email = c.S("email");
                if (s.Rows("customer").Any(r => phone != null && (string)r["phone"] == phone || email != null && (string)r["email"] == email)) throw new ApiError(10004, "账号已注册");
                if (phone != null) CheckCode(phone, c.S("validate") ?? c.S("verificationCode") ?? c.S("code"));
                var user = NewCustomer(phone, email, c.S("password"));
                s.SignIn(c.Token, (long)user["id"]);
                return Profile(user, c.Token);
            }

            private JObject NewCustomer(string phone, string email, string password)
            {
                var user = new JObject { ["id"] = s.NextId(), ["phone"] = phone, ["email"] = email, ["password"] = password, ["nickName"] = phone ?? email, ["name"] = phone ?? email, ["avatar"] = "", ["info"] = "", ["sex"] = 0 };
                s.Table("customer").Add(user);
                return user;
            }

            public JToken SetPassword(Call c)
            {
                s.NeedCustomer(c)["password"] = c.S("password");
                return null;
            }

            public JToken RetrievePassword(Call c)
            {
                if (c.S("onePassword") != c.S("twoPassword")) throw new ApiError(10005, "两次输入的密码不一致");
                CheckCode(c.S("phone"), c.S("verificationCode"));
                var user = s.Find("customer", "phone", c.S("phone")) ?? throw new ApiError(10002, "用户不存在");
                user["password"] = c.S("onePassword");
                return null;
            }

            public JToken Me(Call c) => Profile(s.NeedCustomer(c), c.Token);

            public JToken MeUpdate(Call c)
            {
                var user = s.NeedCustomer(c);
                foreach (string k in new[] { "nickName", "email", "info", "avatar" }) if (c.Args[k] != null) user[k] = c.Args[k];
                return Profile(user, c.Token);
            }

            public JToken Logout(Call c)
            {
                s.SignOut(c.Token);
                return null;
            }

            private static JObject Profile(JObject user, string token)
            {
                var p = (JObject)user.DeepClone();
                p.Remove("password");
                p["token"] = token;
                p["lastLoginTime"] = Store.Now();
                return p;
            }

            public JToken DefaultSite(Call c) => new JObject { ["data"] = s.Seed["defaultSiteId"] };

            /// <summary>The site defaults of the user asked ("userid": the customer's id, or its name as the editor's login sends it).</summary>
            public JToken SiteInitParam(Call c)
            {
                var user = s.Rows("customer").FirstOrDefault(r => r["id"].ToString() == c.S("userid") || (string)r["name"] == c.S("userid"));
                return (user == null ? null : s.Find("siteInitParam", "userId", user["id"].ToString())) ?? throw new ApiError(404, c.Api + ": 数据不存在 (userid=" + c.S("userid") + ")");
            }

            /// <summary>The newest release of the app type asked; forced when a release newer than the asked version is.</summary>
            public JToken AppVersion(Call c)
            {
                var rows = s.Rows("appVersion").Where(r => r["type"].ToString() == c.S("type")).OrderBy(r => new Version((string)r["version"])).ToList();
                if (rows.Count == 0) throw new ApiError(404, c.Api + ": 数据不存在 (type=" + c.S("type") + ")");
                Version.TryParse(c.S("version"), out Version asked);
                var answer = (JObject)rows.Last().DeepClone();
                if (rows.Any(r => new Version((string)r["version"]) > asked && (int)r["isForceUpdate"] == 1)) answer["isForceUpdate"] = 1;
                return answer;
            }

            /// <summary>One model by id (Query), else the page of models of the asked slotCode (GetListInfo).</summary>
            public JToken ModelGet(Call c) => c.S("id") != null ? Get(c, "goodsModel", "id", "id") : List(c, s.Rows("goodsModel"));

            public JToken ElementGet(Call c)
            {
                var row = (JObject)Get(c, "element", "id", "id").DeepClone();
                var currency = s.Find("currency", "code", c.S("currencyCode"));
                if (currency != null)
                {
                    double rate = (double)currency["rate"];
                    foreach (string k in new[] { "price", "salePrice", "offAmount" })
                        if (double.TryParse(row[k]?.ToString(), out double v)) row[k] = Math.Round(v * rate, 2).ToString("0.##");
                    row["priceUnit"] = currency["code"];
                    row["priceUnitSymbol"] = currency["symbol"];
                }
                return row;
            }

            // Uploads and generated audio are stored and served back at the url answered.
            public JToken Upload(Call c)
            {
                if (c.File == null) throw new ApiError(400, c.Api + ": 没有文件");
                string ext = System.IO.Path.GetExtension(c.FileName);
                if (string.IsNullOrEmpty(ext) && c.FileName.StartsWith(".")) ext = c.FileName;
                string url = "upload/" + (c.S("moduleName") ?? "file") + "/" + s.NextId() + ext;
                s.PutFile(url, c.File);
                return new JObject { ["moduleName"] = c.S("moduleName"), ["size"] = c.File.Length, ["type"] = 1, ["fileName"] = c.FileName, ["url"] = url, ["length"] = 0, ["width"] = 0 };
            }

            /// <summary>Text to speech stand-in: a tone whose length follows the text, stored as a WAV.</summary>
            private string Speak(string text)
            {
                string url = "tts/" + s.NextId() + ".wav";
                s.PutFile(url, Media.Wav(Math.Max(1, (text ?? "").Length * 0.15), 330));
                return url;
            }

            public JToken Tts(Call c)
            {
                string url = Speak(c.S("audioText"));
                return new JObject { ["moduleName"] = "tts", ["type"] = "wav", ["fileName"] = url.Substring(4), ["url"] = url };
            }

            public JToken PriceAudio(Call c)
            {
                var e = ElementGet(new Call(c.Api, new JObject { ["id"] = c.S("elementId"), ["currencyCode"] = c.S("currencyCode") }, c.Token));
                return new JObject { ["data"] = Speak(e["name"] + " " + e["priceUnitSymbol"] + e["price"]) };
            }

            // Favourites, comments, likes and my units belong to the signed-in customer.
            private JObject Target(int type, string id)
            {
                string table = type == 1 ? "site" : type == 2 ? "element" : "unitOwner";
                return s.Find(table, "id", id) ?? (type == 2 ? s.Find("unitGram", "id", id) : null);
            }

            private static void Bump(JObject row, string field, int by)
            {
                if (row == null) return;
                long.TryParse(row[field]?.ToString(), out long v);
                row[field] = row[field]?.Type == JTokenType.String ? (JToken)(v + by).ToString() : v + by;
            }

            public JToken FavorAdd(Call c)
            {
                var me = s.NeedCustomer(c);
                var target = Target(c.I("type"), c.S("collectId")) ?? throw new ApiError(404, c.Api + ": 收藏对象不存在 (" + c.S("collectId") + ")");
                var row = Favor(me, c);
                if (row == null)
                {
                    row = Add(c, "favor");
                    row["userId"] = me["id"];
                    row["title"] = target["name"] ?? target["title"];
                    row["info"] = target["description"] ?? target["slogan"];
                    Bump(target, "collectNum", 1);
                }
                row["status"] = 1;
                return row;
            }

            private JObject Favor(JObject me, Call c) => s.Rows("favor").FirstOrDefault(r =>
                r["userId"].ToString() == me["id"].ToString() && r["collectId"].ToString() == c.S("collectId") && r["type"].ToString() == c.S("type"));

            public JToken FavorRemove(Call c)
            {
                var row = Favor(s.NeedCustomer(c), c) ?? throw new ApiError(404, c.Api + ": 未收藏 (" + c.S("collectId") + ")");
                s.Table("favor").Remove(row);
                Bump(Target(c.I("type"), c.S("collectId")), "collectNum", -1);
                return null;
            }

            /// <summary>The favourite, or status 0 when the customer (or nobody signed in) has not kept it.</summary>
            public JToken FavorGet(Call c)
            {
                var me = s.Customer(c);
                return (me == null ? null : Favor(me, c)) ?? new JObject { ["collectId"] = c.L("collectId"), ["type"] = c.I("type"), ["status"] = 0 };
            }

            public JToken CommentPage(Call c)
            {
                var rows = s.Rows("comment").Where(r => r["dataId"].ToString() == c.S("dataId") && r["dataType"].ToString() == c.S("dataType") && (long)r["parentId"] == 0)
                    .OrderByDescending(r => (long)r["id"]).Select(r =>
                    {
                        var o = (JObject)r.DeepClone();
                        o["commentList"] = new JArray(s.Rows("comment").Where(x => (long)x["parentId"] == (long)r["id"]));
                        return o;
                    });
                return Page(c, rows.ToList());
            }

            public JToken CommentAdd(Call c)
            {
                var me = s.NeedCustomer(c);
                if (string.IsNullOrWhiteSpace(c.S("content"))) throw new ApiError(400, "评论内容不能为空");
                var row = Add(c, "comment");
                row["parentId"] = c.L("parentId");
                row["dataId"] = c.L("dataId");
                row["dataType"] = c.I("dataType");
                row["userId"] = me["id"];
                row["userName"] = me["nickName"];
                row["avatar"] = me["avatar"];
                row["commentType"] = c.L("parentId") == 0 ? 1 : 2;
                row["praiseNum"] = 0;
                Bump(Target(c.I("dataType"), c.S("dataId")), "commentNum", 1);
                return row;
            }

            public JToken Praise(Call c)
            {
                var target = (c.I("type") == 1 ? s.Find("element", "id", c.S("unitId")) : s.Find("unitOwner", "id", c.S("unitId")) ?? s.Find("unitGram", "id", c.S("unitId")))
                    ?? throw new ApiError(404, c.Api + ": 点赞对象不存在 (" + c.S("unitId") + ")");
                Bump(target, "praiseNum", 1);
                return null;
            }

            public JToken OwnerAdd(Call c)
            {
                var me = s.NeedCustomer(c);
                var row = Add(c, "unitOwner");
                row["userId"] = me["id"];
                row["praiseNum"] = row["collectNum"] = row["commentNum"] = "0";
                return row;
            }

            // Search in a "搜索" space: vfile data rows carry a category and attribute values.
            public JToken VfileSearch(Call c)
            {
                var args = JsonConvert.DeserializeObject<List<Dictionary<string, string>>>(c.S("dataList") ?? "[]") ?? new List<Dictionary<string, string>>();
                var rows = s.Rows("vfileData").Where(r => args.All(a =>
                    (!a.TryGetValue("vfileCategoryCode", out string cat) || string.IsNullOrWhiteSpace(cat) || (string)r["vfileCategoryCode"] == cat) &&
                    (!a.TryGetValue("schemaCode", out string code) || string.IsNullOrWhiteSpace(code) || (string)r["attrs"]?[code] == a.GetValueOrDefault("value"))));
                return Page(c, rows.ToList());
            }

            public JToken VfileInfo(Call c)
            {
                var row = s.Find("vfileData", "dataId", c.S("dataId")) ?? throw new ApiError(404, c.Api + ": 数据不存在 (" + c.S("dataId") + ")");
                // An attribute is named as its search condition names it (schema "cz" -> "材质").
                var details = ((JObject)row["attrs"]).Properties().Select(p => new JObject
                {
                    ["name"] = s.Rows("searchCondition").FirstOrDefault(cond => cond["options"].Any(o => (string)o["schemaCode"] == p.Name))?["biaoshi"] ?? p.Name,
                    ["value"] = p.Value,
                }).ToList();
                return Page(new Call(c.Api, (JObject)null), details);
            }

            public JToken VfileChoose(Call c)
            {
                if (s.Find("vfileData", "dataId", c.S("dataId")) == null) throw new ApiError(404, c.Api + ": 数据不存在 (" + c.S("dataId") + ")");
                chosen[c.S("code") ?? ""] = c.S("dataId");
                return null;
            }

            public JToken VfileChosen(Call c) =>
                chosen.TryGetValue(c.S("code") ?? "", out string id) ? new JObject { ["data"] = long.Parse(id) } : throw new ApiError(404, c.Api + ": 尚未选择 (" + c.S("code") + ")");
        }
    }
}
