// Stand-in for the retailer's product service (HTTP + JSON) that photoMan calls through photoBLL.WebServiceBLL.
// The real service can't be had here. This program answers only the paths WebServiceBLL calls, all of them POST
// with a JSON body. It loads its data from data.json (beside the executable) when it starts, then keeps it in
// memory: it filters by the request's fields, stores what is sent and answers later requests from that state.
// Run: dotnet run --project stubs/ProductService [-- <port>]   (it listens on 127.0.0.1 only; the default port is 5080)
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ProductService;

static class Program
{
    static Db db;
    static int nextPic;                                   // the next picture id is "P" + nextPic
    static readonly List<JsonNode> borrows = new();       // FbBorrow lists, as sent
    static object ftp;                                    // the last FTP settings sent to updateftpConfig
    static readonly string[] Status = { "未上架", "已上架", "已下架" };   // sellingStatus "0" / "1" / "2"
    static readonly JsonNodeOptions NodeOpts = new() { PropertyNameCaseInsensitive = true };
    static readonly JsonSerializerOptions Opts = new()
    {
        IncludeFields = true, PropertyNameCaseInsensitive = true, AllowTrailingCommas = true,
        ReadCommentHandling = JsonCommentHandling.Skip, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    // Path → handler. A handler gets the request body (an object or an array) and returns the answer to serialise.
    static readonly Dictionary<string, Func<JsonNode, object>> Routes = new(StringComparer.OrdinalIgnoreCase)
    {
        ["/store/GetModOrgStruct"] = r => db.orgs.Where(o => Eq(r, "type", o.type) && Eq(r, "code", o.code))
            .Select(o => new { o.code, o.name, o.storeType }).ToList(),
        ["/store/GetModCounter"] = r => db.counters.Where(c => Eq(r, "storeCode", c.storeCode) && Eq(r, "code", c.code) && Like(r, "name", c.name))
            .Select(c => new { c.code, c.name, c.storeCode }).ToList(),
        ["/product/GetBrand"] = r => db.brands.Where(b => Eq(r, "code", b.code) && Eq(r, "storeType", b.storeType) && Like(r, "name", b.name))
            .Select(b => new { b.code, b.name, b.storeType }).ToList(),
        ["/product/selectColorDict"] = r => db.colors.Skip(Math.Max(0, Int(r, "start", 0)))
            .Take(Int(r, "limit", 0) is int l && l > 0 ? l : int.MaxValue).ToList(),
        ["/product/getCatePropBySpuCode"] = r => new
        {
            data = CatsOf(db.products.Where(p => p.product_sid == S(r, "productCode")))
                .Select(x => new { channelName = x.ch.name, categoryCode = x.c.code, categoryName = x.c.name }).ToList()
        },
        ["/product/GetModProductInfoTwo"] = ProductQuery,
        ["/product/getProductInfoBySpuAndColor"] = r => new
        {
            data = Items(r).SelectMany(i => db.products.Where(p => p.product_sid == S(i, "productCode") && Eq(i, "colorCode", p.colorCode)))
                .Distinct().Select(Goods).ToList()
        },
        ["/product/SendGoodsInfo"] = SendGoodsInfo,
        ["/product/Shelves"] = Shelves,
        ["/category/GetModProductCategory"] = r => db.industryCategories.Select(c => new { c.code, c.name, c.parentCode }).ToList(),
        ["/category/GetAttributeCateGory"] = r => (db.industryCategories.FirstOrDefault(c => c.code == S(r, "categorySid"))?.groups ?? new())
            .Select(g => db.attributeGroups.FirstOrDefault(x => x.code == g)).Where(g => g != null).ToList(),
        ["/channel/GetChannelInfo"] = r => new
        {
            data = db.channels.Where(ch => S(r, "spuCode") is not string sid || db.products.Any(p => p.product_sid == sid
                && (p.channels.Contains(ch.sid) || p.categories.Any(c => Cat(c.categoryCode).ch == ch))))
                .Select(ch => new { ch.sid, ch.code, ch.name }).ToList()
        },
        ["/channel/GetShowClassInfo"] = r => db.channels.Where(ch => S(r, "channelSid") is not string s || s == ch.sid || s == ch.code)
            .SelectMany(ch => ch.categories).Select(c => new { c.code, c.name, c.parentCode }).ToList(),
        ["/channel/GetGoodsArributeInfo"] = r => (Cat(S(r, "categorySid")).c?.props ?? new())
            .Select(id => db.props.FirstOrDefault(x => x.propsSid == id)).Where(x => x != null).ToList(),
        ["/channel/GetShowClassAtrributeInfo"] = r => CatsOf(db.products.Where(p => p.shoProCode == S(r, "shoProCode")))
            .Select(x => new { propsSid = x.c.code, propsName = x.c.name, notNull = 0, isEnumProp = "", listAtrributeValues = new List<object>() }).ToList(),
        ["/picture/SendPictrueInfo"] = SendPictrueInfo,
        ["/picture/updatePrctureInfoBySid"] = UpdatePictures,
        ["/photo/DeleteGoodsInfo"] = DeleteGoodsInfo,
        ["/photo/getPhotoStatusBySpuCodeAndColor"] = r => new { data = new { photoStatus = Find(S(r, "productCode"), S(r, "color"))?.photoStatus ?? 0 } },
        ["/photo/FbBorrow"] = r =>
        {
            var list = Items(r).ToList();
            if (list.Count == 0) return new { success = "false" };
            borrows.AddRange(list.Select(x => x.DeepClone()));
            Console.WriteLine($"  borrow list: {list.Count} goods added, {borrows.Count} in all");
            return new { success = "true" };
        },
        ["/pack/GetPackDescInfo"] = GetPackDescInfo,
        ["/special/getContentByKuanAndColor"] = r => Find(S(r, "productCode"), S(r, "colorCode")) is Product p
            ? new { success = "true", data = new { packDesc = p.packDesc ?? "", shortDesc = p.shortDesc ?? "", longDesc = p.longDesc ?? "" } }
            : new { success = "false", data = new { packDesc = "", shortDesc = "", longDesc = "" } },
        ["/special/getSkuCodeBySpuAndColor"] = r => Find(S(r, "productCode"), S(r, "colorCode")) is Product p
            ? new { success = "true", data = p.skuCode ?? "" } : new { success = "false", data = "" },
        ["/special/GetSpecial"] = r =>
        {
            var p = Find(S(r, "product_sid"), S(r, "colorCode"), anyColour: true);
            return new
            {
                data = db.counters.Where(c => p != null && c.brandCode == p.brandCode && Eq(r, "storeCode", c.storeCode))
                    .Select(c => new { specialCounterCode = c.code, specialCounterName = c.name, levelss = c.level }).ToList()
            };
        },
        ["/special/GetModSize"] = r => new
        {
            data = Items(r).Select(i => new
            {
                size = (Find(S(i, "product_sid"), S(i, "colorCode"), anyColour: true)?.sizes ?? new()).Select(s => new { size = s }).ToList()
            }).ToList()
        },
        ["/special/GetClassification"] = r => new { data = db.brands.Where(b => Eq(r, "brandCode", b.code)).SelectMany(b => b.sizeCharts).ToList() },
        ["/special/SetImgSizeUrl"] = SetImgSizeUrl,
        ["/config/updateftpConfig"] = r =>
        {
            if (S(r, "ftpip") is not string ip) return new { success = false, errMsg = "FTP地址不能为空" };
            ftp = new { ftpip = ip, port = Int(r, "port", 21), ftpuser = S(r, "ftpuser"), ftppwd = S(r, "ftppwd") };
            Console.WriteLine("  FTP settings: " + JsonSerializer.Serialize(ftp, Opts));
            return new { success = true, errMsg = "" };
        },
    };

    static void Main(string[] args)
    {
        int port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 5080;
        db = JsonSerializer.Deserialize<Db>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")), Opts);
        foreach (var pr in db.products) pr.attribute ??= pr.categories.Count > 0 ? "是" : "否";
        nextPic = db.products.SelectMany(x => x.picList).Select(x => int.TryParse(x.picSid?.TrimStart('P'), out var n) ? n : 0)
            .DefaultIfEmpty(1000).Max() + 1;

        var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        Console.WriteLine($"Product-service stand-in on http://127.0.0.1:{port}/ ({db.products.Count} products, {Routes.Count} paths)");
        while (true)
        {
            var ctx = listener.GetContext();     // one request at a time, so the in-memory state needs no locks
            try { Handle(ctx); }
            catch (Exception e) { Console.Error.WriteLine($"{ctx.Request.Url?.AbsolutePath}: {e.Message}"); try { ctx.Response.Abort(); } catch { } }
        }
    }

    static void Handle(HttpListenerContext ctx)
    {
        var path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
        int code = 200;
        object answer;
        if (!Routes.TryGetValue(path, out var route)) (code, answer) = (404, Error("unknown path " + path));
        else if (ctx.Request.HttpMethod != "POST") (code, answer) = (405, Error("POST only"));
        else
        {
            string body;
            using (var rd = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = rd.ReadToEnd();
            JsonNode req = null;
            try { req = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body, NodeOpts); }
            catch (JsonException e) { req = null; body = e.Message; }
            if (req is not (JsonObject or JsonArray)) (code, answer) = (400, Error("bad JSON: " + body));
            else
            {
                try { answer = route(req); }
                catch (Exception e) { (code, answer) = (500, Error(e.Message)); }
            }
        }
        var bytes = JsonSerializer.SerializeToUtf8Bytes(answer, answer.GetType(), Opts);
        Console.WriteLine($"{ctx.Request.HttpMethod} {path} -> {code}");
        ctx.Response.StatusCode = code;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = bytes.Length;
        ctx.Response.OutputStream.Write(bytes);
        ctx.Response.Close();
    }

    // ---- handlers that change state or need more than one expression ----

    static object ProductQuery(JsonNode r)
    {
        var st = S(r, "sellingStatus");
        if (int.TryParse(st, out var i) && i >= 0 && i < Status.Length) st = Status[i];
        var saps = (S(r, "sapShoProCode") ?? "").Split(new[] { ',', '，', ';', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        var list = db.products.Where(p => Eq(r, "brandCode", p.brandCode) && Eq(r, "colorName", p.colorName) && Eq(r, "modelCode", p.modelCode)
            && Eq(r, "shoProCode", p.shoProCode) && (saps.Length == 0 || saps.Contains(p.sapShoProCode)) && (st == null || st == p.sellingStatus));
        return new { data = list.Select(Goods).ToList() };
    }

    static object SendGoodsInfo(JsonNode r)
    {
        string sid = S(r, "product_sid"), color = S(r, "colorCode");
        if (Find(sid, color) is not Product p) return Res($"商品{sid}-{color}不存在");
        var sent = new List<ProductCategory>();
        foreach (var c in Items(N(r, "channelCategory")))
        {
            var code = S(c, "categoryCode");
            if (Cat(code).c == null) return Res($"展示分类{code}不存在");
            sent.RemoveAll(x => x.categoryCode == code);
            sent.Add(new ProductCategory
            {
                categoryCode = code,
                attributeList = Items(N(c, "attributeList")).Select(a => new ProductAttr
                {
                    propSid = S(a, "propSid"), propName = S(a, "propName"), valueSid = S(a, "valueSid"),
                    valueName = S(a, "valueName"), notNull = S(a, "notNull"),
                }).ToList(),
            });
        }
        if (S(r, "shortDescription") is string sd) p.shortDesc = sd;
        if (S(r, "longDescription") is string ld) p.longDesc = ld;
        // The categories sent replace the product's categories in the same channels; other channels keep theirs.
        var channels = sent.Select(c => Cat(c.categoryCode).ch).ToHashSet();
        p.categories.RemoveAll(c => Cat(c.categoryCode).ch is not Channel ch || channels.Contains(ch));
        p.categories.AddRange(sent);
        p.attribute = "是";
        return Res(null);
    }

    static object Shelves(JsonNode r)
    {
        var msgs = new List<string>();
        foreach (var i in Items(r))
        {
            string sid = S(i, "product_sid"), color = S(i, "colorCode"), state = S(i, "shelvesState");
            var p = Find(sid, color);
            if (p == null) msgs.Add($"商品{sid}-{color}不存在");
            else if (state != "1") msgs.Add($"商品{sid}-{color}上下架状态{state}无效");
            else if (p.categories.Count == 0) msgs.Add($"商品{sid}-{color}无展示分类，不能上架");
            else p.sellingStatus = Status[1];
        }
        return new { data = msgs };
    }

    static object SendPictrueInfo(JsonNode r)
    {
        string sid = S(r, "productCode"), color = S(r, "colorCode");
        var ids = new List<object>();
        if (Find(sid, color) is not Product p) return new { success = "false", data = new { errorMsg = $"商品{sid}-{color}不存在", sidList = ids } };
        foreach (var x in Items(N(r, "pictureList")))
        {
            var pic = new Pic { picSid = "P" + nextPic++, imgURL = S(x, "url"), isMain = S(x, "isMain") ?? "1" };
            if (pic.isMain == "0") p.picList.ForEach(q => q.isMain = "1");    // one main picture per product colour
            p.picList.Add(pic);
            ids.Add(new { photoCode = S(x, "photoCode"), pcmSid = pic.picSid });
        }
        return new { success = "true", data = new { errorMsg = "", sidList = ids } };
    }

    static object UpdatePictures(JsonNode r)
    {
        var type = S(r, "type");
        var hits = Items(N(r, "data")).Select(x => S(x, "sid"))
            .Select(sid => (sid, p: db.products.FirstOrDefault(p => p.picList.Any(q => q.picSid == sid)))).ToList();
        string err = type != "2" && type != "4" ? $"type {type} 无效（2 设主图，4 删除）"
            : hits.Count == 0 ? "没有图片"
            : hits.Where(h => h.p == null).Select(h => $"图片{h.sid}不存在").FirstOrDefault();
        if (err != null) return new { success = "false", errorMsg = err };
        foreach (var (sid, p) in hits)
            if (type == "2") p.picList.ForEach(q => q.isMain = q.picSid == sid ? "0" : "1");
            else p.picList.RemoveAll(q => q.picSid == sid);
        return new { success = "true" };
    }

    static object DeleteGoodsInfo(JsonNode r)
    {
        var items = Items(r).Select(i => (i, p: Find(S(i, "productCode"), S(i, "color")))).ToList();
        if (items.FirstOrDefault(x => x.p == null).i is JsonObject bad) return Res($"商品{S(bad, "productCode")}-{S(bad, "color")}不存在");
        foreach (var (i, p) in items) p.photoStatus = Int(i, "status", 0);
        return Res(null);
    }

    static object GetPackDescInfo(JsonNode r)
    {
        bool isNew = N(r, "productSid") != null || N(r, "contents") != null;   // PackingDataNew, else the older PackingData
        string sid = S(r, isNew ? "productSid" : "productCode"), color = S(r, isNew ? "color" : "colorCode");
        if (Find(sid, color) is not Product p) return Res($"商品{sid}-{color}不存在");
        if (S(r, isNew ? "contents" : "packDesc") is string html) p.packDesc = html;
        if (isNew && S(r, "shortDesc") is string sd) p.shortDesc = sd;
        if (isNew && S(r, "longDesc") is string ld) p.longDesc = ld;
        return Res(null);
    }

    static object SetImgSizeUrl(JsonNode r)
    {
        var items = Items(r).Select(i => (i, c: db.brands.FirstOrDefault(b => b.code == S(i, "brandCode"))?.sizeCharts
            .FirstOrDefault(c => c.cateCode == S(i, "cateCode")))).ToList();
        if (items.Count == 0) return Res("没有数据");
        if (items.FirstOrDefault(x => x.c == null).i is JsonObject bad) return Res($"品牌{S(bad, "brandCode")}没有尺码分类{S(bad, "cateCode")}");
        foreach (var (i, c) in items) c.sizePictureUrl = S(i, "sizePictureUrl") ?? "";
        return Res(null);
    }

    // ---- helpers ----

    // ResutlService / SizeImgResult: {success:"true"|"false", data:{errorMsg}}
    static object Res(string err) => new { success = err == null ? "true" : "false", data = new { errorMsg = err ?? "" } };
    static object Error(string msg) => new { success = "false", errorMsg = msg };

    static object Goods(Product p) => new
    {
        p.product_sid, p.product_name, p.colorCode, p.colorMa,
        brandName = db.brands.FirstOrDefault(b => b.code == p.brandCode)?.name ?? "",
        p.modelCode, p.shoProCode, p.sellingStatus, p.attribute,
        picList = p.picList.Select(x => new { x.picSid, x.imgURL, x.isMain }).ToList(),
    };

    // A product colour by sid + colour code; anyColour: a missing colour code takes the first colour of that sid.
    static Product Find(string sid, string color, bool anyColour = false) =>
        db.products.FirstOrDefault(p => p.product_sid == sid && (p.colorCode == color || anyColour && color == null));

    // A display category by code, with its channel.
    static (Channel ch, ShowClass c) Cat(string code) =>
        db.channels.SelectMany(ch => ch.categories.Select(c => (ch, c))).FirstOrDefault(x => x.c.code == code);

    // The display categories the given product colours are in, once each.
    static IEnumerable<(Channel ch, ShowClass c)> CatsOf(IEnumerable<Product> ps) =>
        ps.SelectMany(p => p.categories).Select(pc => Cat(pc.categoryCode)).Where(x => x.c != null).Distinct();

    // The request's object (the first element when an array came), its items (an array's objects, or the object itself).
    static JsonObject Obj(JsonNode n) => n as JsonObject ?? (n as JsonArray)?.FirstOrDefault() as JsonObject;
    static IEnumerable<JsonObject> Items(JsonNode n) => n is JsonArray a ? a.OfType<JsonObject>() : n is JsonObject o ? new[] { o } : Array.Empty<JsonObject>();
    static JsonNode N(JsonNode n, string key) => Obj(n) is JsonObject o && o.TryGetPropertyValue(key, out var v) ? v : null;

    // A field read leniently: a string, number or bool as text; null / "" / missing → null (= no filter).
    static string S(JsonNode n, string key)
    {
        if (N(n, key) is not JsonValue v) return null;
        var s = v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>().Trim() : v.ToJsonString();
        return s == "" ? null : s;
    }
    static int Int(JsonNode n, string key, int dflt) => int.TryParse(S(n, key), out var i) ? i : dflt;
    static bool Eq(JsonNode n, string key, string value) => S(n, key) is not string f || f == value;
    static bool Like(JsonNode n, string key, string value) => S(n, key) is not string f || (value ?? "").Contains(f, StringComparison.OrdinalIgnoreCase);
}
