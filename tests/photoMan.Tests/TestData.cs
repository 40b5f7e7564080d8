/*
 * Creates per-test data: new users go straight into the users table with SQL, and photo rooms are
 * added through PhotoCenterBLL only when they are missing.
 */
using System;
using DataHelper;
using photoBLL;
using photoModel;

namespace photoMan.Tests
{
    /// <summary>
    /// 测试自己的数据
    /// </summary>
    internal static class TestData
    {
        /// <summary>
        /// 新建一个用户（密码 pwd），返回用户编码
        /// </summary>
        public static string NewUser()
        {
            // The N format gives 32 hex digits, and the code keeps the first ten after "t", eleven
            // characters in all.
            string code = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The code is used as both usercode and username, and the password "pwd" is stored as
            // a bcrypt hash made by crypt and gen_salt.
            PgHelper.ExecuteNonQuery("insert into users (usercode, username, userpwd) values (@p0, @p0, crypt('pwd', gen_salt('bf')))", code);
            return code;
        }

        /// <summary>
        /// 门店设为拍照室（已是拍照室时不变），如拍照室设置页所做
        /// </summary>
        public static void PhotoRoom(string shopId, string shopName)
        {
            PhotoCenterBLL pcBll = new PhotoCenterBLL();
            // The check makes repeated calls add the room only once.
            if (pcBll.ExistPhotoCenter(shopId) == false)
            {
                pcBll.AddPhotoCenter(new PhotoCenter { PhotoCenterID = shopId, PhotoCenterName = shopName });
            }
        }
    }
}
