using System.Collections.Generic;
using System.Configuration;
using DataHelper;
using photoBLL;
using photoModel;
using Xunit;

namespace photoMan.Tests
{
    /// <summary>
    /// 登录与主窗体菜单权限（LoginWindow、MainWindow.setPermissions 的调用）
    /// </summary>
    public class LoginTests
    {
        [Fact]
        public void AdminLogsInWithRightPasswordOnly()
        {
            UserBLL userBll = new UserBLL();
            Assert.Equal(1, userBll.CheckUser("admin", "admin"));
            Assert.Equal(0, userBll.CheckUser("admin", "wrong"));
            Assert.Equal(0, userBll.CheckUser("nobody", "admin"));
        }

        [Fact]
        public void SamePasswordIsStoredSaltedForEachUser()
        {
            UserBLL userBll = new UserBLL();
            string user1 = TestData.NewUser(), user2 = TestData.NewUser();
            userBll.UpdatePassWord(user1, "same");
            userBll.UpdatePassWord(user2, "same");
            Assert.NotEqual(PgHelper.ExecuteScalar("select userpwd from users where usercode = @p0", user1), PgHelper.ExecuteScalar("select userpwd from users where usercode = @p0", user2));
            Assert.Equal(1, userBll.CheckUser(user1, "same"));
            Assert.Equal(1, userBll.CheckUser(user2, "same"));
        }

        [Fact]
        public void LoginLoadsStoresAndBrandsFromTheService()
        {
            WebServiceBLL wsbll = new WebServiceBLL();
            List<ModOrgStruct> stores = wsbll.GetModOrgStruct(ConfigurationManager.AppSettings["GetStoreURL"], new ModOrgStruct_Input { code = "", type = "3" });
            List<ModBrand_Relust> brands = wsbll.GetBrand(ConfigurationManager.AppSettings["GetBrandURL"], new ModBrand_Input { code = "", name = "", storeType = "" });
            Assert.Contains(stores, t => t.code == "1007" && t.storeType == "6");
            Assert.DoesNotContain(stores, t => t.code == "0001");
            Assert.NotEmpty(brands);
        }

        [Fact]
        public void UserSeesExactlyTheMenusOfHisRole()
        {
            string user = TestData.NewUser();
            RoleBLL roleBll = new RoleBLL();
            Assert.True(roleBll.InsertRoleData(user + "角色"));
            Role role = roleBll.GetRoleList().Find(t => t.RoleName == user + "角色");
            string roleId = role.RoleCode.ToString("D10");
            Assert.True(new RoleRightBLL().InsRoleRights(roleId, new List<ModMenu> { new ModMenu { MenuCode = "P1" }, new ModMenu { MenuCode = "P1_01" } }));
            Assert.True(roleBll.InsertUserRoleData(new User { UserCode = user, UserRole = roleId }, "0"));

            Assert.Equal(new List<string> { "P1", "P1_01" }, new MenuBLL().GetMenuDataByUserCode(user));
        }
    }
}
