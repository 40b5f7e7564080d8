/*
 * Page whose grid rows are numbered from 1 in their headers; it holds no other logic of its own.
 */
using photoBLL;
using photoModel;
using System.Windows;
using System.Windows.Controls;

namespace photoMan.Pages
{
    /// <summary>
    /// 门店商品暂存箱
    /// </summary>
    public partial class MDSSPZZXPage : Page
    {
        public MDSSPZZXPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// 序列号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // The row at index 0 shows " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }
    }
}
