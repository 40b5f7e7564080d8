/*
 * Lets a user manage which shops are photo centers and which shops each photo center covers. The
 * PhotoCenter list is bound to dataGrid1 and the Shop list to dataGrid2. Selecting a photo center
 * sets each shop's isChecked flag from its stored store codes. Saving sends the checked shop IDs
 * back for that photo center. The add handler turns checked shops into new photo centers, and the
 * delete handler removes the selected one. Because both grids are bound directly to the in-memory
 * lists, every in-place change is followed by Items.Refresh to redraw them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using photoBLL;
using photoModel;
using DataHelper;
using System.Data.SqlClient;
using System;
namespace photoMan.Pages
{
    /// <summary>
    /// 拍照室设置页面
    /// </summary>
    public partial class PZZXPZPage : Page
    {
        public PZZXPZPage()
        {
            InitializeComponent();
            // Starts loading both grids as soon as the XAML controls exist, since the load
            // callback assigns their ItemsSource.
            getPhotoCenter();
        }

        //gird显示序号   
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row indexes are zero-based, so the row at index 0 shows " 1" and the row at index 4
            // shows " 5".
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }

        #region 控件与变量定义

        PhotoCenterBLL photoCenterBLL = new PhotoCenterBLL();      
        /// <summary>
        /// Bound as dataGrid1's ItemsSource, so Add and Remove on this list appear only after
        /// dataGrid1.Items.Refresh().
        /// </summary>
        List<PhotoCenter> listPhotoCenter = new List<PhotoCenter>();

        ShopBLL shopBLL = new ShopBLL();
        /// <summary>
        /// Bound to dataGrid2, and each Shop's isChecked flag is the shared state read by save and
        /// add and written by the selection and select-all handlers.
        /// </summary>
        List<Shop> listShop = new List<Shop>();

        List<ModMenu> lstMenu = new List<ModMenu>();

        #endregion

        #region 方法

        private void getPhotoCenter()
        {
            // Both lists are fetched inside the LoadingData callback, which also takes the busy
            // message.
            MainWindow.LoadingData((obj, args) =>
            {
                //获取拍照室信息
                listPhotoCenter = photoCenterBLL.GetPhotoCenter();
                listShop = shopBLL.GetShop();               

                // BeginInvoke queues the ItemsSource assignments on the page's dispatcher thread,
                // which owns the grids.
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Threading.ThreadStart(() =>
                {
                    this.dataGrid1.ItemsSource = listPhotoCenter;
                    this.dataGrid2.ItemsSource = listShop;
                }));
            }, "正在查询,请稍候...");
        }

        private void saveDate()
        {
            try
            {
                //保存拍照室
                if (this.dataGrid1.SelectedItems.Count > 0)
                {
                    // With several rows selected, SelectedItem is the first selected row, so only
                    // that photo center is saved.
                    string PhotoCenterID = ((PhotoCenter)this.dataGrid1.SelectedItem).PhotoCenterID;
                    // Collects every checked shop, including shops checked with select-all; the
                    // list may be empty and is still passed on.
                    List<string> lstShopID = listShop.Where(t => t.isChecked == true).Select(t => t.ShopID).ToList();
                    // A returned count above zero is treated as success; zero or less shows the
                    // failure message.
                    if (photoCenterBLL.UpdatePhotoCenterSetStore(PhotoCenterID, lstShopID) > 0)
                    {
                        new MessageWindow("保存成功!", "提示").ShowDialog();
                    }
                    else
                    {
                        new MessageWindow("保存失败!", "提示").ShowDialog();
                    }
                }
                else
                {
                    MessageWindow msg = new MessageWindow("请选择拍照室！", "提示");
                    msg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                new MessageWindow("保存失败!" + ex.Message, "提示").ShowDialog();
            }
        }
        #endregion

        #region 事件

        private void btn_addPhotoCenter_Click(object sender, RoutedEventArgs e)
        {
            List<Shop> lstShop = listShop.Where(t => t.isChecked == true).ToList();
            if (lstShop!=null&&lstShop.Count>0)
            {
                foreach (Shop shop in lstShop)
                {
                    PhotoCenter phocenter = new PhotoCenter();
                    // A new photo center reuses the shop's ID and name, so each shop can become at
                    // most one photo center.
                    phocenter.PhotoCenterID = shop.ShopID;
                    phocenter.PhotoCenterName = shop.ShopName;

                    // The shop is added only if it is neither stored in the database nor already
                    // in the in-memory list; both misses show the same message.
                    if (photoCenterBLL.ExistPhotoCenter(phocenter.PhotoCenterID)==false)
                    {
                        if (listPhotoCenter.Where(t => t.PhotoCenterID == phocenter.PhotoCenterID).Count() <= 0)
                        {
                            photoCenterBLL.AddPhotoCenter(phocenter);
                            listPhotoCenter.Add(phocenter);

                            //设置为未选择
                            shop.isChecked = false;
                        }
                        else
                        {
                            MessageWindow msg = new MessageWindow("门店：" + phocenter.PhotoCenterName + "已是拍照室！", "提示");
                            msg.ShowDialog();
                        }
                    }
                    else
                    {
                        MessageWindow msg = new MessageWindow("门店：" + phocenter.PhotoCenterName + "已是拍照室！", "提示");
                        msg.ShowDialog();
                    }


                    // Refreshes after each shop in the loop, so each added row is shown before the
                    // next message box.
                    this.dataGrid1.Items.Refresh();
                    this.dataGrid2.Items.Refresh();
                }   
            }
            else
            {
                MessageWindow msg = new MessageWindow("请选择要添加的门店！", "提示");
                msg.ShowDialog();
            }
        }

        private void btn_deletePhotoCenter_Click(object sender, RoutedEventArgs e)
        {
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                if (this.photoCenterBLL.DeletePhotoCenter(((PhotoCenter)this.dataGrid1.SelectedItem).PhotoCenterID) > 0)
                {
                    // The row is removed from the bound list only when the delete reported at
                    // least one affected row, keeping the grid in step with the store.
                    listPhotoCenter.Remove((PhotoCenter)this.dataGrid1.SelectedItem);
                    this.dataGrid1.Items.Refresh();
                }
                else
                {
                    new MessageWindow("删除失败!", "提示").ShowDialog();
                }
            }
            else
            {
                MessageWindow msg = new MessageWindow("请选择要删除的拍照室！", "提示");
                msg.ShowDialog();
            }
        }

        //全选
        private void btn_checked_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable, so only true checks all shops; false or an indeterminate null
            // clears them all.
            if (btn_checked.IsChecked == true)
            {
                foreach (Shop item in listShop)
                {
                    item.isChecked = true;
                }
            }
            else
            {
                foreach (Shop item in listShop)
                {
                    item.isChecked = false;
                }
            }

            this.dataGrid2.Items.Refresh();
        }

        //拍照室选择变化
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection, such as after a delete, leaves the shop checks as they were.
            if (this.dataGrid1.SelectedItems.Count > 0)
            {
                List<string> lstShopID = photoCenterBLL.GetStoreCode(((PhotoCenter)this.dataGrid1.SelectedItem).PhotoCenterID);
                foreach (Shop item in listShop)
                {
                    // Every shop is set to either true or false, so checks left over from the
                    // previously selected photo center are cleared.
                    if (lstShopID.Contains(item.ShopID))
                    {
                        item.isChecked = true;
                    }
                    else
                    {
                        item.isChecked = false;
                    }
                }
                this.dataGrid2.Items.Refresh();
            }
        }

        //保存
        private void btn_save_Click(object sender, RoutedEventArgs e)
        {
            saveDate();
        }
        #endregion
    }
}
