/*
 * Page whose only code-behind logic numbers each grid row's header from 1, so row index 0 shows "
 * 1".
 */
using System.Windows;
using System.Windows.Controls;


namespace photoMan.Pages
{
    /// <summary>
    /// SPXXBJDRPage.xaml 的交互逻辑
    /// </summary>
    public partial class SPXXBJDRPage : Page
    {
        public SPXXBJDRPage()
        {
            InitializeComponent();
        }


        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1);
        }
    }
}
