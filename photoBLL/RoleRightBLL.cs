/*
 * Reads a role's menu codes, and replaces them with a new set in one ExecuteSqlTran call.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 角色权限
    /// </summary>
    public class RoleRightBLL
    {
        public List<RoleRights> GetRoleRights(Role role)
        {
            DataTable dt = PgHelper.ExecuteDataTable("select menucode from role_rights where rolecode = @p0", role.RoleCode);
            List<RoleRights> list = new List<RoleRights>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new RoleRights() { MenuCode = dr["menucode"].ToString() });
            }
            return list;
        }

        /// <summary>
        /// 以新的菜单替换角色原来的权限
        /// </summary>
        public bool InsRoleRights(string roleCode, List<ModMenu> menus)
        {
            int code = int.Parse(roleCode);
            // The batch is one delete followed by one insert per menu, e.g. role 3 with menus A
            // and B gives three statements. An empty list leaves only the delete, which clears the
            // role's rights.
            List<string> sqls = new List<string>() { "delete from role_rights where rolecode = @p0" };
            List<object[]> args = new List<object[]>() { new object[] { code } };
            foreach (ModMenu menu in menus)
            {
                sqls.Add("insert into role_rights (rolecode, menucode) values (@p0, @p1)");
                args.Add(new object[] { code, menu.MenuCode });
            }
            // The count from ExecuteSqlTran is not used, so true is returned whenever the call
            // does not throw.
            PgHelper.ExecuteSqlTran(sqls, args);
            return true;
        }
    }
}
