// Replacement back end, OLD program (stand-in for its servers).
// Its endpoints: CMS/BMS/BI/OTA under /cmsClient, /bmsClient, /biClient,
// /otaClient, the VSP under /EDS, /VSP and the carrier's billing (ECOP) under /eaop. Contents, categories, products, users and app versions come from data.json;
// what users do (favourites, likes, history, orders, profile, password, reports, sessions) is kept in memory.
// Every route takes GET or POST with its parameters in the query, a JSON body or a form. Data paths "/file/..."
// are answered as addresses on this server (the request's own scheme://host:port).
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.WebUtilities;

namespace Server;

public class OldApi
{
    record Req(HttpContext Ctx, JsonObject P)
    {
        public string S(string k) => Str(P[k]);
        public int I(string k, int d = 0) => int.TryParse(S(k), out var v) ? v : d;
        public string H(string k) => Ctx.Request.Headers[k].ToString();
        public string Base => $"{Ctx.Request.Scheme}://{Ctx.Request.Host}";
    }

    static readonly JsonSerializerOptions Json = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    // 1x1 grey PNG served for every poster / icon / panorama image
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR42mNoaGgAAAMEAYFL09IQAAAAAElFTkSuQmCC");
    static readonly string[] Reports = { "biClientLoginout/report", "biHeart/clientUserHeart", "biUserInfoRecord/report", "api/biUserLoginout",
        "biUser/report", "biVideoOperation/report", "biHeart/videoHeart", "biPanorama/report", "biPage/report", "api/biVideoRatings" };

    readonly object gate = new();
    readonly JsonNode data;
    readonly string time;
    readonly int filmId;
    readonly List<JsonObject> contents = new(), users = new(), history = new(), orders = new(), reports = new();
    readonly Dictionary<string, JsonObject> byNumber = new();
    readonly Dictionary<string, string> tokens = new(), sms = new(), sessions = new();
    readonly Dictionary<string, List<string>> collects = new();
    readonly Dictionary<string, HashSet<string>> likes = new();
    readonly Dictionary<string, int> counts = new();
    int nextId = 1;

    public static void Map(WebApplication app, JsonNode data) => new OldApi(data).Routes(app);

    OldApi(JsonNode data)
    {
        this.data = data;
        time = Str(data["time"]);
        int.TryParse(Str(data["config"].AsArray().FirstOrDefault(c => Str(c["interfaceKey"]) == "filmId")?["interfaceValue"]), out filmId);
        foreach (var u in data["users"].AsArray()) users.Add(u.DeepClone().AsObject());
        foreach (var n in data["contents"].AsArray())
        {
            var c = n.AsObject();
            Add(c);
            // episodes hang under a level ("levels") or straight under the series; they take the series' poster and play data
            var groups = c["levels"] is JsonArray lv ? lv.Select(l => (Str(l["contentNumber"]), Str(l["levelName"]) + " ", l["episodes"].AsArray()))
                : c["episodes"] is JsonArray e ? new[] { (Str(c["contentNumber"]), "", e) } : Array.Empty<(string, string, JsonArray)>();
            foreach (var (level, levelName, eps) in groups)
                for (int i = 0; i < eps.Count; i++)
                {
                    var ep = eps[i].AsObject();
                    foreach (var k in new[] { "poster", "videoType", "resourceType", "charge", "cpId", "duration", "brief" })
                        if (ep[k] == null && c[k] != null) ep[k] = c[k].DeepClone();
                    ep["category"] ??= 2;
                    ep["series"] = level;
                    ep["currentNumber"] ??= (i + 1).ToString();
                    ep["contentName"] ??= $"{Str(c["contentName"])} {levelName}第{i + 1}集";
                    Add(ep);
                }
        }
    }

    void Add(JsonObject c)
    {
        c["id"] ??= contents.Count + 1;
        c["contentType"] ??= c["category"].DeepClone();
        contents.Add(c);
        byNumber[Str(c["contentNumber"])] = c;
    }

    void Routes(WebApplication app)
    {
        // CMS / BMS
        On(app, "/bmsClient/api/configList", r => Ok(new JsonArray(data["config"].AsArray().Select((c, i) => (JsonNode)Stamp(With(
            Pick(c.AsObject(), "name", "interfaceKey", "interfaceValue"), ("id", i + 1), ("groupId", 1), ("deleted", 0)))).ToArray())));
        On(app, "/cmsClient/content/getCategoryList", r => r.I("firstColumnId") == 0 ? Ok(Nodes(data["categories"], 0))
            : Ok(Nodes(Find(data["categories"], r.I("firstColumnId"))?["child"], r.I("firstColumnId"))));
        On(app, "/cmsClient/content/getContentList", r => Page(contents.Where(c => InColumn(c, r.I("columnId"))).Select(c => Item(c, r.I("columnId"))), r));
        On(app, "/cmsClient/content/getContentDetail", r => byNumber.TryGetValue(r.S("contentNumber"), out var c) ? Ok(Detail(c, Who(r))) : Env("1001", "内容不存在"));
        On(app, "/cmsClient/content/getDramaSeriesContentList", r => Ok(new JsonArray(contents.Where(c => Str(c["series"]) == r.S("levelNum"))
            .Select(c => (JsonNode)With(Media(c), ("dramaSeriesLevelNum", r.S("levelNum")), ("sort", int.Parse(Str(c["currentNumber"]))))).ToArray())));
        On(app, "/cmsClient/content/searchByColumn", r => Ok(new JsonArray(contents.Where(c => c["columns"] != null && r.S("keyword") != ""
            && Str(c["contentName"]).Contains(r.S("keyword"), StringComparison.OrdinalIgnoreCase)).Select(c => Item(c, Column(c))).ToArray())));
        On(app, "/cmsClient/currencys/handle", Handle);
        On(app, "/cmsClient/currencys/getHandleList", r => Who(r) is not string uid ? NoLogin()
            : Page((collects.GetValueOrDefault(uid) ?? new()).Select(n => Item(byNumber[n], Column(byNumber[n]))), r));
        On(app, "/cmsClient/content/getProductByFilmId", r => Ok(new JsonArray(data["products"].AsArray().Select(p => (JsonNode)Stamp(p.DeepClone().AsObject())).ToArray())));
        On(app, "/cmsClient/auth/contentAuth", ContentAuth);
        On(app, "/bmsClient/order/preOrder", PreOrder);
        On(app, "/bmsClient/order/list", r => Who(r) is not string uid ? NoLogin() : Page(orders.Where(o => Str(o["userId"]) == uid).Select(o => o.DeepClone()), r));
        On(app, "/bmsClient/api/register", Register);
        On(app, "/bmsClient/api/login", Login);
        On(app, "/bmsClient/api/updatePass", r =>
        {
            if (Who(r) is not string uid) return NoLogin();
            if (Str(User(uid)["password"]) != r.S("oldPassword")) return Env("1003", "原密码错误");
            if (!PwOk(r.S("newPassword"))) return Env("1004", "密码格式错误");
            User(uid)["password"] = r.S("newPassword");
            return Ok();
        });
        On(app, "/bmsClient/api/setUserInfo", r =>
        {
            if (Who(r) is not string uid) return NoLogin();
            With(User(uid), ("nickname", r.S("nickname")), ("gender", r.I("gender", -1)), ("email", r.S("email")));
            return Ok();
        });
        On(app, "/bmsClient/message/verCode", r =>
        {
            sms[r.S("mobile")] = Random.Shared.Next(100000, 1000000).ToString();
            Console.WriteLine($"[old] SMS code for {r.S("mobile")}: {sms[r.S("mobile")]}");
            return Ok(new JsonObject { ["code"] = sms[r.S("mobile")] });  // the client checks the typed code against this
        });
        On(app, "/bmsClient/api/forgotPass", r =>
        {
            if (User(r.S("userId")) is not JsonObject u) return Env("1001", "用户不存在");
            if (r.S("code") == "" || sms.GetValueOrDefault(r.S("userId")) != r.S("code")) return Env("1003", "验证码错误");
            if (!PwOk(r.S("newPass"))) return Env("1004", "密码格式错误");
            u["password"] = r.S("newPass");
            sms.Remove(r.S("userId"));
            return Ok();
        });
        On(app, "/otaClient/api/otaApp", r => Ok(data["appVersions"].AsArray().FirstOrDefault(v => Str(v["packageName"]) == r.S("packageName"))?.DeepClone()));

        // BI: history, continuation and the reports (stored and counted per type; GET /biClient/reports reads them back)
        On(app, "/biClient/biVideoPlay/videoHistory", r => Who(r) is not string uid ? NoLogin() : Page(history.Where(h => Str(h["userId"]) == uid).Select(h => h.DeepClone()), r));
        On(app, "/biClient/biVideoPlay/deleteHistory", r =>
        {
            if (Who(r) is not string uid) return NoLogin();
            var ids = (r.P["ids"] as JsonArray ?? new()).Select(Str).ToHashSet();
            history.RemoveAll(h => Str(h["userId"]) == uid && ids.Contains(Str(h["id"])));
            return Ok();
        });
        On(app, "/biClient/biVideoPlay/videoContinuation", r => Ok(history.FirstOrDefault(h => Str(h["userId"]) == r.S("userId")
            && Str(h["contentNumber"]) == (r.S("contentNumber") != "" ? r.S("contentNumber") : r.S("dramaSeriesContentNumber")))?.DeepClone()));
        foreach (var t in Reports)
            On(app, "/biClient/" + t, r =>
            {
                Count(t, r.P);
                if (t == "biVideoOperation/report") Played(r.P);
                return t == "api/biVideoRatings" ? Env("0", "success") : Ok();
            });
        On(app, "/biClient/reports", r => Ok(new JsonObject
        {
            ["counts"] = new JsonObject(counts.Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)kv.Value))),
            ["reports"] = new JsonArray(reports.Where(x => r.S("type") == "" || Str(x["type"]) == r.S("type")).Select(x => x.DeepClone()).ToArray())
        }));

        // VSP: LoginRoute names this server as vspURL, so the following calls come back here
        On(app, "/EDS/V3/LoginRoute", r => Vsp(new() { ["subnetID"] = Str(data["vsp"]["subnetID"]), ["vspURL"] = r.Base, ["vspHttpsURL"] = r.Base }));
        On(app, "/VSP/V3/Login", r => Vsp(new() { ["subnetID"] = Str(data["vsp"]["subnetID"]), ["vspURL"] = r.Base, ["vspHttpsURL"] = r.Base, ["parameters"] = data["vsp"]["parameters"].DeepClone() }));
        On(app, "/VSP/V3/Authenticate", Authenticate);
        On(app, "/VSP/V3/OnLineHeartbeat", r =>
        {
            if (Session(r) is not string id) return Vsp(new(), "125023001", "session has expired");
            Count("VSP/OnLineHeartbeat", r.P);
            return Vsp(new() { ["userValid"] = "true", ["subscriberID"] = id, ["nextCallInterval"] = Str(data["vsp"]["nextCallInterval"]) });
        });
        On(app, "/VSP/V3/PlayVOD", r => Play(r, c => (int)c["category"] != 4 && Str(c["contentNumber"]) == r.S("VODID")));
        On(app, "/VSP/V3/PlayChannel", r => Play(r, c => (int)c["category"] == 4 && Str(c["contentNumber"]) == r.S("channelID")));
        On(app, "/VSP/V3/Logout", r =>
        {
            if (Session(r) is not string) return Vsp(new(), "125023001", "session has expired");
            sessions.Remove(Cookie(r));
            return Vsp(new());
        });

        // ECOP (the carrier's billing, RestfulInterface; the phone posts it): every order and query is answered unpaid
        On(app, "/eaop/rest/BSS/{**api}", r => new JsonObject { ["respcode"] = "1005", ["respdesc"] = "订单未支付", ["resptype"] = "1", ["result"] = new JsonObject() });

        app.MapGet("/file/img/{**name}", () => Results.File(Png, "image/png"));
        app.MapGet("/ip", (HttpContext c) => c.Connection.RemoteIpAddress?.MapToIPv4().ToString());  // the caller's outside address
    }

    void On(WebApplication app, string path, Func<Req, JsonObject> f) =>
        app.MapMethods(path, new[] { "GET", "POST" }, async (HttpContext c) =>
        {
            var req = new Req(c, await Params(c));
            JsonNode r;
            lock (gate) r = f(req);
            Abs(r, req.Base);
            return Results.Text(r.ToJsonString(Json), "application/json; charset=utf-8");
        });

    static async Task<JsonObject> Params(HttpContext c)
    {
        var p = new JsonObject();
        foreach (var q in c.Request.Query) p[q.Key] = q.Value.ToString();
        if (c.Request.ContentType?.StartsWith("multipart/") == true)
            foreach (var f in await c.Request.ReadFormAsync()) p[f.Key] = f.Value.ToString();
        else
        {
            // a JSON body whatever its content type, else a urlencoded form
            var body = await new StreamReader(c.Request.Body).ReadToEndAsync();
            try { if (JsonNode.Parse(body) is JsonObject o) foreach (var kv in o) p[kv.Key] = kv.Value?.DeepClone(); }
            catch (JsonException) { foreach (var f in QueryHelpers.ParseQuery(body)) p[f.Key] = f.Value.ToString(); }
        }
        return p;
    }

    // makes data paths "/file/..." absolute on this server
    static void Abs(JsonNode n, string b)
    {
        if (n is JsonObject o)
            foreach (var k in o.Select(kv => kv.Key).ToList())
            {
                if (o[k] is JsonValue v && v.TryGetValue<string>(out var s) && s.StartsWith("/file/")) o[k] = b + s;
                else Abs(o[k], b);
            }
        else if (n is JsonArray a)
            foreach (var x in a) Abs(x, b);
    }

    static string Str(JsonNode n) => n == null ? "" : n is JsonValue v && v.TryGetValue<string>(out var s) ? s : n.ToJsonString();
    static string Now => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    static bool PwOk(string pw) => Regex.IsMatch(pw, "^(?=.*[A-Za-z])(?=.*[^A-Za-z]).{8,16}$");
    static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s)));
    static string Url(JsonObject c) => "/file/media/" + Str(c["contentNumber"]).ToLowerInvariant() + ".mp4?duration=" + Str(c["duration"]);  // the player reads the length from duration=
    static int Column(JsonObject c) => (int?)c["columns"]?.AsArray().FirstOrDefault() ?? 0;
    static bool InColumn(JsonObject c, int col) => c["columns"]?.AsArray().Any(x => (int)x == col) == true;

    static JsonObject Env(string code, string msg, JsonNode data = null, JsonNode page = null)
    {
        var r = new JsonObject { ["code"] = code, ["msg"] = msg };
        if (data != null) r["data"] = data;
        if (page != null) r["pageable"] = page;
        return r;
    }
    static JsonObject Ok(JsonNode data = null) => Env("1000", "success", data);
    static JsonObject NoLogin() => Env("1006", "用户未登录");
    static JsonObject Vsp(JsonObject o, string code = "000000000", string msg = "success")
    {
        o["result"] = new JsonObject { ["retCode"] = code, ["retMsg"] = msg };
        return o;
    }

    // page is counted from 1 (the client's first page), size defaults to 10
    static JsonObject Page(IEnumerable<JsonNode> items, Req r)
    {
        var all = items.ToList();
        int size = Math.Max(1, r.I("size", 10)), page = Math.Max(1, r.I("page", 1));
        return Env("1000", "success", new JsonArray(all.Skip((page - 1) * size).Take(size).ToArray()),
            new JsonObject { ["total"] = all.Count, ["size"] = size, ["pages"] = (all.Count + size - 1) / size, ["current"] = page });
    }

    static JsonObject Pick(JsonObject src, params string[] keys)
    {
        var o = new JsonObject();
        foreach (var k in keys) if (src[k] != null) o[k] = src[k].DeepClone();
        return o;
    }
    static JsonObject With(JsonObject o, params (string k, JsonNode v)[] kv)
    {
        foreach (var (k, v) in kv) o[k] = v;
        return o;
    }
    JsonObject Stamp(JsonObject o)
    {
        o["createTime"] ??= time;
        o["updateTime"] ??= time;
        return o;
    }
    static JsonObject Posters(JsonObject o, JsonObject c) =>
        With(o, ("posterHomePath", Str(c["poster"])), ("posterListPath", Str(c["poster"])), ("posterDetailPath", Str(c["poster"])));

    JsonObject Node(JsonNode n, int parent)
    {
        int id = (int)n["id"];
        return new JsonObject
        {
            ["id"] = id, ["name"] = Str(n["name"]), ["columnType"] = 1, ["columnTag"] = Str(n["columnTag"]), ["columnName"] = Str(n["name"]),
            ["columnId"] = id, ["display"] = 1, ["status"] = 1, ["parent"] = parent, ["filmId"] = filmId, ["parentId"] = parent,
            ["posterPath"] = Str(n["posterPath"]), ["child"] = Nodes(n["child"], id)
        };
    }
    JsonArray Nodes(JsonNode list, int parent) => new((list as JsonArray ?? new()).Select(x => (JsonNode)Node(x, parent)).ToArray());
    static JsonNode Find(JsonNode list, int id)
    {
        foreach (var n in list as JsonArray ?? new())
        {
            if ((int)n["id"] == id) return n;
            if (Find(n["child"], id) is JsonNode f) return f;
        }
        return null;
    }

    // a content as an entry of a column list, a search result or a favourite
    JsonNode Item(JsonObject c, int column) => Stamp(Posters(With(Pick(c, "id", "contentNumber", "contentName", "contentType", "category", "brief", "duration"),
        ("columnId", column), ("sort", Str(c["id"])), ("status", "1")), c));

    // the play data of a content (detail, episode, special-subject entry)
    JsonObject Media(JsonObject c)
    {
        var url = (int?)c["resourceType"] == 0 ? Url(c) : "";  // resourceType 0 plays its address, otherwise the VSP gives the play URL
        return Stamp(Posters(With(Pick(c, "id", "contentNumber", "contentType", "category", "cpId", "brief", "duration", "videoType", "resourceType", "currentNumber"),
            ("cnName", Str(c["contentName"])), ("vodId", Str(c["contentNumber"])), ("mediaId", Str(c["contentNumber"])),
            ("broadcast8Address", url), ("broadcast4Address", url), ("broadcast2Address", url)), c));
    }

    JsonObject Detail(JsonObject c, string uid)
    {
        var num = Str(c["contentNumber"]);
        var liked = likes.GetValueOrDefault(num) ?? new();
        return With(Media(c),
            ("isLike", liked.Contains(uid ?? "") ? 1 : 0), ("isLikeCount", liked.Count), ("isOrder", 0),
            ("isCollect", uid != null && collects.GetValueOrDefault(uid)?.Contains(num) == true ? 1 : 0),
            ("channelId", (int)c["category"] == 4 ? num : ""), ("titleLength", "0"), ("tailLength", "0"),
            ("subjectList", new JsonArray((c["subject"] as JsonArray ?? new()).Select(s => byNumber.GetValueOrDefault(Str(s)))
                .Where(s => s != null).Select(s => (JsonNode)Media(s)).ToArray())),
            ("children", new JsonArray((c["levels"] as JsonArray ?? new()).Select((l, i) => (JsonNode)Stamp(new JsonObject
            {
                ["id"] = i + 1, ["contentNumber"] = Str(l["contentNumber"]), ["levelName"] = Str(l["levelName"]), ["dramaSeriesId"] = Str(c["id"]),
                ["levelType"] = "1", ["sort"] = (i + 1).ToString(), ["isFirst"] = i == 0 ? "1" : "0"
            })).ToArray())),
            ("panoramaFileList", new JsonArray((c["panoramas"] as JsonArray ?? new()).Select((p, i) => (JsonNode)Stamp(new JsonObject
            {
                ["id"] = i + 1, ["panoramaFileId"] = ((int)c["id"] * 100 + i + 1).ToString(), ["panoramaId"] = Str(c["id"]), ["storagePath"] = Str(p["image"]),
                ["sort"] = i + 1, ["deleted"] = 0, ["name"] = Str(p["name"]), ["brief"] = Str(p["name"]), ["posterFirst"] = Str(p["image"]),
                ["posterSecond"] = Str(p["image"]), ["panoramaHotspots"] = new JsonArray(), ["specialEffectList"] = new JsonArray(), ["soundEffect"] = new JsonArray()
            })).ToArray())));
    }

    string Who(Req r) => tokens.GetValueOrDefault(r.H("token"));
    JsonObject User(string id) => users.FirstOrDefault(u => Str(u["userId"]) == id);

    JsonObject Register(Req r)
    {
        if (User(r.S("userId")) != null) return Env("1001", "该号码已注册");
        if (!PwOk(r.S("userPass"))) return Env("1004", "密码格式错误");
        users.Add(new JsonObject { ["userId"] = r.S("userId"), ["password"] = r.S("userPass"), ["nickname"] = r.S("userId"), ["gender"] = -1, ["email"] = "", ["reginTime"] = Now });
        return Ok();
    }

    // the password comes as its MD5 in the "password" header
    JsonObject Login(Req r)
    {
        if (User(r.H("username")) is not JsonObject u) return Env("1001", "该号码暂未注册");
        if (!string.Equals(Md5(Str(u["password"])), r.H("password"), StringComparison.OrdinalIgnoreCase)) return Env("1003", "手机号或密码错误");
        var token = Guid.NewGuid().ToString("N");
        tokens[token] = Str(u["userId"]);
        return Ok(new JsonObject
        {
            ["id"] = users.IndexOf(u) + 1, ["userId"] = Str(u["userId"]), ["token"] = token, ["nickname"] = Str(u["nickname"]), ["gender"] = (int?)u["gender"] ?? -1,
            ["thirdPass"] = "", ["memberList"] = new JsonArray(), ["memberStatus"] = 0, ["memberEndTime"] = "", ["validityStartTime"] = "", ["validityEndTime"] = "",
            ["timeSlot"] = "", ["reginTime"] = Str(u["reginTime"]), ["nowDate"] = Now, ["enabled"] = true, ["accountNonLocked"] = true,
            ["accountNonExpired"] = true, ["credentialsNonExpired"] = true, ["status"] = 1
        });
    }

    // type 1 = favourite (header collect: 0 removes it), type 2 = like
    JsonObject Handle(Req r)
    {
        if (Who(r) is not string uid) return NoLogin();
        var num = r.S("contentNumber");
        if (!byNumber.ContainsKey(num)) return Env("1001", "内容不存在");
        if (r.I("type") == 2)
        {
            if (!likes.TryGetValue(num, out var set)) likes[num] = set = new();
            set.Add(uid);
            return Ok(set.Count);
        }
        if (!collects.TryGetValue(uid, out var list)) collects[uid] = list = new();
        list.Remove(num);
        if (r.H("collect") != "0") list.Insert(0, num);
        return Ok(list.Count);
    }

    // billing stand-in: nobody has paid, so a charged content answers with the products that would unlock it
    JsonObject ContentAuth(Req r)
    {
        if (!byNumber.TryGetValue(r.S("contentNumber"), out var c)) return Env("1001", "内容不存在");
        if ((int?)c["charge"] != 1) return Ok();
        var only = (c["products"] as JsonArray)?.Select(x => (int)x).ToList();  // the products that unlock it, where the content names them
        return Env("1007", "未订购", new JsonArray(data["products"].AsArray().Where(p => only?.Contains((int)p["productId"]) != false).Select(p => (JsonNode)Stamp(With(Pick(p.AsObject(), "id", "productId", "productType",
            "originalPrice", "discountPrice", "discountStartTime", "discountEndTime", "periodType", "productPolicyId", "productPolicyName", "thirdProductCode", "memberType"),
            ("contentId", Str(c["id"])), ("contentName", Str(c["contentName"])), ("posterHomePath", Str(c["poster"])), ("category", c["category"].DeepClone()),
            ("categoryName", Str(p["typeName"])), ("productName", Str(p["name"])), ("productStatus", 1)))).ToArray()));
    }

    // the order is recorded and stays unpaid: billing never confirms a payment
    JsonObject PreOrder(Req r)
    {
        if (Who(r) is not string uid) return NoLogin();
        if (!orders.Any(o => Str(o["orderNo"]) == r.S("orderNo")))
        {
            var p = data["products"].AsArray().FirstOrDefault(x => Str(x["thirdProductCode"]) == r.S("thirdProductCode"));
            var c = byNumber.GetValueOrDefault(r.S("contentNumber"));
            var o = new JsonObject
            {
                ["id"] = orders.Count + 1, ["userId"] = uid, ["orderNo"] = r.S("orderNo"), ["payStatus"] = 0, ["payStatusName"] = "未支付",
                ["payWay"] = r.I("pay"), ["payWayName"] = "第三方支付", ["amount"] = r.S("amount"), ["paySuccessTime"] = "",
                ["periodType"] = (int?)p?["periodType"] ?? 0, ["periodName"] = Str(p?["periodTypeName"]), ["serviceStartTime"] = "", ["serviceEndTime"] = "",
                ["contentNumber"] = r.S("contentNumber"), ["contentType"] = Str(c?["contentType"]), ["category"] = r.I("category"),
                ["contentName"] = Str(c?["contentName"] ?? p?["name"]), ["duration"] = Str(c?["duration"]), ["createTime"] = Now,
                ["productType"] = (int?)p?["productType"] ?? 0, ["productTypeName"] = Str(p?["typeName"])
            };
            orders.Add(c == null ? o : Posters(o, c));
        }
        return Env("1005", "订单未支付");
    }

    void Count(string type, JsonObject body)
    {
        counts[type] = counts.GetValueOrDefault(type) + 1;
        reports.Add(new JsonObject { ["type"] = type, ["time"] = Now, ["body"] = body.DeepClone() });
        Console.WriteLine($"[old] report {type} #{counts[type]}");
    }

    // a video play report of a signed-in user puts the content (the series for an episode) on top of the user's history
    void Played(JsonObject b)
    {
        var uid = Str(b["userId"]);
        var series = Str(b["dramaSeriesNumber"]);
        var root = byNumber.GetValueOrDefault(series != "" ? series : Str(b["contentNumber"]));
        if (uid == "" || root == null) return;
        var h = history.FirstOrDefault(x => Str(x["userId"]) == uid && Str(x["contentNumber"]) == Str(root["contentNumber"]))
            ?? new JsonObject { ["id"] = nextId++, ["userId"] = uid, ["createTime"] = Now };
        history.Remove(h);
        history.Insert(0, h);
        foreach (var k in new[] { "mac", "appId", "businessFlowNumber", "dramaSeriesContentName", "dramaSeriesLevelInfo", "currentNumber" }) h[k] = b[k]?.DeepClone();
        Posters(With(h, ("contentNumber", Str(root["contentNumber"])), ("contentName", Str(root["contentName"])), ("category", root["category"].DeepClone()),
            ("contentType", root["contentType"].DeepClone()), ("dramaSeriesNumber", series), ("dramaSeriesContentNumber", series != "" ? Str(b["contentNumber"]) : ""),
            ("playTime", Str(b["playStartTime"])), ("deleted", "0"), ("updateTime", Now)), root);
    }

    JsonObject Authenticate(Req r)
    {
        var basic = r.P["authenticateBasic"];
        var acc = data["vsp"]["accounts"].AsArray().FirstOrDefault(a => Str(a["userID"]) == Str(basic?["userID"]));
        if (acc == null || Str(acc["password"]) != Str(basic?["clientPasswd"])) return Vsp(new(), "157021001", "Username or password is error");
        var js = Guid.NewGuid().ToString("N");
        sessions[js] = Str(acc["userID"]);
        return Vsp(new()
        {
            ["jSessionID"] = js, ["cSessionId"] = Guid.NewGuid().ToString("N"), ["userToken"] = Guid.NewGuid().ToString("N"), ["subscriberID"] = Str(acc["userID"]),
            ["profileID"] = Str(acc["userID"]), ["deviceID"] = Str(r.P["authenticateDevice"]?["physicalDeviceID"]), ["subnetID"] = Str(data["vsp"]["subnetID"]), ["isFirstLogin"] = "0"
        });
    }

    // the session is the JSESSIONID of the "Cookie" header
    static string Cookie(Req r) => r.H("Cookie").Split(';').Select(x => x.Trim()).FirstOrDefault(x => x.StartsWith("JSESSIONID="))?[11..] ?? "";
    string Session(Req r) => sessions.GetValueOrDefault(Cookie(r));

    // play authentication: the play URL of a free content; a charged content is never paid for
    JsonObject Play(Req r, Func<JsonObject, bool> match)
    {
        if (Session(r) == null) return Vsp(new(), "125023001", "session has expired");
        if (contents.FirstOrDefault(match) is not JsonObject c) return Vsp(new(), "144020001", "content does not exist");
        var auth = new JsonObject { ["productID"] = "", ["isLocked"] = "0", ["isParentControl"] = "0" };
        if ((int?)c["charge"] == 1)
        {
            auth["productID"] = Str(data["products"][0]["productId"]);
            return Vsp(new() { ["authorizeResult"] = auth }, "144020008", "content not subscribed");
        }
        return Vsp(new() { ["authorizeResult"] = auth, ["playURL"] = Url(c) });
    }
}
