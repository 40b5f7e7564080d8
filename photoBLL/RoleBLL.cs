/*
 * Reads and changes roles and user-role links, and removes role rights when a role is deleted. The
 * role lists share SelectRole, which maps rolecode and rolename rows into Role objects. The
 * two-argument GetUserRoleCode instead returns the codes as ten-character text padded with zeros.
 * Changes that need several statements go through ExecuteSqlTran, with one argument array per
 * statement.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 角色；角色编码显示为10位，如 0000000001（系统管理员）
    /// </summary>
    public class RoleBLL
    {
        private List<Role> SelectRole(string sql, params object[] args)
        {
            DataTable dt = PgHelper.ExecuteDataTable(sql, args);
            List<Role> list = new List<Role>();
            foreach (DataRow dr in dt.Rows)
            {
                // Convert.ToInt32 throws on a null rolecode, so every selected row needs a code.
                list.Add(new Role() { RoleCode = Convert.ToInt32(dr["rolecode"]), RoleName = dr["rolename"].ToString() });
            }
            return list;
        }

        public List<Role> GetRoleList()
        {
            return SelectRole("select rolecode, rolename from role order by rolecode");
        }

        public List<Role> GetRoleTypeList()
        {
            return SelectRole("select rolecode, rolename from role where roletype = '0' order by rolecode");
        }

        public List<Role> GetUserRoleCode(string userCode)
        {
            return SelectRole("select r.rolecode, r.rolename from user_role ur join role r on r.rolecode = ur.rolecode where ur.usercode = @p0", userCode);
        }

        public List<ModUserRole> GetUserRoleCode(string userCode, string isType)
        {
            // lpad pads the code on the left to ten characters, e.g. 1 becomes 0000000001. A code
            // longer than ten digits would be cut to ten.
            DataTable dt = PgHelper.ExecuteDataTable("select lpad(rolecode::text, 10, '0') as rolecode from user_role where usercode = @p0 and roletype = @p1", userCode, isType);
            List<ModUserRole> list = new List<ModUserRole>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new ModUserRole() { roleCode = dr["rolecode"].ToString() });
            }
            return list;
        }

        public bool InsertRoleData(string roleName)
        {
            return PgHelper.ExecuteNonQuery("insert into role (rolename) values (@p0)", roleName) > 0;
        }

        /// <summary>
        /// 设置用户的角色（替换原来的）
        /// </summary>
        public bool InsertUserRoleData(User user, string isType)
        {
            // The delete clears the user's roles of this type, and then one role is inserted. @p2
            // is the role code parsed from user.UserRole; int.Parse throws FormatException before
            // any SQL runs if that value is not numeric.
            return PgHelper.ExecuteSqlTran(
                new List<string>() { "delete from user_role where usercode = @p0 and roletype = @p1", "insert into user_role (usercode, rolecode, roletype) values (@p0, @p2, @p1)" },
                new List<object[]>() { new object[] { user.UserCode, isType }, new object[] { user.UserCode, isType, int.Parse(user.UserRole) } }) > 0;
        }

        /// <summary>
        /// 删除角色及其权限、用户角色
        /// </summary>
        public bool DelRoleData(string roleCode)
        {
            object[] args = new object[] { int.Parse(roleCode) };
            // Rights and user links are removed before the role row itself, so no role_rights or
            // user_role row is left holding a code that no longer exists. The same args array is
            // used by all three statements.
            return PgHelper.ExecuteSqlTran(
                new List<string>() { "delete from role_rights where rolecode = @p0", "delete from user_role where rolecode = @p0", "delete from role where rolecode = @p0" },
                new List<object[]>() { args, args, args }) > 0;
        }
    }
}
