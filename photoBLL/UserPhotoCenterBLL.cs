/*
 * Reads and sets a user's photo centre rows in user_photo_center.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;

namespace photoBLL
{
    /// <summary>
    /// 用户所属拍照室（一人一个）
    /// </summary>
    public class UserPhotoCenterBLL
    {
        public List<string> GetPhotoCenterID(string userCode)
        {
            // The result is a list, so a user with no row gets an empty list and a user with
            // several rows gets all of them.
            DataTable dt = PgHelper.ExecuteDataTable("select photocenterid from user_photo_center where usercode = @p0", userCode);
            List<string> list = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(dr["photocenterid"].ToString());
            }
            return list;
        }

        /// <summary>
        /// 删除用户原来的拍照室，再设为新的
        /// </summary>
        public int DeleteAndInsert(string userCode, string photoCenterId)
        {
            // Every existing row for the user is deleted before the single insert, so afterwards
            // the user has only photoCenterId. The ExecuteSqlTran result is returned as it is.
            return PgHelper.ExecuteSqlTran(
                new List<string>() { "delete from user_photo_center where usercode = @p0", "insert into user_photo_center (usercode, photocenterid) values (@p0, @p1)" },
                new List<object[]>() { new object[] { userCode }, new object[] { userCode, photoCenterId } });
        }
    }
}
