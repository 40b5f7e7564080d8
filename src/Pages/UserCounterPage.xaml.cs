/*
 * Lets an operator assign one photo room to a user. Photo rooms are loaded as the children of a
 * hidden root tree item that treeViewMine is bound to, and users are queried by code and name into
 * dataGrid1. Selecting a grid row stores that user's code in userCode and checks the tree item
 * that matches the user's saved room. Saving takes the first checked tree item and writes it for
 * userCode through DeleteAndInsert. Data fetches run inside MainWindow.LoadingData delegates and
 * push their results to the controls through Dispatcher.BeginInvoke.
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
    /// 用户,拍照室分配
    /// </summary>
    public partial class UserCounterPage : Page
    {
        public UserCounterPage()
        {
            InitializeComponent();
            InitialTreeView();
        }

        #region 定义变量


        private PhotoCenterBLL photoCentBLL = new PhotoCenterBLL();
        private UserBLL UB = new UserBLL();
        List<User> listUser = new List<User>();

        /// <summary>
        /// Hidden root whose children are the photo-room items shown in the tree;
        /// SetUserPhotoCenter sets their IsChecked flags and SaveUserPhotoCenter reads them.
        /// </summary>
        TreeItemQX root = new TreeItemQX();

        /// <summary>
        /// Code of the user last selected in dataGrid1. It is empty until a row is selected and is
        /// the key used both to load and to save that user's room.
        /// </summary>
        private string userCode = string.Empty;

        //用户拍照中心
        private UserPhotoCenterBLL userPhotoCenterBll = new UserPhotoCenterBLL();

        #endregion

        #region 初始化列表
        /// <summary>
        /// 初始化列表
        /// </summary>
        private void InitialTreeView()
        {
            GetPhotoCenter();
            // The tree is bound to root.children itself, so rooms added later by the dispatcher
            // delegate in GetPhotoCenter go into the collection the tree already shows.
            treeViewMine.ItemsSource = root.children;
        }
        #endregion

        #region Row头
        /// <summary>
        /// Row头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show a 1-based number, so the row at index 0 gets the header " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }
        #endregion

        #region 获得拍照室列表
        /// <summary>
        /// 获得拍照室列表
        /// </summary>
        private void GetPhotoCenter()
        {
            try
            {
                // Cleared before loading so that a repeated call does not add duplicate rooms.
                root.children.Clear();
                MainWindow.LoadingData(delegate 
                {
                    List<PhotoCenter> listPhohtoCenter = new List<PhotoCenter>();
                    listPhohtoCenter = this.photoCentBLL.GetPhotoCenterList();
                    // The tree items are built inside Dispatcher.BeginInvoke, so the bound
                    // collection is changed on the UI thread.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                    {
                        // A null or empty result leaves the tree with no rooms, and no message is
                        // shown.
                        if (listPhohtoCenter != null && listPhohtoCenter.Count > 0)
                        {
                            foreach (PhotoCenter photoCenter in listPhohtoCenter)
                            {
                                TreeItemQX treeItem = new TreeItemQX();
                                treeItem.Label = photoCenter.PhotoCenterName;
                                // Each room becomes a child of root, and its Id holds the room ID
                                // that SetUserPhotoCenter compares and SaveUserPhotoCenter saves.
                                treeItem.parent = root;
                                treeItem.Id = photoCenter.PhotoCenterID;
                                root.children.Add(treeItem);
                            }
                        }
                    }));
                }, "正在加载,请稍候...");
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region 获得用户列表
        /// <summary>
        /// 获得用户列表
        /// </summary>
        private void GetUser()
        {
            // The filter text is read before LoadingData, so the delegate works with plain strings
            // and does not touch the text boxes.
            string UserCode = txt_userCode.Text.Trim();
            string UserName = txt_userName.Text.Trim();
            MainWindow.LoadingData(delegate 
            {
                listUser = this.UB.GetlistUser(UserCode, UserName);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                { 
                    this.dataGrid1.ItemsSource = listUser;
                    // Refresh makes the grid redraw its rows from the list that was just assigned.
                    this.dataGrid1.Items.Refresh();
                }));
            }, "正在加载,请稍候...");
        }
        #endregion

        #region 查询
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void select_user_Click(object sender, RoutedEventArgs e)
        {
            GetUser();
        }
        #endregion

        #region 用户拍照中心
        /// <summary>
        /// 用户拍照中心
        /// </summary>
        private void SetUserPhotoCenter()
        {
            try
            {
                // Only the first returned ID is used, so at most one room is checked and every
                // other room is unchecked. For example, if the result is "2","5", only the item
                // whose Id is "2" ends up checked.
                List<string> listID = userPhotoCenterBll.GetPhotoCenterID(userCode);
                if (listID.Count > 0)
                {
                    for (int i = 0; i < root.children.Count; i++)
                    {
                        if (root.children[i].Id.ToString().Equals(listID[0]))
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
                    // A user with no saved room leaves every room unchecked.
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

        #region 选择列表数据
        /// <summary>
        /// 选择列表数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the selection is cleared, and in that case nothing is
            // reloaded.
            if (dataGrid1.SelectedIndex == -1)
                return;
            User user = e.AddedItems[0] as User;
            if (user != null)
            {
                // userCode is set before SetUserPhotoCenter is called, because that method reads
                // this field to look up the user's room.
                userCode = user.UserCode;
                this.SetUserPhotoCenter();
            }
        }
        #endregion

        #region 保存用户拍照中心
        /// <summary>
        /// 保存用户拍照中心
        /// </summary>
        private void SaveUserPhotoCenter()
        {
            try
            {
                string photoCenterID = string.Empty;
                // If several rooms are checked, the first one in tree order is saved.
                foreach (TreeItemQX model in root.children)
                {
                    if (model.IsChecked == true)
                    {//表示选中了一个值
                        photoCenterID = model.Id;
                        break;
                    }
                }
                // The user check runs before the room check, so a missing user is reported even
                // when no room is checked either.
                if (dataGrid1.SelectedItems.Count <= 0)
                {
                    MessageWindow mw = new MessageWindow("请选择用户！", "提示");
                    mw.ShowDialog();
                    return;
                }
                if (photoCenterID == string.Empty)
                {
                    MessageWindow mw = new MessageWindow("请选择拍照室！", "提示");
                    mw.ShowDialog();
                    return;
                }
                // DeleteAndInsert receives the code kept by the last selection change. A positive
                // return counts as success, and zero or less counts as failure.
                if (userPhotoCenterBll.DeleteAndInsert(userCode, photoCenterID) > 0)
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

        #region 保存
        /// <summary>
        ///  保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            SaveUserPhotoCenter();
        }
        #endregion
    }
}
