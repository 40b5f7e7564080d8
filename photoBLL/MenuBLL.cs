/*
 * Reads menu data: the menu codes a user can reach through their roles, and the menus of one type
 * in display order.
 */
using System.Collections.Generic;
using System.Data;
using DataHelper;
using photoModel;

namespace photoBLL
{
    /// <summary>
    /// 菜单
    /// </summary>
    public class MenuBLL
    {
        /// <summary>
        /// 用户的角色拥有的菜单编码
        /// </summary>
        public List<string> GetMenuDataByUserCode(string loginName)
        {
            // distinct merges codes granted by several roles, so a menu shared by two of the
            // user's roles appears once. A user without roles gets an empty list.
            DataTable dt = PgHelper.ExecuteDataTable(
                "select distinct rr.menucode from user_role ur join role_rights rr on rr.rolecode = ur.rolecode where ur.usercode = @p0 order by rr.menucode", loginName);
            List<string> list = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(dr["menucode"].ToString());
            }
            return list;
        }

        public List<ModMenu> GetListMenu(string isType)
        {
            // Rows are ordered by sortno, and isparentitem is passed through as text.
            DataTable dt = PgHelper.ExecuteDataTable("select menucode, menuname, isparentitem from menu where menutype = @p0 order by sortno", isType);
            List<ModMenu> list = new List<ModMenu>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new ModMenu() { MenuCode = dr["menucode"].ToString(), MenuName = dr["menuname"].ToString(), IsParentItem = dr["isparentitem"].ToString() });
            }
            return list;
        }
    }
}
