using System;
using System.Collections.Generic;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 全局公共信息（登录时填写）
    /// </summary>
    public static class CommonWayClass
    {
        /// <summary>
        /// 登录信息
        /// </summary>
        public static LoginInfor modLoginInfor;

        /// <summary>
        /// 门店
        /// </summary>
        public static List<ModOrgStruct> listModOrgStruct;

        /// <summary>
        /// 品牌
        /// </summary>
        public static List<ModBrand_Relust> listBrand;

        /// <summary>
        /// 弃拍回调
        /// </summary>
        public static Action<string> giveUP;

        /// <summary>
        /// 选择专柜尺码后的回调
        /// </summary>
        public static Action<List<ModGoods>> GetProduct;
    }
}
