/*
 * Queries and updates photo goods in photo_goods and keeps online_goods in step with them. Most
 * reads go through SelectGoods, which appends a caller-built WHERE fragment and maps each row to a
 * ModGoods. The various SelectGoodsBy... methods all end in SelectGoodsByPhotoPlanID. Adding goods
 * marks the online item as taken by setting joinmen, and deleting goods clears joinmen again,
 * which lets OnLinePlanBll list only untaken online goods.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 拍照商品；goodsstatus：1 未拍照，2 拍照进行中，3 已拍照已上传，4 已编辑
    /// </summary>
    public class GoodsBLL
    {
        private List<ModGoods> SelectGoods(string where, params object[] args)
        {
            DataTable dt = PgHelper.ExecuteDataTable("select g.* from photo_goods g where " + where + " order by g.id", args);
            List<ModGoods> list = new List<ModGoods>();
            foreach (DataRow dr in dt.Rows)
            {
                ModGoods goods = new ModGoods();
                goods.id = dr["id"].ToString();
                goods.PhotoPlanID = dr["photoplanid"].ToString();
                goods.ProductSid = dr["productsid"].ToString();
                goods.ProductName = dr["productname"].ToString();
                goods.colorCode = dr["colorcode"].ToString();
                goods.colorCodeName = dr["colorcodename"].ToString();
                goods.brandName = dr["brandname"].ToString();
                goods.modelCode = dr["modelcode"].ToString();
                goods.size = dr["size"].ToString();
                goods.storeCode = dr["storecode"].ToString();
                goods.storeName = dr["storename"].ToString();
                goods.specialCounterCode = dr["specialcountercode"].ToString();
                goods.specialCounterName = dr["specialcountername"].ToString();
                goods.level = dr["level"].ToString();
                goods.GoodsRemark = dr["goodsremark"].ToString();
                goods.ShortDescription = dr["shortdescription"].ToString();
                goods.LongDescription = dr["longdescription"].ToString();
                goods.SellChannelCategory = dr["sellchannelcategory"].ToString();
                goods.userCode = dr["usercode"].ToString();
                // Only the online goods id is loaded; the other OnLineGoods fields stay unset.
                goods.onLineGoods = new OnLineGoods() { GoodsID = dr["onlinegoodsid"].ToString() };
                list.Add(goods);
            }
            return list;
        }

        /// <summary>
        /// 拍照室的拍照商品，按计划、品牌、款号、色系、商品编码和拍照状态（-1 为全部）查询
        /// </summary>
        public List<ModGoods> GetProductPhotoedInfo(string storeId, string photoPlanId, string brandName, string proSku, string colorId, string erpProductCode, string editState)
        {
            // Every filter can be switched off. An empty plan id (null is turned into empty
            // first), colour or product code matches all, brand and model match as substrings, and
            // editState "-1" matches every status. coalesce lets rows with a null brand or model
            // pass when that filter is empty. The goods' plan must be one whose photo_plan.shopid
            // equals storeId.
            return SelectGoods("g.photoplanid in (select photoplanid from photo_plan where shopid = @p0) and (@p1 = '' or g.photoplanid::text = @p1)"
                + " and coalesce(g.brandname, '') like '%' || @p2 || '%' and coalesce(g.modelcode, '') like '%' || @p3 || '%'"
                + " and (@p4 = '' or g.colorcode = @p4) and (@p5 = '' or g.productsid = @p5) and (@p6 = '-1' or g.goodsstatus = @p6)",
                storeId, photoPlanId ?? string.Empty, brandName, proSku, colorId, erpProductCode, editState);
        }

        /// <summary>
        /// 计划下的拍照商品，status 为空时不分状态
        /// </summary>
        public List<ModGoods> SelectGoodsByPhotoPlanID(string photoPlanId, string status)
        {
            // photoPlanId must be castable to int, or PostgreSQL rejects the statement. An empty
            // status returns goods in every status.
            return SelectGoods("g.photoplanid = @p0::int and (@p1 = '' or g.goodsstatus = @p1)", photoPlanId, status);
        }

        public List<ModGoods> SelectGoodsByPhotoPlanIDS(string photoPlanId, string status)
        {
            return SelectGoodsByPhotoPlanID(photoPlanId, status);
        }

        public List<ModGoods> SelectGoodsByPlanID(string photoPlanId)
        {
            return SelectGoodsByPhotoPlanID(photoPlanId, string.Empty);
        }

        public List<ModGoods> SelectGoodsByPlanIDAndSatus(string photoPlanId, string status)
        {
            return SelectGoodsByPhotoPlanID(photoPlanId, status);
        }

        public int SelectGoodsCountByPlanID(string photoPlanId)
        {
            // count(*) always yields one row, so a plan with no goods gives 0.
            return Convert.ToInt32(PgHelper.ExecuteScalar("select count(*) from photo_goods where photoplanid = @p0::int", photoPlanId));
        }

        /// <summary>
        /// 计划下的商品编码和色系，用于从商品服务的拍照池中移出
        /// </summary>
        public List<DeletGoodsService> SelectGoodsSidAndColorCodeByPhotoPlanID(string photoPlanId, string status)
        {
            // Rows with the same product code and colour, such as three sizes of one item,
            // collapse into one entry. Each entry is sent with status 0.
            return SelectGoodsByPhotoPlanID(photoPlanId, status)
                .GroupBy(t => new { t.ProductSid, t.colorCode })
                .Select(t => new DeletGoodsService() { productCode = t.Key.ProductSid, color = t.Key.colorCode, status = 0 })
                .ToList();
        }

        /// <summary>
        /// 精包装商品：按品牌、色系、款号查询
        /// </summary>
        public List<ModGoods> SelectJBZGoods(string brandName, string colorName, string modelCode)
        {
            // For each product code and colour pair across all plans, the subquery keeps only the
            // row with the smallest id, so each pair appears once. The colour filter matches
            // either the colour code or the colour name.
            return SelectGoods("g.id in (select min(id) from photo_goods group by productsid, colorcode)"
                + " and coalesce(g.brandname, '') like '%' || @p0 || '%' and (coalesce(g.colorcode, '') like '%' || @p1 || '%' or coalesce(g.colorcodename, '') like '%' || @p1 || '%')"
                + " and coalesce(g.modelcode, '') like '%' || @p2 || '%'", brandName, colorName, modelCode);
        }

        /// <summary>
        /// 用户在时间范围内编辑过的商品
        /// </summary>
        public List<GoodsAtrributeServiceModle> SelectEdite(string userName, string startTime, string endTime)
        {
            // Only status 4 rows whose edittime lies within the inclusive range count.
            // MarkProductStatus(ModGoods, ...) is what stamps edittime. The time is returned as
            // yyyy/MM/dd HH:mm:ss text.
            DataTable dt = PgHelper.ExecuteDataTable(
                "select productsid, productname, colorcode, shortdescription, longdescription, usercode, to_char(edittime, 'YYYY/MM/DD HH24:MI:SS') as edittime"
                + " from photo_goods where goodsstatus = '4' and coalesce(usercode, '') like '%' || @p0 || '%' and edittime between @p1::timestamp and @p2::timestamp order by edittime",
                userName, startTime, endTime);
            List<GoodsAtrributeServiceModle> list = new List<GoodsAtrributeServiceModle>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new GoodsAtrributeServiceModle()
                {
                    product_sid = dr["productsid"].ToString(),
                    product_name = dr["productname"].ToString(),
                    colorCode = dr["colorcode"].ToString(),
                    shortDescription = dr["shortdescription"].ToString(),
                    longDescription = dr["longdescription"].ToString(),
                    operaterNum = dr["usercode"].ToString(),
                    operaterTime = dr["edittime"].ToString()
                });
            }
            return list;
        }

        /// <summary>
        /// 把在线计划的商品加入拍照计划，返回新的商品id
        /// </summary>
        public int InsertGoods(ModGoods goods)
        {
            OnLineGoods onLine = goods.onLineGoods ?? new OnLineGoods();
            // Both steps run in one statement: the insert returns the new id, and the update sets
            // joinmen on the source online goods row. With no online goods id, @p13 is NULL, so
            // the goods row gets no onlinegoodsid and the update touches no row.
            return Convert.ToInt32(PgHelper.ExecuteScalar(
                "with g as (insert into photo_goods (photoplanid, productsid, productname, colorcode, colorcodename, brandname, modelcode, size, storecode, storename,"
                + " specialcountercode, specialcountername, level, onlinegoodsid) values (@p0::int, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13::int) returning id),"
                + " u as (update online_goods set joinmen = @p14 where goodsid = @p13::int) select id from g",
                goods.PhotoPlanID, goods.ProductSid, goods.ProductName, goods.colorCode, goods.colorCodeName, goods.brandName, goods.modelCode, goods.size,
                goods.storeCode, goods.storeName, goods.specialCounterCode, goods.specialCounterName, goods.level,
                string.IsNullOrEmpty(onLine.GoodsID) ? null : onLine.GoodsID, onLine.JoinMen));
        }

        /// <summary>
        /// 删除拍照商品及其借货明细（ids 形如 '1','2'），在线商品（id 以逗号分隔）退回在线计划
        /// </summary>
        public int DeteteGoodsByListID(string quotedIds, string onLineGoodsIds)
        {
            // Both id strings become int arrays before any SQL runs, so a non-numeric id throws
            // FormatException and changes nothing. The three statements share one transaction.
            // Online goods are released first, then the borrow details of the goods are removed
            // before the goods themselves. The result is the total of affected rows.
            int[] ids = ToIds(quotedIds);
            int[] onLineIds = ToIds(onLineGoodsIds);
            return PgHelper.ExecuteSqlTran(
                new List<string>() { "update online_goods set joinmen = null where goodsid = any(@p0)", "delete from borrow_details where productid = any(@p0)", "delete from photo_goods where id = any(@p0)" },
                new List<object[]>() { new object[] { onLineIds }, new object[] { ids }, new object[] { ids } });
        }

        private int[] ToIds(string ids)
        {
            // Each piece is trimmed of spaces and single quotes, and empty pieces are dropped. So
            // "'1', '2'" gives [1, 2], and "" gives an empty array for which any(@p0) matches
            // nothing.
            return ids.Split(',').Select(t => t.Trim().Trim('\'')).Where(t => t != string.Empty).Select(int.Parse).ToArray();
        }

        public int MarkProductRemark(string productSid, string colorCode, string remark)
        {
            // Applies to every row with that product code and colour, across all sizes and plans.
            return PgHelper.ExecuteNonQuery("update photo_goods set goodsremark = @p2 where productsid = @p0 and colorcode = @p1", productSid, colorCode, remark);
        }

        /// <summary>
        /// 记下商品编辑信息（描述、售卖渠道、编辑人、编辑时间）和状态
        /// </summary>
        public int MarkProductStatus(ModGoods goods, string status, int flag)
        {
            // Matches one row by id and stamps edittime with the current local time, which
            // SelectEdite filters on.
            return PgHelper.ExecuteNonQuery(
                "update photo_goods set goodsstatus = @p1, shortdescription = @p2, longdescription = @p3, usercode = @p4, sellchannelcategory = @p5, edittime = @p6 where id = @p0::int",
                goods.id, status, goods.ShortDescription, goods.LongDescription, goods.userCode, goods.SellChannelCategory, DateTime.Now);
        }

        public int MarkProductStatus(string productCode, string status, string colorCode)
        {
            // Sets the status on every row that shares the product code and colour, not on a
            // single goods id.
            return PgHelper.ExecuteNonQuery("update photo_goods set goodsstatus = @p1 where productsid = @p0 and colorcode = @p2", productCode, status, colorCode);
        }
    }
}
