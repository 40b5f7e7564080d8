/*
 * Reads and writes rows of the pictures table for a product and colour, reads the pic_size list of
 * scaled sizes, and writes size_table rows. Every query goes through PgHelper with values bound by
 * position to @p0, @p1 and so on, so each argument list must follow the placeholder numbers.
 * GetLstPicByProID and GetLocalAddress use the same filter and the same ordering, so their rows
 * line up one for one. Both picture insert methods end in CreatePictures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace ProductInfoBll
{
    /// <summary>
    /// 商品图片、缩放尺寸、尺码图
    /// </summary>
    public class PicturesBLL
    {
        public List<Pictures> GetLstPicByProID(string productId, string colorCode)
        {
            // Ordering by pictureorder and then id keeps rows with an equal or null pictureorder
            // in the same order between calls.
            DataTable dt = PgHelper.ExecuteDataTable("select * from pictures where productid = @p0 and colorcode = @p1 order by pictureorder, id", productId, colorCode);
            List<Pictures> list = new List<Pictures>();
            foreach (DataRow dr in dt.Rows)
            {
                Pictures pic = new Pictures();
                // These columns go through ToString, so a null column (DBNull) becomes an empty
                // string rather than null.
                pic.ProductID = dr["productid"].ToString();
                pic.colorCode = dr["colorcode"].ToString();
                pic.PhotoCoding = dr["photocoding"].ToString();
                pic.PhotoName = dr["photoname"].ToString();
                pic.PhotoType = dr["phototype"].ToString();
                pic.PictureLocation = dr["picturelocation"].ToString();
                pic.LogicalAddress = dr["logicaladdress"].ToString();
                // A null pictureorder is read as 0, so these pictures sort with any stored 0
                // instead of making Convert.ToInt32 throw.
                pic.PictureOrder = dr["pictureorder"] == DBNull.Value ? 0 : Convert.ToInt32(dr["pictureorder"]);
                pic.UploadDate = dr["uploaddate"].ToString();
                pic.UploadTime = dr["uploadtime"].ToString();
                pic.UploadUser = dr["uploaduser"].ToString();
                pic.PcmSid = dr["pcmsid"].ToString();
                pic.IsMaster = dr["ismaster"].ToString();
                pic.IsModlePic = dr["ismodlepic"].ToString();
                pic.isThumbnail = dr["isthumbnail"].ToString();
                pic.width = dr["width"].ToString();
                pic.height = dr["height"].ToString();
                pic.source = dr["source"].ToString();
                list.Add(pic);
            }
            return list;
        }

        /// <summary>
        /// 商品图片地址：LOGICALADDRESS
        /// </summary>
        public DataTable GetLocalAddress(string productSid, string colorCode)
        {
            return PgHelper.ExecuteDataTable("select logicaladdress from pictures where productid = @p0 and colorcode = @p1 order by pictureorder, id", productSid, colorCode);
        }

        /// <summary>
        /// 图片缩放尺寸：width、height
        /// </summary>
        public DataTable GetPicSize()
        {
            // The widest size comes first, e.g. widths 800, 400, 100.
            return PgHelper.ExecuteDataTable("select width, height from pic_size order by width desc");
        }

        /// <summary>
        /// 保存图片；checkExists 为 true 时同一图片编码已存在则不保存
        /// </summary>
        public int CreatePictures(Pictures picture, bool checkExists)
        {
            // The duplicate check counts matches on photocoding across all products. With
            // checkExists true and a match it returns 0 without inserting; otherwise it returns
            // the count from ExecuteNonQuery.
            if (checkExists && Convert.ToInt32(PgHelper.ExecuteScalar("select count(*) from pictures where photocoding = @p0", picture.PhotoCoding)) > 0)
            {
                return 0;
            }
            // The 18 values follow the order of the column list, so a new column must go in at the
            // same place in both lists.
            return PgHelper.ExecuteNonQuery(
                "insert into pictures (productid, colorcode, photocoding, photoname, phototype, picturelocation, logicaladdress, uploaddate, uploadtime, uploaduser,"
                + " pictureorder, pcmsid, ismaster, ismodlepic, isthumbnail, width, height, source)"
                + " values (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17)",
                picture.ProductID, picture.colorCode, picture.PhotoCoding, picture.PhotoName, picture.PhotoType, picture.PictureLocation, picture.LogicalAddress,
                picture.UploadDate, picture.UploadTime, picture.UploadUser, picture.PictureOrder, picture.PcmSid, picture.IsMaster, picture.IsModlePic,
                picture.isThumbnail, picture.width, picture.height, picture.source);
        }

        /// <summary>
        /// 保存精包装图片
        /// </summary>
        public int InsertPicturesJbz(Pictures picture)
        {
            // Skips the photocoding check, so the same code can be stored more than once.
            return CreatePictures(picture, false);
        }

        /// <summary>
        /// 保存尺码图
        /// </summary>
        public int InserSizeTable(SizeTableModel sizeTable)
        {
            return PgHelper.ExecuteNonQuery("insert into size_table (brandcode, categorycode, picname, uploaduser, url) values (@p0, @p1, @p2, @p3, @p4)",
                sizeTable.BRANDCODE, sizeTable.CATEGORYCODE, sizeTable.PICNAME, sizeTable.UPLOADUSER, sizeTable.URL);
        }
    }
}
