/*
 * Data holders for the logged-in user, for the service lookups of stores, counters and brands, and
 * for the shop and photo centre types. The _Input classes are the inputs, and the other lookup
 * classes are the replies, of WebServiceBLL's GetModOrgStruct, GetModCounter and GetBrand.
 * ModBrand_Input goes with GetBrand, whose reply items are ModBrand_Relust.
 */
using System.Collections.Generic;

namespace photoModel
{
    /// <summary>
    /// 登录信息
    /// </summary>
    public class LoginInfor
    {
        public string LoginName { get; set; }
        public string LoginPhotoCenterID { get; set; }
        public string LoginPhotoCenterName { get; set; }
    }

    /// <summary>
    /// 组织机构（门店）
    /// </summary>
    public class ModOrgStruct
    {
        public string code { get; set; }
        public string name { get; set; }
        public string storeType { get; set; }
    }

    public class ModOrgStruct_Input
    {
        public string code { get; set; }
        public string type { get; set; }
    }

    /// <summary>
    /// 品牌
    /// </summary>
    public class ModBrand_Input
    {
        public string code { get; set; }
        public string name { get; set; }
        public string storeType { get; set; }
    }

    public class ModBrand_Relust
    {
        public string code { get; set; }
        public string name { get; set; }
        public string storeType { get; set; }
        /// <summary>
        /// isCheck has no counterpart in ModBrand_Input and stays false unless the reply or the
        /// caller sets it.
        /// </summary>
        public bool isCheck { get; set; }
    }

    public class Brand
    {
        public string BrandName { get; set; }
    }

    /// <summary>
    /// 专柜
    /// </summary>
    public class ModCounter
    {
        public string code { get; set; }
        public string name { get; set; }
        public string storeCode { get; set; }
    }

    public class ModCounter_Input
    {
        public string code { get; set; }
        public string name { get; set; }
        public string storeCode { get; set; }
    }

    /// <summary>
    /// 门店
    /// </summary>
    public class Shop
    {
        /// <summary>
        /// ShopBLL.GetShop fills only ShopID and ShopName; isChecked is not read from the database.
        /// </summary>
        public string ShopID { get; set; }
        public string ShopName { get; set; }
        public bool isChecked { get; set; }
    }

    /// <summary>
    /// 拍照中心（拍照室）
    /// </summary>
    public class PhotoCenter
    {
        public string PhotoCenterID { get; set; }
        public string PhotoCenterName { get; set; }
    }
}
