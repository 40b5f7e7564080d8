/*
 * Records for users, roles, menus and role-to-menu rights; they hold fields only and carry no
 * behaviour.
 */
namespace photoModel
{
    /// <summary>
    /// 用户
    /// </summary>
    public class User
    {
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string UserRole { get; set; }
    }

    /// <summary>
    /// 角色
    /// </summary>
    public class Role
    {
        /// <summary>
        /// RoleCode is an int here, while ModUserRole.roleCode and User.UserRole are strings, so
        /// matching them needs a conversion.
        /// </summary>
        public int RoleCode { get; set; }
        public string RoleName { get; set; }
    }

    public class ModUserRole
    {
        public string roleCode { get; set; }
    }

    /// <summary>
    /// 菜单
    /// </summary>
    public class ModMenu
    {
        public string MenuCode { get; set; }
        public string MenuName { get; set; }
        public string IsParentItem { get; set; }
    }

    /// <summary>
    /// 角色权限
    /// </summary>
    public class RoleRights
    {
        public string MenuCode { get; set; }
    }
}
