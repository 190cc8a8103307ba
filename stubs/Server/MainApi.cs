/*
 * Serves the MAIN program's endpoints from memory. Map builds the one instance and adds middleware
 * that runs requests under the /customer-consumer, /auth-consumer, /nas/ and /umc/ prefixes one at
 * a time, answering 401 to a customer-consumer call whose Bearer token is unknown, expired or
 * names a removed user. Content, users and the version record are read from the given JSON tree,
 * and user changes are written into it; tokens, SMS codes, favourites and views sit in
 * dictionaries. Credentials arrive as hex AES ciphertext that Dec opens, giving null on bad input.
 * Most replies use Env's header-and-body envelope; sign-in answers are flat.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server;

// The MAIN program's endpoints: content from data.json "main",
// what a user does (sign-in, favourites, views, profile, usage reports) kept in memory.
public class MainApi
{
    // The client's Utils.IOUtils.EncryptString: AES-128-ECB, PKCS7, this key as UTF-8, lower-case hex; null/"" stays as is.
    const string CipherKey = "luoyan-vr-portal";
    const string V1 = "/customer-consumer/v1", V2 = "/customer-consumer/v2";
    static readonly JsonSerializerOptions Out = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static readonly string[] Stores = { null, "videos", "games", "apps", "lives" }; // index = content type: 1 video, 2 game, 3 app, 4 live
    static readonly Dictionary<int, string> Msg = new()
    {
        [1000] = "操作成功", [1001] = "操作失败，存在已有属性", [1002] = "数据不存在", [1004] = "不允许此操作",
        [1010] = "用户名或密码错误", [1011] = "验证码错误", [1013] = "用户不存在"
    };

    static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");

    record Session(string User, DateTime Until, string Refresh);

    public static MainApi Current { get; private set; } // the last server built (tests read Reports through it)
    public readonly List<JsonObject> Reports = new();
    public JsonNode LatestVersion { get => _data["app_version"]; set => _data["app_version"] = value; } // data.json's, which tests change

    readonly JsonNode _data;
    readonly SemaphoreSlim _gate = new(1, 1);
    readonly Dictionary<string, Session> _tokens = new();
    readonly Dictionary<string, string> _refresh = new(); // refresh token -> user id
    readonly Dictionary<string, string> _codes = new(); // phone -> SMS code last issued
    readonly Dictionary<string, string> _umc = new(); // one-key login token -> phone number
    readonly Dictionary<string, List<(string Type, string Id)>> _favs = new();
    readonly Dictionary<string, List<JsonObject>> _views = new();
    int _seq = 2000;

    MainApi(JsonNode data) => _data = data;

    public static void Map(WebApplication app, JsonNode data)
    {
        var s = Current = new MainApi(data);
        app.Use(async (HttpContext c, RequestDelegate next) =>
        {
            var p = c.Request.Path.Value ?? "";
            if (!p.StartsWith("/customer-consumer") && !p.StartsWith("/auth-consumer") && !p.StartsWith("/nas/") && !p.StartsWith("/umc/"))
            {
                await next(c);
                return;
            }
            await s._gate.WaitAsync(); // one MAIN request at a time: the state below is plain collections
            try
            {
                var auth = c.Request.Headers.Authorization.ToString();
                if (p.StartsWith("/customer-consumer") && auth.StartsWith("Bearer ") && !s.Valid(auth[7..], out _))
                    c.Response.StatusCode = 401;
                else
                    await next(c);
            }
            finally { s._gate.Release(); }
        });
        s.MapAuth(app);
        s.MapContent(app);
        s.MapUser(app);
    }

    // ---- sign-in (flat OAuth answers) and account ----
    void MapAuth(WebApplication app)
    {
        app.MapPost("/auth-consumer/oauth/token", async (HttpContext c) =>
        {
            var f = await c.Request.ReadFormAsync();
            switch (f["grant_type"].ToString())
            {
                case "guest":
                    return Flat(Issue(null));
                case "refresh_token":
                    return _refresh.Remove(f["refresh_token"].ToString(), out var id) && UserById(id) != null
                        ? Flat(Issue(id)) : FlatFail(1004, "登录已失效，请重新登录");
                case "vr_login" when f["login_type"] == "password":
                    var u = FindUser(Dec(f["username"]));
                    var pwd = Dec(f["password"]);
                    return u != null && pwd != null && pwd == (string)u["password"] ? Flat(Issue((string)u["id"])) : FlatFail(1010);
                case "vr_login" when f["login_type"] == "phone_sms_code":
                    var phone = Dec(f["phone"]);
                    if (!UseCode(phone, Dec(f["verify_code"]))) return FlatFail(1011);
                    return Flat(Issue((string)(FindUser(phone) ?? Register(phone))["id"]));
                case "vr_login" when f["login_type"] == "tyrz": // one-key login: a token the carrier handed out for the phone's number, used once
                    if (!_umc.Remove(f["tyrz_token"].ToString(), out var number)) return FlatFail(1004);
                    return Flat(Issue((string)(FindUser(number) ?? Register(number))["id"]));
                default:
                    return FlatFail(1004);
            }
        });
        // The carrier's token service (China Mobile's one-key login, asked by the phone for its SIM number).
        app.MapPost("/umc/token", async (HttpContext c) =>
        {
            var phone = (await c.Request.ReadFormAsync())["phone"].ToString();
            if (phone.Length != 11) return Results.BadRequest();
            var token = RandomNumberGenerator.GetHexString(32, true);
            _umc[token] = phone;
            return Results.Json(new { token });
        });
        app.MapDelete("/auth-consumer/oauth/exit", async (HttpContext c) =>
        {
            var f = await c.Request.ReadFormAsync();
            if (_tokens.Remove(f["token"].ToString(), out var t) && t.Refresh != null) _refresh.Remove(t.Refresh);
            return Ok();
        });

        app.MapPost(V1 + "/message/verification_code", (HttpContext c) =>
        {
            var type = Q(c, "sms_type");
            var phone = Phone(Q(c, "phone"), Q(c, "username"));
            if (phone == null) return Err(1013);
            if (FindUser(phone) == null && type is "find_password" or "bind_password" or "unregister") return Err(1013);
            var code = RandomNumberGenerator.GetInt32(1000000).ToString("D6");
            _codes[phone] = code;
            Console.WriteLine($"[main] SMS code for {phone} ({type}): {code}");
            return Ok(new JsonObject { ["effective_time"] = "300", ["create_time"] = Now(), ["desc"] = "验证码已发送" });
        });
        app.MapPost(V1 + "/message/verification_code/check", async (HttpContext c) =>
        {
            var b = await Body(c);
            var phone = Phone(S(b, "phone"), S(b, "username"));
            var ok = phone != null && _codes.TryGetValue(phone, out var k) && k == Dec(S(b, "message_code"));
            return ok ? Ok(new JsonObject { ["desc"] = "" }) : Err(1011);
        });
        async Task<IResult> SetPassword(HttpContext c)
        {
            var b = await Body(c);
            var phone = Phone(S(b, "phone"), S(b, "username"));
            var u = FindUser(phone);
            if (u == null) return Err(1013);
            if (!UseCode(phone, Dec(S(b, "message_code")))) return Err(1011);
            u["password"] = Dec(S(b, "password"));
            return Ok();
        }
        app.MapMethods(V2 + "/users/reset_pass", new[] { "PATCH" }, (Delegate)SetPassword);
        app.MapMethods(V2 + "/users/update_pass", new[] { "PATCH" }, (Delegate)SetPassword);
        app.MapMethods(V2 + "/users/reset_phone", new[] { "PATCH" }, async (HttpContext c) =>
        {
            var b = await Body(c);
            string old = Dec(S(b, "old_phone")), phone = Dec(S(b, "phone"));
            var u = FindUser(old);
            if (u == null) return Err(1013);
            if (string.IsNullOrEmpty(phone) || FindUser(phone) != null) return Err(1001);
            if (!_codes.TryGetValue(old, out var k) || k != Dec(S(b, "old_message_code"))) return Err(1011);
            if (!UseCode(phone, Dec(S(b, "message_code")))) return Err(1011);
            _codes.Remove(old);
            u["phone"] = phone;
            return Ok();
        });

        app.MapGet(V2 + "/users", (HttpContext c) => Me(c) is { } u ? Ok(UserInfo(u)) : Err(1004));
        app.MapMethods(V2 + "/users", new[] { "PATCH" }, async (HttpContext c) =>
        {
            var u = Me(c);
            if (u == null) return Err(1004);
            var b = await Body(c);
            if (int.TryParse(S(b, "gender"), out var g)) u["gender"] = g;
            if (S(b, "nickname") is { } n) u["nickname"] = n;
            if (S(b, "head_portrait_url") is { } h) u["head_portrait_url"] = h;
            return Ok(UserInfo(u));
        });
        app.MapDelete(V2 + "/users", (HttpContext c) =>
        {
            var u = Me(c);
            if (u == null) return Err(1004);
            var phone = Dec(Q(c, "phone"));
            if (phone != (string)u["phone"] || !UseCode(phone, Dec(Q(c, "message_code")))) return Err(1011);
            var id = (string)u["id"];
            _data["users"].AsArray().Remove(u);
            _favs.Remove(id);
            _views.Remove(id);
            return Ok();
        });
        app.MapGet(V2 + "/users/head_portraits", () => Ok(_data["avatars"].AsArray().Select(a => a.DeepClone()).ToArray()));
    }

    // ---- menus, resources, topics, search, details, games, apps, update, downloads ----
    void MapContent(WebApplication app)
    {
        app.MapGet(V1 + "/m/marketing/channel_resources", (HttpContext c) => Ok(Page(c, _data["menus"].AsArray())));
        app.MapGet(V1 + "/m/marketing/resources/{id}/sub_resources", (HttpContext c, string id) =>
            _data["resources"][id] is JsonArray a ? Ok(Page(c, a.Select(Res))) : Err(1002));
        app.MapGet(V1 + "/m/marketing/resources/root_resources", (HttpContext c) =>
        {
            var topic = Q(c, "resourceContent");
            var page = _data["menus"].AsArray().FirstOrDefault(m => (int)m["type"] is 2 or 16
                && _data["resources"][(string)m["id"]] is JsonArray a && a.Any(r => (string)r["resource_content"] == topic));
            return page == null ? Err(1002) : Ok(new JsonObject { ["id"] = (string)page["id"], ["type"] = (int)page["type"] });
        });
        app.MapGet(V1 + "/m/topics/{id}/contents", (HttpContext c, string id) =>
            Topic(id) is { } t ? Ok(Page(c, TopicItems(t))) : Err(1002));
        app.MapGet(V1 + "/m/topics/contents/recommend", (HttpContext c) =>
        {
            var id = Q(c, "content_id");
            var t = _data["topics"].AsArray().FirstOrDefault(x => x["contents"].AsArray().Any(r => (string)r["id"] == id));
            var items = t == null ? new JsonObject[0] : TopicItems(t).Where(x => (string)x["content_id"] != id).ToArray();
            return Ok(new JsonObject { ["display_type"] = (int?)t?["display_type"] ?? -1, ["contents"] = new JsonArray(items) });
        });
        app.MapGet(V1 + "/m/contents", (HttpContext c) =>
        {
            var word = Q(c, "keyword") ?? "";
            var hits = word.Length == 0 ? Enumerable.Empty<JsonNode>() : new[] { "1", "4", "2", "3" }
                .SelectMany(t => Store(t).Select(o => (t, o: o.AsObject())))
                .Where(x => Online(x.o) && Title(x.o).Contains(word, StringComparison.OrdinalIgnoreCase))
                .Select(x => Item(x.t, x.o));
            return Ok(Page(c, hits));
        });
        app.MapGet(V1 + "/m/home/validation/{id}", (HttpContext c, string id) =>
            Find(Q(c, "type"), id) is { } o && Online(o) ? Ok(JsonValue.Create(id)) : Err(1002, "该资源已下线"));
        app.MapGet(V1 + "/m/home/videos/{id}", (HttpContext c, string id) => Detail(c, "1", id));
        app.MapGet(V1 + "/m/home/lives/{id}", (HttpContext c, string id) => Detail(c, "4", id));
        app.MapGet(V1 + "/m/games", (HttpContext c) =>
            Ok(Page(c, Store("2").Where(g => Online(g)).Select(g => WithFav(c, "2", g.AsObject())))));
        app.MapGet(V1 + "/m/games/{id}", (HttpContext c, string id) => Detail(c, "2", id));
        app.MapGet(V1 + "/m/games/third_url", (HttpContext c) =>
            Find("2", Q(c, "id")) is { } g && (long?)g["enter_type"] == 1 ? Ok(g["url"].DeepClone()) : Err(1002));
        app.MapGet(V1 + "/m/apps/{id}", (HttpContext c, string id) => Detail(c, "3", id));
        app.MapGet(V1 + "/m/plug_in_components/{id}", (string id) =>
            _data["plugins"].AsArray().FirstOrDefault(p => (string)p["id"] == id) is { } p ? Ok(p.DeepClone()) : Err(1002));
        app.MapGet(V1 + "/files/{**id}", () => Results.File(Png, "image/png")); // covers, icons, avatars: one small picture
        app.MapGet(V1 + "/machine_versions/latest", () =>
            Env(1000, _data["app_version"] is { } v ? new JsonArray(v.DeepClone()) : null)); // body null = up to date

        // Downloads: each known package is served as the one small file in files/.
        app.MapGet(V1 + "/m/apps/download", (HttpContext c) => Package(Find("3", Q(c, "id"))?["package_url"]));
        app.MapGet(V1 + "/m/games/download", (HttpContext c) => Package(Find("2", Q(c, "id"))?["url"]));
        app.MapGet(V1 + "/m/plug_in_components/download", (HttpContext c) =>
            Package(_data["plugins"].AsArray().FirstOrDefault(p => (string)p["id"] == Q(c, "id"))?["package_url"]));
        app.MapGet("/nas/{**path}", (string path) =>
            Package((string)_data["app_version"]?["package_url"] == path ? _data["app_version"]["package_url"] : null));
    }

    // ---- favourites, views/history, usage reports ----
    void MapUser(WebApplication app)
    {
        app.MapPost(V1 + "/user_favorites", Task<IResult> (HttpContext c) => Favourite(c, true));
        app.MapDelete(V1 + "/user_favorites", Task<IResult> (HttpContext c) => Favourite(c, false));
        app.MapGet(V1 + "/m/user_favorites", (HttpContext c) => Me(c) is { } u
            ? Ok(Page(c, Favs(u).Select(f => Find(f.Type, f.Id) is { } o ? Item(f.Type, o) : null).Where(x => x != null)))
            : Err(1004));
        app.MapPost(V1 + "/m/user_views", async (HttpContext c) =>
        {
            var u = Me(c);
            if (u == null) return Err(1004);
            var b = await Body(c);
            string id = S(b, "related_id"), type = S(b, "related_type");
            if (Find(type, id) == null) return Err(1002);
            var list = Views(u);
            var v = list.FirstOrDefault(x => (string)x["related_id"] == id && (string)x["related_type"] == type);
            if (v == null)
                v = new JsonObject
                {
                    ["id"] = "vw" + ++_seq, ["create_by"] = (string)u["id"], ["related_id"] = id, ["related_type"] = type,
                    ["create_time"] = Now(), ["view_num"] = 0, ["channel_id"] = c.Request.Headers["channel"].ToString()
                };
            list.Remove(v);
            list.Insert(0, v); // newest first
            v["view_num"] = (int)v["view_num"] + 1;
            v["update_time"] = Now();
            return Ok(v.DeepClone());
        });
        app.MapGet(V1 + "/m/user_views", (HttpContext c) =>
        {
            var u = Me(c);
            if (u == null) return Err(1004);
            var items = Views(u).Select(v =>
            {
                if (Find((string)v["related_type"], (string)v["related_id"]) is not { } o) return null;
                var x = Item((string)v["related_type"], o);
                foreach (var k in new[] { "id", "create_by", "create_time", "update_time", "view_num" }) x[k] = v[k].DeepClone();
                return x;
            }).Where(x => x != null);
            return Ok(Page(c, items));
        });
        app.MapPost(V1 + "/external_statistics/content", async (HttpContext c) =>
        {
            var b = await Body(c) ?? new JsonObject();
            b["user_id"] = (string)Me(c)?["id"];
            b["report_time"] = Now();
            Reports.Add(b);
            Console.WriteLine($"[main] usage report #{Reports.Count}: {b.ToJsonString(Out)}");
            return Ok(JsonValue.Create(Reports.Count.ToString()));
        });
    }

    // ---- helpers ----
    static IResult Env(int code, JsonNode body, string msg = null) => Results.Text(new JsonObject
    {
        ["header"] = new JsonObject
        {
            ["msg_id"] = Guid.NewGuid().ToString("N"), ["result_code"] = code,
            ["system_time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["version"] = "1.0",
            ["result_message"] = msg ?? Msg.GetValueOrDefault(code, "系统错误")
        },
        ["body"] = body
    }.ToJsonString(Out), "application/json; charset=utf-8");

    static IResult Ok(params JsonNode[] body) => Env(1000, new JsonArray(body));
    static IResult Err(int code, string msg = null) => Env(code, new JsonArray(), msg);
    static IResult Flat(JsonObject o) => Results.Text(o.ToJsonString(Out), "application/json; charset=utf-8");
    static IResult FlatFail(int code, string msg = null) => Flat(new JsonObject
        { ["result_code"] = code, ["result_message"] = msg ?? Msg[code], ["error"] = "invalid_grant" });

    static string Q(HttpContext c, string k) => c.Request.Query.TryGetValue(k, out var v) ? v.ToString() : null;
    static string S(JsonObject b, string k) => b?[k]?.ToString();
    static async Task<JsonObject> Body(HttpContext c) => await c.Request.ReadFromJsonAsync<JsonObject>();
    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    static string Title(JsonNode o) => (string)(o["title"] ?? o["name"]);
    static bool Online(JsonNode o) => (int?)o["display"] != 0 && (int?)o["online_status"] != 0;

    static string Dec(string hex)
    {
        if (string.IsNullOrEmpty(hex)) return hex;
        try
        {
            using var aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(CipherKey);
            return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromHexString(hex), PaddingMode.PKCS7));
        }
        catch (Exception) { return null; }
    }

    static JsonObject Page(HttpContext c, IEnumerable<JsonNode> items)
    {
        var all = items.ToList();
        var num = int.TryParse(Q(c, "page_num"), out var n) && n > 0 ? n : 1;
        var size = int.TryParse(Q(c, "page_size"), out var z) && z > 0 ? z : Math.Max(all.Count, 1);
        return new JsonObject
        {
            ["page_num"] = num, ["page_size"] = size, ["total_records"] = all.Count,
            ["data"] = new JsonArray(all.Skip((num - 1) * size).Take(size).Select(x => x.DeepClone()).ToArray())
        };
    }

    JsonArray Store(string type) => _data[Stores[int.Parse(type)]].AsArray();
    JsonObject Find(string type, string id) =>
        type is "1" or "2" or "3" or "4" ? Store(type).FirstOrDefault(o => (string)o["id"] == id)?.AsObject() : null;
    JsonNode Topic(string id) => _data["topics"].AsArray().FirstOrDefault(t => (string)t["id"] == id);

    IEnumerable<JsonObject> TopicItems(JsonNode t) => t["contents"].AsArray()
        .Select(r => Find((string)r["type"], (string)r["id"]) is { } o ? Item((string)r["type"], o) : null)
        .Where(x => x != null).Select(x => { x["topic_id"] = (string)t["id"]; return x; });

    // A content as a list item (TopicItem / SearchItem); the type-specific field tells the client its kind.
    static JsonObject Item(string type, JsonObject o)
    {
        var id = (string)o["id"];
        var x = new JsonObject
        {
            ["id"] = id, ["content_id"] = id, ["related_id"] = id, ["related_type"] = type, ["category_root_id"] = type,
            ["name"] = Title(o), ["cover_id"] = (o["mobile_cover_id"] ?? o["main_cover_url"] ?? o["cover_picture_url"])?.DeepClone(),
            ["vertical_cover_id"] = o["vertical_cover_id"]?.DeepClone(), ["packages"] = o["packages"]?.DeepClone() ?? new JsonArray(),
            ["terminal"] = o["terminal"]?.DeepClone(), ["compatible_device"] = o["compatible_device"]?.DeepClone(),
            ["create_time"] = o["create_time"]?.ToString()
        };
        switch (type)
        {
            case "1":
                x["video_type"] = o["video_type"]?.DeepClone();
                x["origin_resolution_ratio"] = o["origin_resolution_ratio"]?.DeepClone();
                break;
            case "2": x["game_type"] = o["content_type"]?.DeepClone(); break;
            case "3": x["app_type"] = o["app_type"]?.DeepClone(); break;
            case "4": x["live_state"] = o["state"]?.DeepClone(); break;
        }
        return x;
    }

    // A channel resource with its content's fields in extra_properties (types 11 video, 12 live, 13 game, 14 app).
    JsonNode Res(JsonNode r)
    {
        var x = r.DeepClone().AsObject();
        var type = (int?)x["type"] switch { 11 => "1", 12 => "4", 13 => "2", 14 => "3", _ => null };
        if (Find(type, x["extra_properties"]?["id"]?.ToString()) is { } o)
        {
            var e = o.DeepClone().AsObject();
            e["name"] = Title(o);
            foreach (var (k, v) in x["extra_properties"].AsObject()) e[k] = v?.DeepClone();
            x["extra_properties"] = e;
        }
        if (x["resources"] is JsonArray a) x["resources"] = new JsonArray(a.Select(Res).ToArray());
        return x;
    }

    IResult Detail(HttpContext c, string type, string id) => Find(type, id) is { } o ? Ok(WithFav(c, type, o)) : Err(1002);

    JsonObject WithFav(HttpContext c, string type, JsonObject o)
    {
        var x = o.DeepClone().AsObject();
        x["favorite_status"] = Me(c) is { } u && Favs(u).Contains((type, (string)o["id"]));
        return x;
    }

    async Task<IResult> Favourite(HttpContext c, bool add)
    {
        var u = Me(c);
        if (u == null) return Err(1004);
        var b = await Body(c);
        var f = (Type: S(b, "related_type"), Id: S(b, "related_id"));
        if (Find(f.Type, f.Id) == null) return Err(1002);
        var list = Favs(u);
        list.Remove(f);
        if (add) list.Insert(0, f);
        return Ok();
    }

    List<(string Type, string Id)> Favs(JsonNode u) =>
        _favs.TryGetValue((string)u["id"], out var l) ? l : _favs[(string)u["id"]] = new();
    List<JsonObject> Views(JsonNode u) =>
        _views.TryGetValue((string)u["id"], out var l) ? l : _views[(string)u["id"]] = new();

    static IResult Package(JsonNode name)
    {
        var file = Path.Combine(AppContext.BaseDirectory, "files", "package.apk");
        return name == null || !File.Exists(file) ? Results.NotFound()
            : Results.File(file, "application/vnd.android.package-archive", Path.GetFileName(name.ToString()));
    }

    // ---- users and tokens ----
    JsonObject UserById(string id) => _data["users"].AsArray().FirstOrDefault(u => (string)u["id"] == id)?.AsObject();
    JsonObject FindUser(string key) => string.IsNullOrEmpty(key) ? null
        : _data["users"].AsArray().FirstOrDefault(u => (string)u["phone"] == key || (string)u["username"] == key)?.AsObject();
    string Phone(string phone, string username) => phone != null ? Dec(phone) : (string)FindUser(Dec(username))?["phone"];

    static JsonObject UserInfo(JsonObject u)
    {
        var x = u.DeepClone().AsObject();
        x.Remove("password");
        return x;
    }

    JsonObject Register(string phone)
    {
        var u = new JsonObject
        {
            ["id"] = "u" + ++_seq, ["phone"] = phone, ["password"] = null, ["username"] = "vr_" + phone,
            ["nickname"] = "用户" + phone[^4..], ["gender"] = 0, ["head_portrait_url"] = _data["avatars"][0].DeepClone(),
            ["create_time"] = Now(), ["user_type"] = 1, ["channel"] = "luoyan", ["packages"] = new JsonArray()
        };
        _data["users"].AsArray().Add(u);
        return u;
    }

    bool UseCode(string phone, string code) =>
        phone != null && _codes.TryGetValue(phone, out var k) && k == code && _codes.Remove(phone);

    JsonObject Issue(string user)
    {
        var secs = (int?)_data["token_seconds"] ?? 7200;
        string access = RandomNumberGenerator.GetHexString(32, true), refresh = user == null ? null : RandomNumberGenerator.GetHexString(32, true);
        _tokens[access] = new Session(user, DateTime.UtcNow.AddSeconds(secs), refresh);
        if (refresh != null) _refresh[refresh] = user;
        return new JsonObject
        {
            ["result_code"] = 1000, ["result_message"] = Msg[1000], ["access_token"] = access, ["refresh_token"] = refresh,
            ["token_type"] = "bearer", ["expires_in"] = secs, ["scope"] = "all", ["jti"] = Guid.NewGuid().ToString()
        };
    }

    bool Valid(string token, out Session s) =>
        _tokens.TryGetValue(token, out s) && s.Until > DateTime.UtcNow && (s.User == null || UserById(s.User) != null);

    JsonObject Me(HttpContext c)
    {
        var auth = c.Request.Headers.Authorization.ToString();
        return auth.StartsWith("Bearer ") && Valid(auth[7..], out var s) && s.User != null ? UserById(s.User) : null;
    }
}
