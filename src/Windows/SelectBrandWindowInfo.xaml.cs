/*
 * A brand picker over CommonWayClass.listBrand. The two text boxes filter the grid by code and
 * name. A grid selection or a row radio button stores the brand in returnBand, and the buttons end
 * the dialog through DialogResult. After ShowDialog returns, the caller reads GetSelectBand and
 * IsSelectAll.
 */
using photoBLL;
using photoModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace photoMan.Windows
{
    /// <summary>
    /// SelectBrandWindowInfo.xaml 的交互逻辑
    /// </summary>
    public partial class SelectBrandWindowInfo : Window
    {
        //成员变量
        private List<ModBrand_Relust> seleBandList = null;
        /// <summary>
        /// Cleared whenever the filter reruns, so a brand picked before a new search is not
        /// returned.
        /// </summary>
        private ModBrand_Relust returnBand = null;
        /// <summary>
        /// Set true only by the All button; both All and Cancel return DialogResult false, so this
        /// alone tells them apart.
        /// </summary>
        private bool isAll = false;
        //构造
        public SelectBrandWindowInfo()
        {
            InitializeComponent();
            dataGrid1.ItemsSource = CommonWayClass.listBrand;
        }




        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if ((TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != SystemParameters.WorkArea.Width || this.Height != SystemParameters.WorkArea.Height))
                    this.DragMove();
            }

        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btn_search_Click(object sender, RoutedEventArgs e)
        {
            // Search reruns the same filter as typing, passing null arguments that the handler
            // does not use.
            txt_Band_TextChanged(null, null);
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers show 1-based positions.
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }

        /// <summary>
        /// 品牌搜索框内容发生改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_Band_TextChanged(object sender, TextChangedEventArgs e)
        {
                    string bandCode=txt_BandCode.Text;
         string bandName=txt_BandName.Text;


            // Name matching ignores case, code matching does not, and a blank box matches every
            // brand. Name "ab" matches "ABC", but code "ab" does not match "AB01".
            this.seleBandList = CommonWayClass.listBrand.Where(brand => (brand.name.ToLower().Contains(bandName.ToLower()) || bandName.Trim() == "") &&
                (brand.code.Contains(bandCode) || bandCode.Trim()=="")).ToList();

            this.dataGrid1.ItemsSource = this.seleBandList;
            returnBand = null;
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton lbl = sender as RadioButton;
            this.returnBand = lbl.DataContext as ModBrand_Relust;
        }

        private void RadioButton_Unchecked(object sender, RoutedEventArgs e)
        {
            returnBand = null;
        }

        private void Btn_Sure_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and returns the value to
            // the caller.
            DialogResult = true;
        }

        private void Btn_All_Click(object sender, RoutedEventArgs e)
        {
            isAll = true;
            DialogResult = false;
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            isAll = false;
            DialogResult = false;
        }

        public ModBrand_Relust GetSelectBand()
        {
            return returnBand;
        }

        public bool IsSelectAll()
        {
            return isAll;
        }

        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (dataGrid1.SelectedItem != null)
            {
                returnBand = dataGrid1.SelectedItem as ModBrand_Relust;
                // isCheck is set on the shared list item and is not cleared here when another
                // brand is chosen.
                returnBand.isCheck = true;
                string bandCode = returnBand.code;
                string bandName = returnBand.name;
                // The handlers are detached while the boxes are filled, so the refilter does not
                // run and clear returnBand.
                txt_BandCode.TextChanged -= txt_Band_TextChanged;
                txt_BandName.TextChanged -= txt_Band_TextChanged;
                txt_BandCode.Text = bandCode;
                txt_BandName.Text = bandName;
                txt_BandCode.TextChanged += txt_Band_TextChanged;
                txt_BandName.TextChanged += txt_Band_TextChanged;
            }
        }
    }
}
