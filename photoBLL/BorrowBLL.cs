/*
 * Reads and writes borrow records through PgHelper. The query maps each row to a Borrow with every
 * column as a string. The two insert methods build one statement and one argument array per item
 * and pass both lists to ExecuteSqlTran, so each batch is inserted all together or not at all.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 借货单
    /// </summary>
    public class BorrowBLL
    {
        /// <summary>
        /// 门店的借货单，按单号、计划名称（模糊）查询
        /// </summary>
        public List<Borrow> GetBorrowInfo(string photoCenterId, string borrowNo, string planName)
        {
            // The inner join keeps only borrows whose plan row exists. borrowNo and planName are
            // substring matches, so an empty string matches every borrow of the store.
            DataTable dt = PgHelper.ExecuteDataTable(
                "select b.* from borrow b join photo_plan p on p.photoplanid = b.photoplanid"
                + " where b.storecode = @p0 and b.borrowid like '%' || @p1 || '%' and p.photoplantheme like '%' || @p2 || '%' order by b.borrowid",
                photoCenterId, borrowNo, planName);
            List<Borrow> list = new List<Borrow>();
            foreach (DataRow dr in dt.Rows)
            {
                Borrow borrow = new Borrow();
                // ToString on a DBNull column gives an empty string, so null columns arrive as
                // empty strings.
                borrow.BorrowID = dr["borrowid"].ToString();
                borrow.StoreCode = dr["storecode"].ToString();
                borrow.SpecialName = dr["specialname"].ToString();
                borrow.PhotoDate = dr["photodate"].ToString();
                borrow.DeliveRytime = dr["deliverytime"].ToString();
                borrow.AlsoTime = dr["alsotime"].ToString();
                borrow.DetialRemark = dr["detialremark"].ToString();
                borrow.CreateUser = dr["createuser"].ToString();
                borrow.CreateTime = dr["createtime"].ToString();
                list.Add(borrow);
            }
            return list;
        }

        /// <summary>
        /// 按专柜生成借货单，每个专柜一张
        /// </summary>
        public int CreateByOrder(Borrow borrow)
        {
            List<string> sqls = new List<string>();
            List<object[]> args = new List<object[]>();
            // Each entry pairs a Special with the borrow id to use for it, giving one borrow row
            // per Special. All rows share the plan, store and dates taken from borrow. Three
            // entries insert three rows and return 3; an empty collection inserts nothing and
            // returns 0.
            foreach (KeyValuePair<Special, string> item in borrow.speciaBrrorID)
            {
                sqls.Add("insert into borrow (borrowid, photoplanid, storecode, specialname, speciallevel, photodate, deliverytime, alsotime, detialremark, createuser, createtime)"
                    + " values (@p0, @p1::int, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)");
                args.Add(new object[] { item.Value, borrow.MDPhotoPlan.PhotoPlanID, borrow.MDPhotoPlan.ModStore.ShopID, item.Key.SpecialName, item.Key.Level,
                    borrow.PhotoDate, borrow.DeliveRytime, borrow.AlsoTime, borrow.DetialRemark, borrow.CreateUser, borrow.CreateTime });
            }
            return PgHelper.ExecuteSqlTran(sqls, args);
        }

        /// <summary>
        /// 记下发布到PAD的借货清单
        /// </summary>
        public int InsertPadBorrow(List<PadBorrowInfo> list)
        {
            List<string> sqls = new List<string>();
            List<object[]> args = new List<object[]>();
            // Builds one pad_borrow row per item, in list order, all in one transaction. The
            // result is the number of rows inserted.
            foreach (PadBorrowInfo item in list)
            {
                sqls.Add("insert into pad_borrow (goodsid, productid, productname, mdoel, colorname, brandname, speicalcountercode, speicalcountername, sizeint, storecode, storename, operater)"
                    + " values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11)");
                args.Add(new object[] { item.goodsID, item.ProductID, item.ProductName, item.Mdoel, item.ColorName, item.BrandName,
                    item.SpeicalcounterCode, item.SpeicalcounterName, item.SizeInt, item.StoreCode, item.StoreName, item.Operater });
            }
            return PgHelper.ExecuteSqlTran(sqls, args);
        }
    }
}
