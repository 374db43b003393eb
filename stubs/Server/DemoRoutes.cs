// Part of the server stand-in: the servers the Demo classes (src/FENVALIX/Common/Demo) talk to, answered plainly (not in the
// backend's {code,data} shape): "api/values" (POST stores the posted fields and files, GET lists them), "api/values/appversion"
// (GET: the asset version record VersionController compares; POST/PUT: publishes a new one), and the placeholder hosts of
// QJDownloaderDemo ("todos/<id>": a stored to-do as JSON; "<size>/<rrggbb>": a PNG of that size and colour).
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ExhibitionHall.Server
{
    public static class DemoRoutes
    {
        /// <summary>Serves the request if it is one of the demos'; false leaves it to the backend's routes.</summary>
        public static bool TryServe(HttpListenerContext ctx, Store store)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).Trim('/');
            string method = ctx.Request.HttpMethod;
            JToken answer;
            try
            {
                lock (store)
                {
                    Seed(store);
                    if (path == "api/values" && method == "POST") answer = StoreValue(ctx, store);
                    else if (path == "api/values" && method == "GET") answer = store.Table("demoValues").DeepClone();
                    else if (path == "api/values/appversion" && method == "GET") answer = store.Table("assetVersion").Last().DeepClone();
                    else if (path == "api/values/appversion" && (method == "POST" || method == "PUT")) answer = Publish(ctx, store);
                    else if (Regex.Match(path, @"^todos/(\d+)$") is Match todo && todo.Success && method == "GET")
                        answer = store.Find("todos", "id", todo.Groups[1].Value) ?? (JToken)JValue.CreateNull();
                    else if (Regex.Match(path, @"^(\d+)/([0-9a-fA-F]{6})$") is Match png && png.Success && method == "GET")
                    {
                        int size = Math.Min(2048, int.Parse(png.Groups[1].Value));
                        Reply(ctx, 200, "image/png", Media.Png(size, size, "#" + png.Groups[2].Value));
                        return true;
                    }
                    else return false;
                    if (answer is JObject version && version["assetUrl"] is JArray urls) // bundle paths of the store, at this server's address
                        version["assetUrl"] = new JArray(urls.Select(u => "http://" + ctx.Request.Url.Authority + "/" + u));
                }
            }
            catch (ApiError e)
            {
                Reply(ctx, e.Code, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                return true;
            }
            if (answer.Type == JTokenType.Null) Reply(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("no " + path));
            else Reply(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToString(Formatting.None)));
            return true;
        }

        static void Seed(Store store)
        {
            if (store.Tables.ContainsKey("assetVersion")) return;
            // The versioned assets are the room bundles the store serves (data/bundles.json).
            store.Table("assetVersion").Add(new JObject { ["version"] = 1, ["assetUrl"] = new JArray("prod/bund/android/model/EH/m2eh000011a00001") });
            store.Table("todos").Add(new JObject { ["userId"] = 1, ["id"] = 1, ["title"] = "delectus aut autem", ["completed"] = false });
        }

        /// <summary>Stores a form post (urlencoded fields, or multipart sections: named fields, nameless "a=1&amp;b=2" data, files) and answers the stored row.</summary>
        static JToken StoreValue(HttpListenerContext ctx, Store store)
        {
            byte[] body = new byte[0];
            using (var ms = new System.IO.MemoryStream()) { ctx.Request.InputStream.CopyTo(ms); body = ms.ToArray(); }
            long id = store.NextId();
            var fields = new JObject();
            var files = new JArray();
            string type = ctx.Request.ContentType ?? "";
            string text = Encoding.Latin1.GetString(body); // one char a byte, so file bytes survive the split
            if (type.StartsWith("multipart/form-data"))
            {
                string boundary = "--" + type.Split("boundary=")[1].Trim('"');
                foreach (string part in text.Split(boundary).Skip(1))
                {
                    int head = part.IndexOf("\r\n\r\n");
                    if (head < 0) continue;
                    string headers = part.Substring(0, head);
                    string content = part.Substring(head + 4, Math.Max(0, part.Length - head - 6));
                    string name = Regex.Match(headers, "[^e]name=\"([^\"]*)\"").Groups[1].Value;
                    string file = Regex.Match(headers, "filename=\"([^\"]*)\"").Groups[1].Value;
                    if (file.Length > 0)
                    {
                        string url = "values/" + id + "/" + file;
                        store.PutFile(url, Encoding.Latin1.GetBytes(content));
                        files.Add(new JObject { ["name"] = name, ["fileName"] = file, ["size"] = content.Length, ["url"] = url });
                    }
                    else if (name.Length > 0) fields[name] = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(content));
                    else AddPairs(fields, Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(content)));
                }
            }
            else AddPairs(fields, Encoding.UTF8.GetString(body));
            if (fields.Count == 0 && files.Count == 0) throw new ApiError(400, "api/values: nothing posted");
            var row = new JObject { ["id"] = id, ["fields"] = fields, ["files"] = files, ["createTime"] = Store.Now() };
            store.Table("demoValues").Add(row);
            return row;
        }

        static void AddPairs(JObject fields, string form)
        {
            foreach (string pair in form.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                fields[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }

        /// <summary>A new asset version record ({"version":n,"assetUrl":[paths]}); it must be newer than the last one.</summary>
        static JToken Publish(HttpListenerContext ctx, Store store)
        {
            string json = new System.IO.StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            var record = JObject.Parse(json);
            if ((uint)record["version"] <= (uint)store.Table("assetVersion").Last()["version"] || !(record["assetUrl"] is JArray))
                throw new ApiError(400, "api/values/appversion: a new version needs a higher number and its assetUrl list");
            store.Table("assetVersion").Add(record);
            return record.DeepClone();
        }

        static void Reply(HttpListenerContext ctx, int status, string type, byte[] body)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
