/*
 * Runs the business-layer classes against the configured database and checks each setting flow end
 * to end: a user's photo room, a user's role and password, a role's menu rights, which shops a
 * photo room serves, and the FTP upload settings. Tests make their own users and roles through
 * TestData, so their rows do not collide across runs. Shop and photo room IDs such as 1007 and
 * 1008 must already exist in the shop data. PhotoRoomServesTheShopsLastSaved deletes and re-adds
 * photo room 1008, which UserHoldsOnePhotoRoomAtATime also uses.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using DataHelper;
using photoBLL;
using photoModel;
using Xunit;

namespace photoMan.Tests
{
    /// <summary>
    /// 人员拍照室、人员角色、角色菜单、拍照室设置、图片上传设置
    /// </summary>
    public class SystemTests
    {
        [Fact]
        public void UserHoldsOnePhotoRoomAtATime()
        {
            string user = TestData.NewUser();
            TestData.PhotoRoom("1007", "王府井拍照室");
            TestData.PhotoRoom("1008", "西单拍照室");
            UserPhotoCenterBLL upcBll = new UserPhotoCenterBLL();

            // NewUser codes are "t" plus ten hex digits, so a six-character prefix search must
            // still match this user exactly once.
            Assert.Single(new UserBLL().GetlistUser(user.Substring(0, 6), ""), t => t.UserCode == user);
            Assert.True(upcBll.DeleteAndInsert(user, "1007") > 0);
            // The second save replaces the first, so only 1008 is left for the user.
            Assert.True(upcBll.DeleteAndInsert(user, "1008") > 0);
            Assert.Equal(new List<string> { "1008" }, upcBll.GetPhotoCenterID(user));
            Assert.Contains(new PhotoCenterBLL().GetPhotoCenterList(), t => t.PhotoCenterID == "1008");
        }

        [Fact]
        public void RoleOfUserIsReplacedAndPasswordReset()
        {
            string user = TestData.NewUser();
            RoleBLL roleBll = new RoleBLL();
            roleBll.InsertRoleData(user);
            // RoleCode is numeric, and D10 pads it to the ten-digit text that UserRole uses, e.g.
            // 42 becomes "0000000042".
            string roleId = roleBll.GetRoleTypeList().Single(t => t.RoleName == user).RoleCode.ToString("D10");

            Assert.True(roleBll.InsertUserRoleData(new User { UserCode = user, UserRole = "0000000001" }, "0"));
            // This replaces the role set on the line above, and the next two checks confirm that
            // both the role link and the user's own UserRole hold only the new code.
            Assert.True(roleBll.InsertUserRoleData(new User { UserCode = user, UserRole = roleId }, "0"));
            Assert.Equal(new[] { roleId }, roleBll.GetUserRoleCode(user, "0").Select(t => t.roleCode));
            Assert.Equal(roleId, new UserBLL().GetlistUser(user, "").Single().UserRole);

            UserBLL userBll = new UserBLL();
            Assert.Equal(1, userBll.UpdatePassWord(user, "new"));
            // NewUser set the password to "pwd", so after the update the new password checks as 1
            // and the old one as 0.
            Assert.Equal(1, userBll.CheckUser(user, "new"));
            Assert.Equal(0, userBll.CheckUser(user, "pwd"));
        }

        [Fact]
        public void RightsAreReplacedAndGoWithTheDeletedRole()
        {
            string user = TestData.NewUser();
            RoleBLL roleBll = new RoleBLL();
            RoleRightBLL rightBll = new RoleRightBLL();
            roleBll.InsertRoleData(user);
            Role role = roleBll.GetRoleTypeList().Single(t => t.RoleName == user);
            string roleId = role.RoleCode.ToString("D10");
            roleBll.InsertUserRoleData(new User { UserCode = user, UserRole = roleId }, "0");

            List<ModMenu> menus = new MenuBLL().GetListMenu("0");
            // The test expects exactly 34 menus for argument "0", and it expects IsParentItem to
            // carry the parent's menu code.
            Assert.Equal(34, menus.Count);
            Assert.Equal("P5_05", menus.Single(t => t.MenuCode == "P5_05_06").IsParentItem);
            rightBll.InsRoleRights(roleId, new List<ModMenu> { new ModMenu { MenuCode = "P7" }, new ModMenu { MenuCode = "P7_01" } });
            // The second call replaces the P7 rights, and the sort makes the check independent of
            // the order the rows come back in.
            rightBll.InsRoleRights(roleId, new List<ModMenu> { new ModMenu { MenuCode = "P6" }, new ModMenu { MenuCode = "P6_01" } });
            Assert.Equal(new[] { "P6", "P6_01" }, rightBll.GetRoleRights(role).Select(t => t.MenuCode).OrderBy(t => t));

            // Deleting the role must also remove its rights, its user links and the menus the user
            // reached through it; a second delete finds nothing and returns false.
            Assert.True(roleBll.DelRoleData(roleId));
            Assert.Empty(rightBll.GetRoleRights(role));
            Assert.Empty(roleBll.GetUserRoleCode(user, "0"));
            Assert.Empty(new MenuBLL().GetMenuDataByUserCode(user));
            Assert.False(roleBll.DelRoleData(roleId));
        }

        [Fact]
        public void PhotoRoomServesTheShopsLastSaved()
        {
            PhotoCenterBLL pcBll = new PhotoCenterBLL();
            Shop shop = new ShopBLL().GetShop().Single(t => t.ShopID == "1008");
            // The test deletes first, so the add starts from an absent photo room whatever earlier
            // runs left behind.
            pcBll.DeletePhotoCenter(shop.ShopID);
            Assert.False(pcBll.ExistPhotoCenter(shop.ShopID));
            pcBll.AddPhotoCenter(new PhotoCenter { PhotoCenterID = shop.ShopID, PhotoCenterName = shop.ShopName });
            Assert.True(pcBll.ExistPhotoCenter(shop.ShopID));

            Assert.True(pcBll.UpdatePhotoCenterSetStore("1008", new List<string> { "1002", "1003" }) > 0);
            // The second save replaces the whole shop list, so 1002 drops out and only 1003 and
            // 1004 remain.
            Assert.True(pcBll.UpdatePhotoCenterSetStore("1008", new List<string> { "1003", "1004" }) > 0);
            Assert.Equal(new[] { "1003", "1004" }, pcBll.GetStoreCode("1008").OrderBy(t => t));

            Assert.True(pcBll.DeletePhotoCenter("1008") > 0);
            // Deleting the photo room also clears its shop links.
            Assert.Empty(pcBll.GetStoreCode("1008"));
            Assert.DoesNotContain(pcBll.GetPhotoCenter(), t => t.PhotoCenterID == "1008");
        }

        [Fact]
        public void FtpSettingsAreStoredWhenTheServiceAcceptsThem()
        {
            WebServiceBLL wsbll = new WebServiceBLL();
            PhotoCenterBLL pcBll = new PhotoCenterBLL();
            string url = ConfigurationManager.AppSettings["FtpUpdate"];
            // The first stored FTP row is kept so it can be written back afterwards.
            DataRow old = pcBll.GetFtpInfo().Rows[0];

            FtpConfigResult result = wsbll.updateftpConfig(url, Json.JsonSerializerBySingleData(new FtpInfoModel { ftpip = "127.0.0.2", port = 21, ftpuser = "u2", ftppwd = "p2" }));
            Assert.True(result.success);
            Assert.Equal(1, pcBll.UpdateFtpInfo("127.0.0.2", "u2", "p2"));
            DataRow row = pcBll.GetFtpInfo().Rows[0];
            Assert.Equal("127.0.0.2", row["FTP_ADDRESS"]);
            Assert.Equal("u2", row["FTP_NAME"]);
            // UpdateFtpInfo writes only the address, the name and the password, so the port keeps
            // its earlier value.
            Assert.Equal(old["FTP_PORT"], row["FTP_PORT"]);
            // This writes the saved values back so later runs start from the original settings.
            pcBll.UpdateFtpInfo(old["FTP_ADDRESS"].ToString(), old["FTP_NAME"].ToString(), old["FTP_PWD"].ToString());

            // An empty ftpip must be refused with an error message.
            FtpConfigResult refused = wsbll.updateftpConfig(url, Json.JsonSerializerBySingleData(new FtpInfoModel { ftpip = "", port = 21, ftpuser = "u", ftppwd = "p" }));
            Assert.False(refused.success);
            Assert.False(string.IsNullOrEmpty(refused.errMsg));
        }
    }
}
