/*
 * Shows a page whose only logic numbers DataGrid row headers from 1.
 */
using System.Windows;
using System.Windows.Controls;
using photoBLL;
using photoModel;
using DataHelper;
using System.Data.SqlClient;
namespace photoMan.Pages
{
    public partial class SXMBCXPage : Page
    {
        public SXMBCXPage()
        {
            InitializeComponent();
        }

        //gird显示序号   
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }

    }
}
