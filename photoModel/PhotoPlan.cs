/*
 * Data holders for photo plans, the goods to be photographed, counters and sizes; several of them
 * mirror requests and replies of WebServiceBLL. The reply wrappers put their payload in a data
 * property, e.g. GetSpecialRecieve wraps a list of SpecialCounterRecevieModel and
 * SizeServiceReturnModel wraps groups of sizes. ProductBLL.GetPhotoPlan returns lists of
 * PhotoPlan, and ModGoods ties a product and colour to a plan, a store and its counters.
 */
using System.Collections.Generic;

namespace photoModel
{
    /// <summary>
    /// 拍照计划
    /// </summary>
    public class PhotoPlan
    {
        public string PhotoPlanID { get; set; }
        public string PhotoPlanTheme { get; set; }
        /// <summary>
        /// The store and the photo centre are nested objects, not bare codes.
        /// </summary>
        public Shop ModStore { get; set; }
        public PhotoCenter MDPhotoCenter { get; set; }
        public string PhotoDate { get; set; }
        public string DeliveryDate { get; set; }
        public string ReturnDate { get; set; }
        public string CreateUser { get; set; }
        public string CreateTime { get; set; }
        public string UpdateUser { get; set; }
        public string UpDateTime { get; set; }
        public string ReMarks { get; set; }
        /// <summary>
        /// IsEffective and WaterMark are strings, not flags or a WaterMark object.
        /// </summary>
        public string IsEffective { get; set; }
        public string WaterMark { get; set; }
    }

    /// <summary>
    /// 在线计划商品
    /// </summary>
    public class OnLineGoods
    {
        public string JoinMen { get; set; }
        public string GoodsID { get; set; }
    }

    /// <summary>
    /// 拍照商品
    /// </summary>
    public class ModGoods
    {
        /// <summary>
        /// id and the other codes are strings, so they compare as text.
        /// </summary>
        public string id { get; set; }
        public string PhotoPlanID { get; set; }
        public string ProductSid { get; set; }
        public string ProductName { get; set; }
        public string colorCode { get; set; }
        public string colorCodeName { get; set; }
        public string brandName { get; set; }
        public string modelCode { get; set; }
        public string size { get; set; }
        public string storeCode { get; set; }
        public string storeName { get; set; }
        public string specialCounterCode { get; set; }
        public string specialCounterName { get; set; }
        public string level { get; set; }
        /// <summary>
        /// Same item type as GetSpecialRecieve.data, so a GetSpecial reply list can be assigned
        /// here directly.
        /// </summary>
        public List<SpecialCounterRecevieModel> listSpcial { get; set; }
        public OnLineGoods onLineGoods { get; set; }
        public string GoodsRemark { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string SellChannelCategory { get; set; }
        public string userCode { get; set; }
        public bool isChecked { get; set; }
    }

    /// <summary>
    /// 在线计划
    /// </summary>
    public class OnLinePlanModel
    {
        public int ON_LINE_ID { get; set; }
        public string ON_LINE_NAME { get; set; }
    }

    public class DeletGoodsService
    {
        public string productCode { get; set; }
        public string color { get; set; }
        /// <summary>
        /// status is an int here, unlike the string flags used elsewhere.
        /// </summary>
        public int status { get; set; }
    }

    /// <summary>
    /// 发布到PAD的借货商品
    /// </summary>
    public class StoreModel
    {
        public string brandName { get; set; }
        public string colorName { get; set; }
        public string storeCode { get; set; }
        public string storeName { get; set; }
        public string specialCounterName { get; set; }
        public string productName { get; set; }
        public string productSku { get; set; }
        public string sizeInit { get; set; }
        public string operater { get; set; }
    }

    /// <summary>
    /// 专柜
    /// </summary>
    public class Special
    {
        public string SpecialName { get; set; }
        /// <summary>
        /// Special is used as the dictionary key in Borrow.speciaBrrorID.
        /// </summary>
        public string Level { get; set; }
    }

    public class SpecialCounterRecevieModel
    {
        public string specialCounterCode { get; set; }
        public string specialCounterName { get; set; }
        public string levelss { get; set; }
    }

    /// <summary>
    /// This is not the reply type: it carries product_sid, colorCode and storeCode, while
    /// WebServiceBLL.GetSpecial returns GetSpecialRecieve.
    /// </summary>
    public class GetSpecial
    {
        public string product_sid { get; set; }
        public string colorCode { get; set; }
        public string storeCode { get; set; }
    }

    public class GetSpecialRecieve
    {
        public List<SpecialCounterRecevieModel> data { get; set; }
    }

    public class SendproSidAndColorCoModel
    {
        public string product_sid { get; set; }
        public string colorCode { get; set; }
        public string shoppeCode { get; set; }
        public string storeCode { get; set; }
    }

    /// <summary>
    /// 尺码
    /// </summary>
    public class SizeModel
    {
        public string size { get; set; }
    }

    public class SizeServiceModel
    {
        public List<SizeModel> size { get; set; }
    }

    /// <summary>
    /// Sizes nest three levels deep: data holds groups, each group holds a size list, and each
    /// entry holds one size string. A reply shaped {"data":[{"size":[{"size":"M"},{"size":"L"}]}]}
    /// gives one group with M and L.
    /// </summary>
    public class SizeServiceReturnModel
    {
        public List<SizeServiceModel> data { get; set; }
    }
}
