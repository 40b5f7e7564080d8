/*
 * Manages photo centers, the shops each one serves, the user links removed along with a center,
 * and the FTP settings of the picture server. Changes that touch several rows go through
 * ExecuteSqlTran, so a center's links and its own row change together.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 拍照中心（拍照室）及图片服务器设置
    /// </summary>
    public class PhotoCenterBLL
    {
        /// <summary>
        /// 图片服务器设置：FTP_ADDRESS、FTP_PORT、FTP_NAME、FTP_PWD
        /// </summary>
        public DataTable GetFtpInfo()
        {
            // Reads every ftp_info row with no filter. ftp_port is returned here, but
            // UpdateFtpInfo leaves it unchanged.
            return PgHelper.ExecuteDataTable("select ftp_address, ftp_port, ftp_name, ftp_pwd from ftp_info");
        }

        public int UpdateFtpInfo(string ftpIp, string ftpUser, string ftpPwd)
        {
            // There is no WHERE clause, so every ftp_info row gets the new address, user and
            // password; the return value is that row count.
            return PgHelper.ExecuteNonQuery("update ftp_info set ftp_address = @p0, ftp_name = @p1, ftp_pwd = @p2", ftpIp, ftpUser, ftpPwd);
        }

        public List<PhotoCenter> GetPhotoCenter()
        {
            DataTable dt = PgHelper.ExecuteDataTable("select photocenterid, photocentername from photo_center order by photocenterid");
            List<PhotoCenter> list = new List<PhotoCenter>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new PhotoCenter() { PhotoCenterID = dr["photocenterid"].ToString(), PhotoCenterName = dr["photocentername"].ToString() });
            }
            return list;
        }

        public List<PhotoCenter> GetPhotoCenterList()
        {
            return GetPhotoCenter();
        }

        public bool ExistPhotoCenter(string photoCenterId)
        {
            // Returns true when at least one center has the id. AddPhotoCenter itself does not
            // make this check.
            return System.Convert.ToInt32(PgHelper.ExecuteScalar("select count(*) from photo_center where photocenterid = @p0", photoCenterId)) > 0;
        }

        public int AddPhotoCenter(PhotoCenter photoCenter)
        {
            return PgHelper.ExecuteNonQuery("insert into photo_center (photocenterid, photocentername) values (@p0, @p1)", photoCenter.PhotoCenterID, photoCenter.PhotoCenterName);
        }

        /// <summary>
        /// 删除拍照室及其门店、用户的对应
        /// </summary>
        public int DeletePhotoCenter(string photoCenterId)
        {
            object[] args = new object[] { photoCenterId };
            // The shop and user links are deleted before the center row, all in one transaction.
            // The result sums all three deletes: 2 shops, 3 users and the center give 6.
            return PgHelper.ExecuteSqlTran(
                new List<string>() { "delete from photo_center_store where photocenterid = @p0", "delete from user_photo_center where photocenterid = @p0", "delete from photo_center where photocenterid = @p0" },
                new List<object[]>() { args, args, args });
        }

        /// <summary>
        /// 拍照室服务的门店
        /// </summary>
        public List<string> GetStoreCode(string photoCenterId)
        {
            DataTable dt = PgHelper.ExecuteDataTable("select shopid from photo_center_store where photocenterid = @p0", photoCenterId);
            List<string> list = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(dr["shopid"].ToString());
            }
            return list;
        }

        /// <summary>
        /// 以新的门店替换拍照室原来服务的门店
        /// </summary>
        public int UpdatePhotoCenterSetStore(string photoCenterId, List<string> shopIds)
        {
            // The old links are deleted first, then one insert runs per shop id, all in one
            // transaction. With 2 old and 3 new shops the result is 5; an empty list just clears
            // the center's shops.
            List<string> sqls = new List<string>() { "delete from photo_center_store where photocenterid = @p0" };
            List<object[]> args = new List<object[]>() { new object[] { photoCenterId } };
            foreach (string shopId in shopIds)
            {
                sqls.Add("insert into photo_center_store (photocenterid, shopid) values (@p0, @p1)");
                args.Add(new object[] { photoCenterId, shopId });
            }
            return PgHelper.ExecuteSqlTran(sqls, args);
        }
    }
}
