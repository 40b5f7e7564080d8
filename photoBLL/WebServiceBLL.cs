/*
 * Calls a JSON service over HTTP POST. Each public method names one endpoint and posts a body to
 * the configured base url plus that name; most of them then deserialize the reply into a model
 * with Newtonsoft.Json. Methods that take a typed input serialize it through
 * Json.JsonSerializerBySingleData, while methods that take a string pass the caller's JSON through
 * unchanged. FbBorrow and updatePrctureInfoBySid return the raw reply text instead. Every call
 * opens its own WebClient, and nothing is kept between calls.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using DataHelper;
using Newtonsoft.Json;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 商品服务接口：url 为配置的服务地址，各方法在其后加上接口名
    /// </summary>
    public class WebServiceBLL
    {
        /// <summary>
        /// 发送请求，返回服务应答；不带大括号的片段包成对象
        /// </summary>
        private string Post(string url, string method, string json)
        {
            // A null body becomes an empty string, and leading and trailing whitespace is trimmed
            // before the brace test.
            string data = (json ?? string.Empty).Trim();
            // A body that does not start with { or [ is treated as a list of members and wrapped,
            // e.g. "code":"01" becomes {"code":"01"} and an empty body becomes {}.
            if (!data.StartsWith("{") && !data.StartsWith("["))
            {
                data = "{" + data + "}";
            }
            // The using block disposes the client after each call, even when UploadString throws.
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                // The content type and the UTF-8 encoding are set together, so non-ASCII text such
                // as Chinese names is sent and read as UTF-8.
                client.Headers[HttpRequestHeader.ContentType] = "application/json;charset=utf-8";
                // TrimEnd leaves exactly one slash between the base and the method, e.g. a base
                // ending in /api/ plus GetBrand gives .../api/GetBrand. UploadString sends a POST
                // and throws WebException on an error status or a failed connection.
                return client.UploadString(url.TrimEnd('/') + "/" + method, data);
            }
        }

        private T Post<T>(string url, string method, string json)
        {
            // The whole reply is deserialized into T. A reply that is not valid JSON for T makes
            // JsonConvert throw a JsonException.
            return JsonConvert.DeserializeObject<T>(Post(url, method, json));
        }

        #region 门店、专柜、品牌、色系

        public List<ModOrgStruct> GetModOrgStruct(string url, ModOrgStruct_Input input)
        {
            return Post<List<ModOrgStruct>>(url, "GetModOrgStruct", Json.JsonSerializerBySingleData(input));
        }

        public List<ModCounter> GetModCounter(string url, ModCounter_Input input)
        {
            return Post<List<ModCounter>>(url, "GetModCounter", Json.JsonSerializerBySingleData(input));
        }

        public List<ModBrand_Relust> GetBrand(string url, ModBrand_Input input)
        {
            return Post<List<ModBrand_Relust>>(url, "GetBrand", Json.JsonSerializerBySingleData(input));
        }

        /// <summary>
        /// Takes JSON that is already built; Post wraps a fragment that has no braces.
        /// </summary>
        public List<ModelServiceColor> selectColorDict(string url, string json)
        {
            return Post<List<ModelServiceColor>>(url, "selectColorDict", json);
        }

        #endregion

        #region 分类、渠道、属性

        public List<ProductCategory> GetModProductCategory(string url)
        {
            // No input is sent; Post turns the empty body into {}.
            return Post<List<ProductCategory>>(url, "GetModProductCategory", string.Empty);
        }

        public List<AttributeCateGory> GetAttributeCateGory(string url, AttributeCateGory_Input input)
        {
            return Post<List<AttributeCateGory>>(url, "GetAttributeCateGory", Json.JsonSerializerBySingleData(input));
        }

        /// <summary>
        /// Returns one model object rather than a list, so the reply must be a JSON object.
        /// </summary>
        public ChannelRecevieServiceModel GetChannelInfo(string url, string json)
        {
            return Post<ChannelRecevieServiceModel>(url, "GetChannelInfo", json);
        }

        public List<ShowClassServiceModel> GetShowClassInfo(string url, string json)
        {
            return Post<List<ShowClassServiceModel>>(url, "GetShowClassInfo", json);
        }

        public List<ShowClassAtrributeModel> GetGoodsArributeInfo(string url, string json)
        {
            return Post<List<ShowClassAtrributeModel>>(url, "GetGoodsArributeInfo", json);
        }

        public List<ShowClassAtrributeModel> GetShowClassAtrributeInfo(string url, string json)
        {
            return Post<List<ShowClassAtrributeModel>>(url, "GetShowClassAtrributeInfo", json);
        }

        public ShowClassModel getCatePropBySpuCode(string url, string json)
        {
            return Post<ShowClassModel>(url, "getCatePropBySpuCode", json);
        }

        #endregion

        #region 商品

        /// <summary>
        /// This method and getProductInfoBySpuAndColor both deserialize into the same
        /// ListGoodsRecevieServiceModel type.
        /// </summary>
        public ListGoodsRecevieServiceModel GetModProductInfoTwo(string url, string json)
        {
            return Post<ListGoodsRecevieServiceModel>(url, "GetModProductInfoTwo", json);
        }

        public ListGoodsRecevieServiceModel getProductInfoBySpuAndColor(string url, string json)
        {
            return Post<ListGoodsRecevieServiceModel>(url, "getProductInfoBySpuAndColor", json);
        }

        public GoodsAtrributeServiceModle SendGoodsInfo(string url, string json)
        {
            return Post<GoodsAtrributeServiceModle>(url, "SendGoodsInfo", json);
        }

        public ShevelsOutput Shelves(string url, string json)
        {
            return Post<ShevelsOutput>(url, "Shelves", json);
        }

        public ResutlService DeleteGoodsInfo(string url, string json)
        {
            return Post<ResutlService>(url, "DeleteGoodsInfo", json);
        }

        public SelectStateModelOutput getPhotoStatusBySpuCodeAndColor(string url, string json)
        {
            return Post<SelectStateModelOutput>(url, "getPhotoStatusBySpuCodeAndColor", json);
        }

        /// <summary>
        /// Returns the reply text without parsing it.
        /// </summary>
        public string FbBorrow(string url, string json)
        {
            return Post(url, "FbBorrow", json);
        }

        #endregion

        #region 图片、精包装、专柜、尺码

        public PictrueReturn SendPictrueInfo(string url, string json)
        {
            return Post<PictrueReturn>(url, "SendPictrueInfo", json);
        }

        public string updatePrctureInfoBySid(string url, string json)
        {
            // As with FbBorrow, the reply comes back as raw text.
            return Post(url, "updatePrctureInfoBySid", json);
        }

        public ResutlService GetPackDescInfo(string url, string json)
        {
            return Post<ResutlService>(url, "GetPackDescInfo", json);
        }

        public ReturnData getContentByKuanAndColor(string url, string json)
        {
            return Post<ReturnData>(url, "getContentByKuanAndColor", json);
        }

        public SpuClass getSkuCodeBySpuAndColor(string url, string json)
        {
            return Post<SpuClass>(url, "getSkuCodeBySpuAndColor", json);
        }

        public GetSpecialRecieve GetSpecial(string url, string json)
        {
            return Post<GetSpecialRecieve>(url, "GetSpecial", json);
        }

        public SizeServiceReturnModel GetModSize(string url, string json)
        {
            return Post<SizeServiceReturnModel>(url, "GetModSize", json);
        }

        public ReserviceSizeImgInfo GetClassification(string url, string json)
        {
            return Post<ReserviceSizeImgInfo>(url, "GetClassification", json);
        }

        public SizeImgResult SetImgSizeUrl(string url, string json)
        {
            return Post<SizeImgResult>(url, "SetImgSizeUrl", json);
        }

        public FtpConfigResult updateftpConfig(string url, string json)
        {
            return Post<FtpConfigResult>(url, "updateftpConfig", json);
        }

        #endregion
    }
}
