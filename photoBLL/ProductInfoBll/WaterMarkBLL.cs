/*
 * Lists, adds, updates and turns off rows of the water_mark table, keyed by waterpicpathname. The
 * ismark column holds '1' for an enabled mark and '0' for a disabled one. UpdateWaterMark turns
 * all other marks off when it enables one, while InsertPhotoWaterMarkInfo stores IsMark as given.
 * No method here deletes a row; DelPhotoWaterMarkInfo only clears the flag.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace ProductInfoBll
{
    /// <summary>
    /// 水印；同时只开启一个
    /// </summary>
    public class WaterMarkBLL
    {
        /// <summary>
        /// isMark 为空取全部，为 1 取开启的水印
        /// </summary>
        public List<WaterMark> GetPhotoWaterMarkList(string isMark)
        {
            // A null isMark is sent as '', which makes the first condition true and returns every
            // row. A value of '1' returns only rows with ismark = '1'.
            DataTable dt = PgHelper.ExecuteDataTable("select * from water_mark where @p0 = '' or ismark = @p0 order by locafilename", isMark ?? string.Empty);
            List<WaterMark> list = new List<WaterMark>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new WaterMark()
                {
                    LocaFileName = dr["locafilename"].ToString(),
                    WaterPicPathName = dr["waterpicpathname"].ToString(),
                    WaterMarkPosition = dr["watermarkposition"].ToString(),
                    WaterMarkAlpha = dr["watermarkalpha"].ToString(),
                    IsMark = dr["ismark"].ToString()
                });
            }
            return list;
        }

        /// <summary>
        /// 设置水印的位置、透明度；开启时其他水印关闭
        /// </summary>
        public int UpdateWaterMark(WaterMark waterMark)
        {
            // @p0 is the path name even though it appears last in the SQL, because placeholders
            // bind by number to the argument order.
            int count = PgHelper.ExecuteNonQuery("update water_mark set watermarkposition = @p1, watermarkalpha = @p2, ismark = @p3 where waterpicpathname = @p0",
                waterMark.WaterPicPathName, waterMark.WaterMarkPosition, waterMark.WaterMarkAlpha, waterMark.IsMark);
            // Other marks are cleared only if the target row existed and is being enabled. With an
            // unknown path name, count is 0 and no other row changes.
            if (count > 0 && waterMark.IsMark == "1")
            {
                PgHelper.ExecuteNonQuery("update water_mark set ismark = '0' where waterpicpathname <> @p0", waterMark.WaterPicPathName);
            }
            return count;
        }

        public int InsertPhotoWaterMarkInfo(WaterMark waterMark)
        {
            return PgHelper.ExecuteNonQuery("insert into water_mark (waterpicpathname, locafilename, watermarkposition, watermarkalpha, ismark) values (@p0, @p1, @p2, @p3, @p4)",
                waterMark.WaterPicPathName, waterMark.LocaFileName, waterMark.WaterMarkPosition, waterMark.WaterMarkAlpha, waterMark.IsMark);
        }

        /// <summary>
        /// 关闭水印（上传时不再加水印）
        /// </summary>
        public int DelPhotoWaterMarkInfo(string waterPicPathName)
        {
            return PgHelper.ExecuteNonQuery("update water_mark set ismark = '0' where waterpicpathname = @p0", waterPicPathName);
        }
    }
}
