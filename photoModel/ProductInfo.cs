/*
 * Query conditions, product and picture records, packaging texts and FTP settings exchanged with
 * the product service. ProIDAndColorCode is the one type with behaviour. It overrides equality and
 * hashing on the product code and color code pair, so it can serve as a dictionary or set key
 * while its errorMsg rides along without affecting identity.
 */
using System.Collections.Generic;

namespace photoModel
{
    /// <summary>
    /// 商品查询条件
    /// </summary>
    public class ProductInfo
    {
        public string brandCode { get; set; }
        public string colorName { get; set; }
        public string modelCode { get; set; }
        public string shoProCode { get; set; }
        public string sapShoProCode { get; set; }
        public string sellingStatus { get; set; }
    }

    public class PicInfo
    {
        public string picSid { get; set; }
        public string imgURL { get; set; }
        public string isMain { get; set; }
    }

    /// <summary>
    /// 商品服务返回的商品
    /// </summary>
    public class GoodsRecevieServiceModel
    {
        public string product_sid { get; set; }
        public string product_name { get; set; }
        public string colorCode { get; set; }
        public string colorMa { get; set; }
        public string brandName { get; set; }
        public string modelCode { get; set; }
        public string shoProCode { get; set; }
        public string sellingStatus { get; set; }
        public string attribute { get; set; }
        public string IsUpload { get; set; }
        /// <summary>
        /// Each PicInfo marks whether it is the main picture through the string isMain rather than
        /// a bool.
        /// </summary>
        public List<PicInfo> picList { get; set; }
        public bool isChecked { get; set; }
    }

    public class ListGoodsRecevieServiceModel
    {
        /// <summary>
        /// Pre-initialised to an empty list, so code reading data sees zero items rather than null
        /// on a new instance.
        /// </summary>
        public List<GoodsRecevieServiceModel> data { get; set; } = new List<GoodsRecevieServiceModel>();
    }

    public class ShortProduct
    {
        public string productCode { get; set; }
        public string colorCode { get; set; }
        public string isModel { get; set; }
    }

    /// <summary>
    /// 色系
    /// </summary>
    public class ModelServiceColor
    {
        public string sid { get; set; }
        public string colorName { get; set; }
    }

    /// <summary>
    /// 上架状态
    /// </summary>
    public class ModelsellingStatus
    {
        public string Status { get; set; }
        public string Name { get; set; }
    }

    public class SkuProduct
    {
    }

    /// <summary>
    /// 商品编码+色系（用作字典键）
    /// </summary>
    public class ProIDAndColorCode
    {
        public string productCode { get; set; }
        public string colorCode { get; set; }
        public string errorMsg { get; set; }

        /// <summary>
        /// Two keys are equal when productCode and colorCode both match; errorMsg is ignored, so
        /// keys differing only in their message collide.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null for any other type or null input, so Equals returns false
            // instead of throwing.
            ProIDAndColorCode other = obj as ProIDAndColorCode;
            return other != null && other.productCode == productCode && other.colorCode == colorCode;
        }

        public override int GetHashCode()
        {
            // The separator keeps pairs apart that would otherwise join to the same text:
            // ("ab","c") gives "ab@c" and ("a","bc") gives "a@bc". This holds as long as the codes
            // contain no "@". Equal keys always build the same string, which keeps the hash
            // consistent with Equals.
            return (productCode + "@" + colorCode).GetHashCode();
        }
    }

    public class ShelvesModel
    {
        public string product_sid { get; set; }
        public string colorCode { get; set; }
        /// <summary>
        /// Shelf state is numeric here, while sellingStatus elsewhere is a string.
        /// </summary>
        public int shelvesState { get; set; }
    }

    public class SelectStateModelInput
    {
        public string productCode { get; set; }
        public string color { get; set; }
    }

    public class FtpInfoModel
    {
        public string ftpip { get; set; }
        /// <summary>
        /// Port is kept as an int apart from the host text in ftpip.
        /// </summary>
        public int port { get; set; }
        public string ftpuser { get; set; }
        public string ftppwd { get; set; }
    }

    /// <summary>
    /// 精包装
    /// </summary>
    public class PackingData
    {
        public string productCode { get; set; }
        public string colorCode { get; set; }
        public string packDesc { get; set; }
    }

    public class PackingDataNew
    {
        public string productSid { get; set; }
        public string color { get; set; }
        public string contents { get; set; }
        public string shortDesc { get; set; }
        public string longDesc { get; set; }
    }
}
