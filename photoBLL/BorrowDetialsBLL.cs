/*
 * Reads and writes the lines of a borrow list (借货单) in the PostgreSQL table borrow_details through
 * PgHelper. GetBorrowDetialInfo joins each line to photo_goods for display fields.
 * ProductReceiveMark and GiveUpTakePhoto each move one product line of one list to a new status.
 * CreateBorrowDetial inserts a batch of lines in one ExecuteSqlTran call.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 借货单明细；BorrowStatues：1 借货中，已收货，已弃拍
    /// </summary>
    public class BorrowDetialsBLL
    {
        public List<BorrowDetails> GetBorrowDetialInfo(string borrowId)
        {
            // The left join keeps lines whose product has no photo_goods row; their goods columns
            // come back as DBNull, which ToString below turns into empty strings. productcolor
            // falls back to the raw colour code when the colour name is null.
            DataTable dt = PgHelper.ExecuteDataTable(
                "select d.borrowid, d.productid, d.borrowstatues, d.giveuptakephoto, g.productname, coalesce(g.colorcodename, g.colorcode) as productcolor,"
                + " g.brandname, g.modelcode, g.size from borrow_details d left join photo_goods g on g.id = d.productid where d.borrowid = @p0 order by d.productid",
                borrowId);
            List<BorrowDetails> list = new List<BorrowDetails>();
            foreach (DataRow dr in dt.Rows)
            {
                BorrowDetails detail = new BorrowDetails();
                detail.BorrowID = dr["borrowid"].ToString();
                detail.ProductID = dr["productid"].ToString();
                detail.ProductName = dr["productname"].ToString();
                detail.ProductColor = dr["productcolor"].ToString();
                detail.ProductSku = dr["modelcode"].ToString();
                detail.MDBrand = new Brand() { BrandName = dr["brandname"].ToString() };
                detail.SpecMark = dr["size"].ToString();
                detail.BorrowStatues = dr["borrowstatues"].ToString();
                detail.GiveUpTakePhoto = dr["giveuptakephoto"].ToString();
                list.Add(detail);
            }
            return list;
        }

        /// <summary>
        /// 收货
        /// </summary>
        public int ProductReceiveMark(string borrowId, string productId)
        {
            // Lines are matched on both productid and borrowid, so the same product in another
            // borrow list is untouched. The result is the affected row count, 0 when the pair does
            // not exist.
            return PgHelper.ExecuteNonQuery("update borrow_details set borrowstatues = '已收货' where productid = @p0::int and borrowid = @p1", productId, borrowId);
        }

        /// <summary>
        /// 弃拍，记下原因
        /// </summary>
        public int GiveUpTakePhoto(BorrowDetails detail)
        {
            // Arguments are listed in @p0, @p1, @p2 order: product id, reason, borrow id.
            return PgHelper.ExecuteNonQuery("update borrow_details set borrowstatues = '已弃拍', giveuptakephoto = @p1 where productid = @p0::int and borrowid = @p2", detail.ProductID, detail.GiveUpTakePhoto, detail.BorrowID);
        }

        public int CreateBorrowDetial(List<BorrowDetails> details)
        {
            List<string> sqls = new List<string>();
            List<object[]> args = new List<object[]>();
            foreach (BorrowDetails item in details)
            {
                // Each detail gets its own insert, and sqls[i] and args[i] always belong to
                // details[i], so both lists stay the same length and order.
                sqls.Add("insert into borrow_details (borrowid, productid, borrowstatues) values (@p0, @p1::int, @p2)");
                args.Add(new object[] { item.BorrowID, item.ProductID, item.BorrowStatues });
            }
            return PgHelper.ExecuteSqlTran(sqls, args);
        }
    }
}
