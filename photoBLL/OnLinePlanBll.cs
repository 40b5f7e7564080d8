/*
 * Reads the online plans of a photo center and the goods in them that no photo plan has taken yet.
 * GoodsBLL.InsertGoods takes an item by setting joinmen. Deleting goods or a plan clears joinmen
 * and returns the item, so SelectOnLineGoods results shrink and grow with those calls.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 在线计划及其商品（由其他系统写入）
    /// </summary>
    public class OnLinePlanBll
    {
        public List<OnLinePlanModel> SelectOnLinePlan(string photoCenterId)
        {
            DataTable dt = PgHelper.ExecuteDataTable("select on_line_id, on_line_name from online_plan where photocenterid = @p0 order by on_line_id", photoCenterId);
            List<OnLinePlanModel> list = new List<OnLinePlanModel>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new OnLinePlanModel() { ON_LINE_ID = System.Convert.ToInt32(dr["on_line_id"]), ON_LINE_NAME = dr["on_line_name"].ToString() });
            }
            return list;
        }

        /// <summary>
        /// 在线计划中还未加入拍照计划的商品，按品牌、色系、款号查询
        /// </summary>
        public List<ModGoods> SelectOnLineGoods(string onLinePlanId, string brandName, string colorName, string sku)
        {
            // on_line_id is compared as text, so the plan id is passed as a string. Empty brand,
            // colour or model strings match all, and the colour filter matches either the code or
            // the name.
            DataTable dt = PgHelper.ExecuteDataTable(
                "select * from online_goods where on_line_id::text = @p0 and joinmen is null and coalesce(brandname, '') like '%' || @p1 || '%'"
                + " and (coalesce(colorcode, '') like '%' || @p2 || '%' or coalesce(colorcodename, '') like '%' || @p2 || '%')"
                + " and coalesce(modelcode, '') like '%' || @p3 || '%' order by goodsid",
                onLinePlanId, brandName, colorName, sku);
            List<ModGoods> list = new List<ModGoods>();
            foreach (DataRow dr in dt.Rows)
            {
                ModGoods goods = new ModGoods();
                goods.ProductSid = dr["productsid"].ToString();
                goods.ProductName = dr["productname"].ToString();
                goods.colorCode = dr["colorcode"].ToString();
                goods.colorCodeName = dr["colorcodename"].ToString();
                goods.brandName = dr["brandname"].ToString();
                goods.modelCode = dr["modelcode"].ToString();
                // Only GoodsID is filled on the online part; InsertGoods later uses it for
                // onlinegoodsid and for the joinmen update.
                goods.onLineGoods = new OnLineGoods() { GoodsID = dr["goodsid"].ToString() };
                list.Add(goods);
            }
            return list;
        }
    }
}
