/*
 * Assigns menu rights to roles using two trees. Roles appear under rootRole in treeViewJSXX, and
 * menus under root in treeViewQQFP. On load, the full menu list is fetched first. The role tree is
 * then built, which checks the first role and loads its rights into listRoleRights. The menu tree
 * is built last and checks nodes against those rights, so GetRole must run before GetMenu.
 * Checking a role reloads its rights and rebuilds the menu tree. Saving walks the checked menu
 * nodes into lstMenu and writes them for selectRole. Role id "0000000001" cannot be deleted or
 * saved.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using photoModel;
using photoBLL;
using photoMan.Common;
using photoMan.Windows;
using ProductInfoBll;
using DataHelper;
using System.Windows.Forms;
using System;
namespace photoMan.Pages
{
    /// <summary>
    /// SetRoleRightsPage.xaml 的交互逻辑
    /// </summary>
    public partial class SetRoleRightsPage : Page
    {
        #region 控件与变量定义

        /// <summary>
        /// Hidden root of the menu tree; only its children are bound, and its own IsChecked can be
        /// set by GetMenu.
        /// </summary>
        TreeItemQX root = new TreeItemQX();
        MenuBLL MB = new MenuBLL();
        RoleRightBLL RRB = new RoleRightBLL();
        /// <summary>
        /// Full menu list loaded once at construction; GetMenu filters it by parent code and never
        /// queries again.
        /// </summary>
        List<ModMenu> ListMenu = new List<ModMenu>();
        string isTypes = "";

        RoleBLL RB = new RoleBLL();
        TreeItemQX rootRole = new TreeItemQX(); //角色的根节点

        /// <summary>
        /// Rights of the currently selected role; GetMenu uses it to decide which menu nodes start
        /// checked.
        /// </summary>
        List<RoleRights> listRoleRights = new List<RoleRights>();
        TreeItemQX selectRole = null;
        /// <summary>
        /// Scratch list of checked menu codes, filled by getChildren and cleared at the start of
        /// every save.
        /// </summary>
        List<ModMenu> lstMenu = new List<ModMenu>();
        #endregion

        #region 方法

        public SetRoleRightsPage(string isType)
        {
            // Kept so that reloads after a delete or refresh, and the add-role window, use the
            // same value the page was opened with.
            isTypes = isType;
            InitializeComponent();
            MainWindow.LoadingData((obj, args) =>
            {
                ListMenu = this.MB.GetListMenu(isType);

                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    // Must run before GetMenu, because it fills listRoleRights for the first role
                    // and GetMenu reads that list to check menu nodes.
                    GetRole(isType);
                    GetMenu(root, "0");

                    treeViewJSXX.ItemsSource = rootRole.children;
                    treeViewQQFP.ItemsSource = root.children;
                }));
            }, "正在加载,请稍候...");
        }

        /// <summary>
        /// 获取角色表信息
        /// </summary>
        public void GetRole()
        {
            // Hooked as the add-role window's RefreshGrid handler. It differs from GetRole(string)
            // only in reading RB.GetRoleList.
            try
            {
                rootRole.children.Clear();

                List<Role> roleList = new List<Role>();
                roleList = RB.GetRoleList();
                bool hasrole = false;
                if (roleList.Count > 0)
                {
                    foreach (Role role in roleList)
                    {
                        TreeItemQX rootChildrenTreeItem = new TreeItemQX();
                        rootChildrenTreeItem.Label = role.RoleName;   //角色名称 
                        rootChildrenTreeItem.parent = rootRole;
                        // Pads the code to ten digits: role code 1 gives "0000000001", the id the
                        // delete and save handlers protect, and code 25 gives "0000000025".
                        rootChildrenTreeItem.Id = role.RoleCode.ToString("D10");
                        // Only the first role in the list is checked, becomes selectRole and has
                        // its rights loaded, so every reload resets the selection to it.
                        if (!hasrole)
                        {
                            rootChildrenTreeItem.IsChecked = true;
                            hasrole = true;
                            selectRole = rootChildrenTreeItem;
                            GetRoleRight(role.RoleCode.ToString());
                        }
                        rootRole.children.Add(rootChildrenTreeItem);
                    }
                }
            }
            catch (Exception ex)
            {
                new MessageWindow("查询失败！" + ex.Message, "提示").ShowDialog();
            }
        }

        public void GetRole(string isType)
        {
            try
            {
                rootRole.children.Clear();

                List<Role> roleList = new List<Role>();
                // Roles come from RB.GetRoleTypeList; the rest matches the parameterless overload.
                roleList = RB.GetRoleTypeList();
                bool hasrole = false;
                if (roleList.Count > 0)
                {
                    foreach (Role role in roleList)
                    {
                        TreeItemQX rootChildrenTreeItem = new TreeItemQX();
                        rootChildrenTreeItem.Label = role.RoleName;   //角色名称 
                        rootChildrenTreeItem.parent = rootRole;
                        rootChildrenTreeItem.Id = role.RoleCode.ToString("D10");
                        if (!hasrole)
                        {
                            rootChildrenTreeItem.IsChecked = true;
                            hasrole = true;
                            selectRole = rootChildrenTreeItem;
                            GetRoleRight(role.RoleCode.ToString());
                        }
                        rootRole.children.Add(rootChildrenTreeItem);
                    }
                }
            }
            catch (Exception ex)
            {
                new MessageWindow("查询失败！" + ex.Message, "提示").ShowDialog();
            }
        }

        /// <summary>
        /// 获取菜单
        /// </summary>
        private void GetMenu(TreeItemQX treeItem, string parentCode)
        {
            // Clearing first keeps the nodes from doubling up when the tree is rebuilt for another
            // role.
            treeItem.children.Clear();

            //菜单集
            List<ModMenu> lstMenu = ListMenu.Where(o => o.IsParentItem == parentCode).ToList();

            //遍历添加节点
            foreach (ModMenu item in lstMenu)
            {
                TreeItemQX OrgRoots = new TreeItemQX();
                OrgRoots.Id = item.MenuCode;
                OrgRoots.Label = item.MenuName;
                OrgRoots.parent = treeItem;
                if (listRoleRights.Count > 0)
                {
                    if (listRoleRights.Where(o => o.MenuCode == item.MenuCode).Count() > 0)
                    {
                        OrgRoots.IsChecked = true;
                    }
                }
                treeItem.children.Add(OrgRoots);
                // A checked child also marks the node it is added to as checked, so its parent
                // shows as granted.
                if (OrgRoots.IsChecked == true)
                {
                    treeItem.IsChecked = true;
                }
                GetMenu(OrgRoots, item.MenuCode);
            }
        }

        /// <summary>
        /// 遍历角色权限
        /// </summary>
        private void GetRoleRight(string strRoleId)
        {
            listRoleRights.Clear();

            Role role = new Role();
            // The ten-digit id parses back to a number: "0000000003" gives 3. A code outside the
            // Int16 range throws.
            role.RoleCode = Convert.ToInt16(strRoleId);
            listRoleRights = RRB.GetRoleRights(role);
        }
        #endregion

        #region 事件

        private void btn_addRole_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            UserRoleAddWindow w_addRole = new UserRoleAddWindow(isTypes);
            // The parameterless GetRole reloads the role tree once the add window raises
            // RefreshGrid.
            w_addRole.RefreshGrid += new photoMan.Windows.UserRoleAddWindow.Refresh(GetRole);
            w_addRole.ShowDialog();
        }

        private void btn_detRole_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            TreeItemQX selectRoles = null;
            // There is no break, so if several roles are checked the last one is taken.
            foreach (TreeItemQX item in rootRole.children) //获取当前选定的角色
            {
                if (item.IsChecked == true)
                {
                    selectRoles = item;
                }
            }

            if (selectRoles != null)
            {
                if (!selectRoles.Id.Equals("0000000001"))
                {
                    // Uses the Windows Forms MessageBox for the Yes/No choice, because
                    // MessageWindow only shows a message here.
                    if (System.Windows.Forms.MessageBox.Show("确定要删除此角色吗?", "提示", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        if (this.RB.DelRoleData(selectRoles.Id) == true)
                        {
                            new MessageWindow("删除成功!", "提示").ShowDialog();
                            // Reloading reselects the first role in place of the deleted one.
                            GetRole(isTypes);
                        }
                        else
                        {
                            new MessageWindow("删除失败!", "提示").ShowDialog();
                        }
                    }
                }
                else
                {
                    new MessageWindow("系统角色，不允许删除!", "提示").ShowDialog();
                }
            }
        }

        private void btn_reloadRole_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            GetRole(isTypes);
        }

        //选择角色
        private void check_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Takes the first checked role. If none is checked, selectRole keeps its previous
            // value and that role's rights are reloaded.
            foreach (TreeItemQX item in rootRole.children)
            {
                if (item.IsChecked == true)
                {
                    selectRole = item;
                    break;
                }
            }
            if (selectRole != null)
            {
                GetRoleRight(selectRole.Id);
                // Rebuilds the whole menu tree from the top-level parent code "0" with the newly
                // loaded rights.
                GetMenu(root, "0");

            }
        }

        //保存
        private void btn_save_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            saveDate();
        }

        private void saveDate()
        {
            try
            {
                lstMenu.Clear();
                if (selectRole != null)
                {
                    // Collects the checked menus before the system-role check; that check returns
                    // before anything is written.
                    getChildren(root);
                    if (selectRole.Id.Equals("0000000001"))
                    {
                        new MessageWindow("系统角色不容许修改!", "提示").ShowDialog();
                        return;
                    }

                    // Sends the role id and every collected menu code. The log entry is written
                    // only when this returns true.
                    if (RRB.InsRoleRights(selectRole.Id, lstMenu) == true)
                    {
                        LogHelper.WriteInfoLog(typeof(SetRoleRightsPage), "设置用户角色权限：时间-" + DateTime.Now.ToString("yyyyMMdd-HH:mm:ss") + "操作人：" + FirstLoadLst.LoginUserName);
                        new MessageWindow("保存成功!", "提示").ShowDialog();
                    }
                    else
                    {
                        new MessageWindow("保存失败，请重新尝试!", "提示").ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                new MessageWindow("保存失败，请重新尝试!" + ex.Message, "提示").ShowDialog();
            }
        }

        /// <summary>
        /// Walks the tree depth-first but descends only into checked nodes, so a checked menu under
        /// an unchecked parent is not collected.
        /// </summary>
        private void getChildren(TreeItemQX treeItem)
        {
            foreach (TreeItemQX item in treeItem.children)
            {
                if (item.IsChecked == true)
                {
                    lstMenu.Add(new ModMenu() { MenuCode = item.Id });
                    getChildren(item);
                }
            }
        }
        #endregion
    }
}
