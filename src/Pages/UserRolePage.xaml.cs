/*
 * Assigns a role to a user and opens the password change window for a user. Roles are loaded as
 * the children of a hidden root tree item that treeViewMine is bound to, and users are queried by
 * code and name into dataGrid1. Selecting a user checks the tree item that matches that user's
 * stored role and records userCode. Saving writes the first checked role for that user through
 * InsertUserRoleData. The constructor that is used decides whether roles come from GetRoleList or
 * GetRoleTypeList and sets isTypes, which is passed on whenever the user's role is read or saved.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using photoBLL;
using photoModel;
using photoMan.Common;
using System.Threading;
using System.Windows.Threading;

namespace photoMan.Pages
{
    /// <summary>
    /// UserRolePage.xaml 的交互逻辑
    /// </summary>
    public partial class UserRolePage : Page
    {
        /// <summary>
        /// Type value passed to GetUserRoleCode and InsertUserRoleData. It stays "0" when the
        /// parameterless constructor is used.
        /// </summary>
        string isTypes="0";
        public UserRolePage()
        {
 
            InitializeComponent();
            InitialTreeView();

        }

        public UserRolePage(string isType)
        {
            // isTypes is stored before the tree is built, so later selection and save calls use
            // the same type as the loaded role list.
            isTypes = isType;
            InitializeComponent();
            // This overload loads the roles synchronously in the constructor, without a
            // LoadingData wrapper.
            InitialTreeView(isType);
           

        }

      
        #region 定义变量
       
        /// <summary>
        /// Hidden root whose children are the role items shown in the tree. Their Id values are
        /// ten-digit padded role codes, and their IsChecked flags carry the chosen role.
        /// </summary>
        TreeItemQX root = new TreeItemQX();
        /// <summary>
        /// Code of the selected user. It is empty until a grid row is selected, and the save button
        /// refuses to save while it is blank.
        /// </summary>
        private string userCode = "";
        private UserBLL UB = new UserBLL();
        private RoleBLL RB = new RoleBLL();
        
        List<User> listUser = new List<User>();

        #endregion

        #region 初始化树
        /// <summary>
        /// 初始化树
        /// </summary>
        private void InitialTreeView()
        {
            // GetRole runs inside the LoadingData delegate, and the tree is bound to root.children
            // only afterwards, through the dispatcher.
            MainWindow.LoadingData(delegate
            {
                GetRole();
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    treeViewMine.ItemsSource = root.children;
                }));
            }, "正在加载,请稍候...");
        }

        private void InitialTreeView(string isType)
        {
            GetRole(isType);
                treeViewMine.ItemsSource = root.children;
        }
        #endregion

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based number, so index 0 is shown as " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }
        #region 查询
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_searchDate_Click(object sender, RoutedEventArgs e)
        {
            GetUser();
        }
        #endregion

        #region 保存
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_saveDate_Click(object sender, RoutedEventArgs e)
        {
            // Because of the Trim, a code made only of spaces also counts as no selection.
            if (!userCode.Trim().Equals(""))
            {
                SaveUserRole();
            }
            else
            {
                MessageWindow mw = new MessageWindow("请选择一用户！", "提示");
                mw.ShowDialog();
            }
        }
        #endregion

        #region 重置密码
        /// <summary>
            /// 重置密码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_rePwd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            // With no selected row the button does nothing and shows no message.
            if (dataGrid1.SelectedIndex == -1)
                return;
            User user = dataGrid1.SelectedItem as User;
            if (user != null)
            {
               

                // The selected user's code is handed to the password window. Any exception thrown
                // while creating or showing the window is reported as a reset failure.
                Windows.ChengePassWordWindow cwd = new Windows.ChengePassWordWindow(user.UserCode);
                cwd.ShowDialog();
            }
            }
            catch (Exception ex)
            {
                MessageWindow mw = new MessageWindow("重置失败！" + ex.Message, "提示");
                mw.ShowDialog();
            }
           
        }
        #endregion

        #region 列表数据改变事件
        /// <summary>
        /// 列表数据改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dataGrid1.SelectedIndex == -1)
                return;
            // Only the first item in AddedItems is read, so if several rows are added at once only
            // that one is used.
            User user = e.AddedItems[0] as User;
            if (user != null)
            {
                //根据选择用户LoginCode给角色赋值
                SetUserRole(user.UserCode, isTypes);
                // userCode is updated right after the role tree is set, so a later save goes to
                // the same user whose role is shown checked.
                userCode = user.UserCode;
            }
        }

        #endregion

        #region 获得用户列表
        /// <summary>
        /// 获得用户列表
        /// </summary>
        private void GetUser()
        {
            string UserCode = txt_userCode.Text.Trim();
            string UserName = txt_userName.Text.Trim();
            MainWindow.LoadingData(delegate 
            {
                // The filter values are read before LoadingData, so the delegate does not touch
                // the text boxes, and the grid is updated through the dispatcher.
                listUser = this.UB.GetlistUser(UserCode, UserName);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    this.dataGrid1.ItemsSource = listUser;
                }));
            }, "正在加载,请稍候...");
        }
        #endregion

        #region 角色列表
        /// <summary>
        /// 角色列表
        /// </summary>
        private void GetRole()
        {
            try
            {
                // Clearing first keeps a reload from duplicating roles.
                root.children.Clear();
                List<Role> listRole = new List<Role>();
                listRole = RB.GetRoleList();
                if (listRole.Count > 0)
                {
                    foreach (Role role in listRole)
                    {
                        TreeItemQX treeItem = new TreeItemQX();
                        treeItem.Label = role.RoleName;
                        treeItem.parent = root;
                        // RoleCode is padded to ten digits, so role code 1 becomes "0000000001".
                        // This padded form is what SetUserRole matches, what SaveUserRole checks
                        // and what it saves as UserRole.
                        treeItem.Id = role.RoleCode.ToString("D10");
                        root.children.Add(treeItem);
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure message is shown through the dispatcher because this overload runs
                // inside the LoadingData delegate started by InitialTreeView.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    MessageWindow mw = new MessageWindow("查询失败！" + ex.Message, "提示");
                    mw.ShowDialog();
                }));
            }
        }

        private void GetRole(string isType)
        {
            try
            {
                root.children.Clear();
                List<Role> listRole = new List<Role>();
                // Same as GetRole() except that the roles come from GetRoleTypeList. Errors are
                // shown directly because this overload is called from the constructor.
                listRole = RB.GetRoleTypeList();

 
                if (listRole.Count > 0)
                {
                    foreach (Role role in listRole)
                    {
                        TreeItemQX treeItem = new TreeItemQX();
                        treeItem.Label = role.RoleName;
                        treeItem.parent = root;
                        treeItem.Id = role.RoleCode.ToString("D10");
                        root.children.Add(treeItem);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageWindow mw = new MessageWindow("查询失败！" + ex.Message, "提示");
                mw.ShowDialog();
            }
        }

        #endregion

        #region 角色信息
        /// <summary>
        /// 角色信息
        /// </summary>
        /// <param name="userCode"></param>
        private void SetRole(string userCode)
        {
            try
            {
                List<Role> dr = RB.GetUserRoleCode(userCode);
                if (dr.Count > 0)
                {
                    for (int i = 0; i < root.children.Count; i++)
                    {
                        if (root.children[i].Id.ToString().Equals(dr[0].RoleCode))
                        {
                            root.children[i].IsChecked = true;
                        }
                        else
                        {
                            root.children[i].IsChecked = false;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < root.children.Count; i++)
                    {
                        root.children[i].IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageWindow mw = new MessageWindow("查询失败！" + ex.Message, "提示");
                mw.ShowDialog();
            }
        }




        private void SetUserRole(string userCode, string isType)
        {
            try
            {
                // The lookup is filtered by isType. Only the first returned record decides which
                // role is checked, and every other role is unchecked. For example, if that
                // record's roleCode is "0000000003", only the item whose Id is "0000000003" is
                // checked.
                List<ModUserRole> dr = RB.GetUserRoleCode(userCode,isType);
                if (dr.Count > 0)
                {
                    for (int i = 0; i < root.children.Count; i++)
                    {
                        if (root.children[i].Id.ToString().Equals(dr[0].roleCode))
                        {
                            root.children[i].IsChecked = true;
                        }
                        else
                        {
                            root.children[i].IsChecked = false;
                        }
                    }
                }
                else
                {
                    // When there is no stored role for this user and type, every role is left
                    // unchecked.
                    for (int i = 0; i < root.children.Count; i++)
                    {
                        root.children[i].IsChecked = false;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageWindow mw = new MessageWindow("查询失败！" + ex.Message, "提示");
                mw.ShowDialog();
            }
        }
        #endregion

        #region 保存用户角色信息
        /// <summary>
        /// 保存用户角色信息
        /// </summary>
        private void SaveUserRole()
        {
            try
            {
                User user = new User();
                user.UserCode = userCode;
                // The first checked role in tree order is taken, and any later checked roles are
                // ignored.
                foreach(TreeItemQX model in root.children)
                {
                    if(model.IsChecked==true)
                    {//表示选中了一个值
                        user.UserRole = model.Id;
                        break;
                    }
                }
                // The user code "admin" is rejected before its role is looked at. After that,
                // choosing the padded role code "0000000001" is also rejected, so neither that
                // account nor that role can be assigned here.
                if (user.UserCode.Equals("admin"))
                {
                    MessageWindow mw = new MessageWindow("系统超级管理员，不容许设置!", "提示");
                    mw.ShowDialog();
                    return;
                }
                else if(user.UserRole.Equals("0000000001"))
                {
                    MessageWindow mw = new MessageWindow("系统超级管理员角色，不容许设置！", "提示");
                    mw.ShowDialog();
                    return;
                }
                // InsertUserRoleData receives a User holding only the code and the chosen role,
                // together with isTypes. A true result means the role was saved.
                if (RB.InsertUserRoleData(user, isTypes))//保存数据
                {
                    MessageWindow mw = new MessageWindow("保存成功！", "提示");
                    mw.ShowDialog();
                }
                else
                {
                    MessageWindow mw = new MessageWindow("保存失败！", "提示");
                    mw.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageWindow mw = new MessageWindow("保存失败！" + ex.Message, "提示");
                mw.ShowDialog();
            }
        }
        #endregion
    }
}
