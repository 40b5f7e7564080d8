/*
 * Plain data classes for catalog information: industry categories, sales channels, display
 * categories, their attributes, and the product edit payload. ProductCategory and
 * ShowClassServiceModel are flat records that link to a parent through parentCode.
 * AttributeCateGory nests through its own type. GoodsAtrributeServiceModle gathers per-channel
 * ChannelCategory entries, each holding AtrributeModel rows, and inherits ResutlService's result
 * fields.
 */
using System.Collections.Generic;

namespace photoModel
{
    /// <summary>
    /// 工业分类
    /// </summary>
    public class ProductCategory
    {
        public string code { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Holds another category's code, so a flat list of these can be rebuilt into a tree by
        /// matching parentCode to code.
        /// </summary>
        public string parentCode { get; set; }
    }

    /// <summary>
    /// 工业分类属性组及属性
    /// </summary>
    public class AttributeCateGory
    {
        public string code { get; set; }
        public string name { get; set; }
        /// <summary>
        /// Children are the same type, so groups and their attributes form a tree of any depth;
        /// leaf entries may carry a null or empty list.
        /// </summary>
        public List<AttributeCateGory> attr { get; set; }
    }

    public class AttributeCateGory_Input
    {
        public string categorySid { get; set; }
    }

    /// <summary>
    /// 销售渠道
    /// </summary>
    public class ChannelItem
    {
        public string sid { get; set; }
        public string code { get; set; }
        public string name { get; set; }
    }

    public class ChannelRecevieServiceModel
    {
        public List<ChannelItem> data { get; set; }
    }

    /// <summary>
    /// 展示分类
    /// </summary>
    public class ShowClassServiceModel
    {
        public string code { get; set; }
        public string name { get; set; }
        public string parentCode { get; set; }
    }

    /// <summary>
    /// 商品所属展示分类
    /// </summary>
    public class ShowClassItem
    {
        public string channelName { get; set; }
        public string categoryCode { get; set; }
        public string categoryName { get; set; }
    }

    public class ShowClassModel
    {
        public List<ShowClassItem> data { get; set; }
    }

    public class ReserviceAtrributeValueModel
    {
        public string valuesSid { get; set; }
        public string valuesName { get; set; }
    }

    /// <summary>
    /// 展示分类属性
    /// </summary>
    public class ShowClassAtrributeModel
    {
        public string propsSid { get; set; }
        public string propsName { get; set; }
        /// <summary>
        /// notNull is an int while isEnumProp is a string, so the two flags are tested in different
        /// ways.
        /// </summary>
        public int notNull { get; set; }
        public string isEnumProp { get; set; }
        public List<ReserviceAtrributeValueModel> listAtrributeValues { get; set; }
    }

    public class AtrributeModel
    {
        /// <summary>
        /// propSid is an int here but propsSid in ShowClassAtrributeModel is a string, so copying
        /// between the two needs a conversion.
        /// </summary>
        public int propSid { get; set; }
        public string propName { get; set; }
        public string valueSid { get; set; }
        public string valueName { get; set; }
        public int notNull { get; set; }
    }

    public class ChannelCategory
    {
        public string categoryCode { get; set; }
        /// <summary>
        /// Starts as an empty list, so a newly built ChannelCategory accepts Add calls without a
        /// null check.
        /// </summary>
        public List<AtrributeModel> attributeList { get; set; } = new List<AtrributeModel>();
    }

    /// <summary>
    /// 商品编辑信息（回传商品服务，亦为其返回结果）
    /// </summary>
    public class GoodsAtrributeServiceModle : ResutlService
    {
        /// <summary>
        /// Through the base class, success and data sit beside these product fields in the same
        /// object.
        /// </summary>
        public string product_sid { get; set; }
        public string product_name { get; set; }
        public string colorCode { get; set; }
        public string shortDescription { get; set; }
        public string longDescription { get; set; }
        public List<ChannelCategory> channelCategory { get; set; }
        public string operaterNum { get; set; }
        public string operaterTime { get; set; }
    }
}
