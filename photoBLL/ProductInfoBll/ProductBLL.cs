/*
 * Returns the photo plans of one photo center by passing its id unchanged to
 * PhotoPlanBLL.GetlistPhotoPlanByStoreCode.
 */
using System.Collections.Generic;
using photoBLL;
using photoModel;

namespace ProductInfoBll
{
    /// <summary>
    /// 商品编辑用的拍照计划
    /// </summary>
    public class ProductBLL
    {
        /// <summary>
        /// 拍照中心的计划
        /// </summary>
        public List<PhotoPlan> GetPhotoPlan(string photoCenterId)
        {
            return new PhotoPlanBLL().GetlistPhotoPlanByStoreCode(photoCenterId);
        }
    }
}
