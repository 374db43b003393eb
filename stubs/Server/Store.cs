// Part of the server stand-in: the in-memory store (tables, stored files, sign-in sessions), seeded from data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ExhibitionHall.Server
{
    public sealed class Store
    {
        public readonly Dictionary<string, JArray> Tables = new Dictionary<string, JArray>();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, long> sessions = new Dictionary<string, long>();
        private long nextId = 900000;
        /// <summary>The sign-up/sign-in codes sent by "send/message", by phone (the stand-in also prints them).</summary>
        public readonly Dictionary<string, string> SentCodes = new Dictionary<string, string>();
        public readonly JObject Seed;

        public string Phone => (string)Tables["customer"][0]["phone"];
        public string Password => (string)Tables["customer"][0]["password"];

        public Store(string dataDir)
        {
            Seed = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "store.json")));
            foreach (var p in ((JObject)Seed["tables"]).Properties()) Tables[p.Name] = (JArray)p.Value;
            foreach (var p in ((JObject)Seed["files"]).Properties()) files[p.Name] = File.ReadAllBytes(Path.Combine(dataDir, (string)p.Value));
            // Each room bundle holds its prefab description under "<bundle name>.prefab", at the path UrlHelper.GetModelUrl builds.
            foreach (var p in JObject.Parse(File.ReadAllText(Path.Combine(dataDir, "bundles.json"))).Properties())
            {
                var bundle = new JObject { ["assets"] = new JObject { [p.Name + ".prefab"] = p.Value } };
                files["prod/bund/android/model/" + p.Name.Substring(2, 2).ToUpper() + "/" + p.Name.ToLower()] = System.Text.Encoding.UTF8.GetBytes(bundle.ToString());
            }
            foreach (var p in ((JObject)Seed["png"]).Properties()) files[p.Name] = Media.Png((int)p.Value[0], (int)p.Value[1], (string)p.Value[2]);
            foreach (var p in ((JObject)Seed["wav"]).Properties()) files[p.Name] = Media.Wav((double)p.Value, 440);
            foreach (var p in ((JObject)Seed["mp4"]).Properties()) files[p.Name] = Media.Mp4((string)p.Value);
            foreach (var p in ((JObject)Seed["xlsx"]).Properties()) files[p.Name] = Media.Xlsx(p.Value.ToObject<string[][]>());
        }

        public JArray Table(string name)
        {
            // A table the seed leaves out starts empty (editor-only records such as roaming routes).
            if (!Tables.TryGetValue(name, out var t)) Tables[name] = t = new JArray();
            return t;
        }

        public IEnumerable<JObject> Rows(string table) => Table(table).Cast<JObject>();

        public JObject Find(string table, string field, string value) =>
            Rows(table).FirstOrDefault(r => r[field] != null && r[field].ToString() == value);

        public long NextId() => ++nextId;

        public static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

        public bool TryGetFile(string path, out byte[] bytes)
        {
            lock (files)
                foreach (string prefix in new[] { "static/resource/publish/", "static/resource/", "" })
            {
                if (path.StartsWith(prefix) && files.TryGetValue(path.Substring(prefix.Length), out bytes)) return true;
            }
            bytes = null;
            return false;
        }

        public void PutFile(string path, byte[] bytes) { lock (files) files[path] = bytes; }

        /// <summary>The web viewer's page at "/?id=" (WEBGL_URL, VFILE_URL): the hall of a site id or the model of a vfile id; null for neither.</summary>
        public byte[] ViewerPage(string id)
        {
            JObject row;
            lock (this) row = Find("site", "id", id) ?? Find("vfile", "id", id);
            return row == null ? null : System.Text.Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + row["name"] + "</title></head><body><h1>" + row["name"] + "</h1></body></html>");
        }

        public static string ContentType(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".wav": return "audio/wav";
                case ".mp3": return "audio/mpeg";
                case ".mp4": return "video/mp4";
                case ".json": return "application/json";
                case ".xlsx": return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                default: return "application/octet-stream";
            }
        }

        // Sign-in sessions: "user/v1/authtoken/check" hands out a token; a login ties the token to the customer.
        public string NewToken()
        {
            string token = Guid.NewGuid().ToString("N");
            sessions[token] = 0;
            return token;
        }

        public void SignIn(string token, long customerId)
        {
            if (token == null || !sessions.ContainsKey(token)) throw new ApiError(401, "令牌无效，请重新获取授权");
            sessions[token] = customerId;
        }

        public void SignOut(string token) { if (token != null && sessions.ContainsKey(token)) sessions[token] = 0; }

        /// <summary>The signed-in customer of the call's token, or null.</summary>
        public JObject Customer(Call call) =>
            call.Token != null && sessions.TryGetValue(call.Token, out long id) && id != 0 ? Find("customer", "id", id.ToString()) : null;

        public JObject NeedCustomer(Call call) => Customer(call) ?? throw new ApiError(401, "请先登录 (" + call.Api + ")");
    }
}
