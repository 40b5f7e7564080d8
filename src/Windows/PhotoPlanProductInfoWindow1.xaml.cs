/*
 * Shows the goods list the caller puts in listCheckedGoods in a grid and lets the user pick a
 * counter for each row from a combo box. On save, the list goes back through the
 * CommonWayClass.GetProduct callback. The caller must fill listCheckedGoods before the window
 * loads, because Window_Loaded binds the grid to that same list instance. Edits made through the
 * combo boxes therefore change the very objects that are handed back.
 */
using photoBLL;
using photoModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace photoMan.Windows
{
    /// <summary>
    /// 新建拍照计划拍照商品信息（可添加专柜）
    /// </summary>
    public partial class PhotoPlanProductInfoWindow1 : Window
    {
        string storeCode = string.Empty;
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Filled by the caller after construction; the grid shows this instance and the save
        /// callback receives it.
        /// </summary>
        public List<ModGoods> listCheckedGoods = new List<ModGoods>(); 

        public PhotoPlanProductInfoWindow1(string storeID)
        {
            InitializeComponent();

            storeCode = storeID;
        }   

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e) //加载表格行
        {
        } 

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) //鼠标按下时移动窗体
        {
            // The drag runs only when the press lands on the title area and the window is not
            // exactly the size of the work area. For example, with a 1920x1040 work area, a
            // 1920x1040 window stays put.
            Rect rect = SystemParameters.WorkArea;
            if (e.ButtonState == MouseButtonState.Pressed && (TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != rect.Width || this.Height != rect.Height))
            {
                this.DragMove();
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Clears any directly added items first, since WPF does not allow Items to be changed
            // while ItemsSource is in use.
            dataGrid1.Items.Clear();
            dataGrid1.ItemsSource = listCheckedGoods;
        }

        /// <summary>
        /// 关闭页面
        /// </summary>
        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 保存页面
        /// </summary>
        private void Button_Click_Save(object sender, RoutedEventArgs e)
        {
            // The first item with no counter name stops the save and shows a warning; nothing is
            // passed back and the window stays open.
            foreach (var m in listCheckedGoods)
            {
                if (string.IsNullOrEmpty(m.specialCounterName))
                {
                    var w = new MessageWindow("存在选择专柜的拍照商品，请配置专柜","提示");
                    w.Show();
                    return;
                }
            }

            // If no receiver is registered, clicking save does nothing and the window stays open.
            if (CommonWayClass.GetProduct != null)
            {
                CommonWayClass.GetProduct(listCheckedGoods);
                this.Close();
            }
        }

        private void cmbSpica_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            // Only a non-null selection is applied. The counter's name, code and level (taken from
            // levelss) are written onto the list item at the grid's selected row.
            SpecialCounterRecevieModel spica = cmb.SelectedItem as SpecialCounterRecevieModel;
            if (spica != null)
            {
                listCheckedGoods[dataGrid1.SelectedIndex].specialCounterName = spica.specialCounterName;
                listCheckedGoods[dataGrid1.SelectedIndex].specialCounterCode = spica.specialCounterCode;
                listCheckedGoods[dataGrid1.SelectedIndex].level = spica.levelss ;
            }
        }


    }
}
