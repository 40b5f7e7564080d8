/*
 * Searches users together with their role, and checks or resets passwords kept as pgcrypto crypt
 * hashes, so both hashing and comparing happen in SQL.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 用户
    /// </summary>
    public class UserBLL
    {
        /// <summary>
        /// 按用户编码、姓名（模糊）查询用户
        /// </summary>
        public List<User> GetlistUser(string userCode, string userName)
        {
            // Null filters become empty strings, so '%%' matches every row, and coalesce lets
            // users with a null name pass. userrole pads the roletype '0' code to ten digits, so
            // 42 gives "0000000042".
            DataTable dt = PgHelper.ExecuteDataTable(
                "select u.usercode, u.username, (select lpad(r.rolecode::text, 10, '0') from user_role r where r.usercode = u.usercode and r.roletype = '0') as userrole"
                + " from users u where u.usercode like '%' || @p0 || '%' and coalesce(u.username, '') like '%' || @p1 || '%' order by u.usercode",
                userCode ?? string.Empty, userName ?? string.Empty);
            List<User> list = new List<User>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new User() { UserCode = dr["usercode"].ToString(), UserName = dr["username"].ToString(), UserRole = dr["userrole"].ToString() });
            }
            return list;
        }

        /// <summary>
        /// 登录校验：用户编码和密码相符返回1，否则0
        /// </summary>
        public int CheckUser(string userCode, string userPwd)
        {
            // crypt(@p1, userpwd) rehashes the typed password with the salt held in userpwd, so it
            // equals the stored hash only for the right password.
            return System.Convert.ToInt32(PgHelper.ExecuteScalar("select count(*) from users where usercode = @p0 and userpwd = crypt(@p1, userpwd)", userCode, userPwd));
        }

        /// <summary>
        /// 修改（重置）密码，返回影响行数
        /// </summary>
        public int UpdatePassWord(string userCode, string userPwd)
        {
            // gen_salt('bf') makes a fresh bcrypt salt, so the same password stores a different
            // hash each time; an unknown user code updates 0 rows.
            return PgHelper.ExecuteNonQuery("update users set userpwd = crypt(@p1, gen_salt('bf')) where usercode = @p0", userCode, userPwd);
        }
    }
}
