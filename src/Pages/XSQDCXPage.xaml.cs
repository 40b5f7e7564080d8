/*
 * Shows channel records from a web service, filtered by name. The constructor loads the full
 * channel list once, from the URL in the GetChannel app setting, into ChannelRecevieModel. Each
 * query then filters that cached list in memory without calling the service again and shows the
 * result in dataGrid1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Configuration;
using photoBLL;
using photoModel;
using System.Threading;
using System.Windows.Threading;
using System.Linq;

namespace photoMan.Pages
{
    /// <summary>
    /// XSQDCXPage.xaml 的交互逻辑
    /// </summary>
    public partial class XSQDCXPage : Page
    {
        public XSQDCXPage()
        {
            InitializeComponent();
            LoadingResourcesName();//加载资源名称
        }


        #region Row头
        /// <summary>
        /// Row头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }
        #endregion

        #region 加载资源名称
        /// <summary>
        /// 加载资源名称
        /// </summary>
        private void LoadingResourcesName()
        {
            MainWindow.LoadingData(delegate 
            {
                string url = ConfigurationManager.AppSettings["GetChannel"];
                // The result replaces the cached model that every later query reads from.
                ChannelRecevieModel = wsbll.GetChannelInfo(url, "");
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                { 
                }));
            }, "正在加载,请稍候...");
        }

        #endregion
        /// <summary>
        /// Cached result of the load. Queries build a new model from its data instead of changing
        /// it.
        /// </summary>
        ChannelRecevieServiceModel ChannelRecevieModel = new ChannelRecevieServiceModel();
        WebServiceBLL wsbll = new WebServiceBLL();

        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            ChannelRecevieServiceModel PartChannelRecevieModel = new ChannelRecevieServiceModel();
            // The name is read before LoadingData, so the delegate does not touch the text box.
            var name = txtChannelNanme.Text.Trim();
            MainWindow.LoadingData(delegate 
            {
                PartChannelRecevieModel.data = ChannelRecevieModel.data;
                if (!string.IsNullOrEmpty(name))
                {
                    // The match is exact and case-sensitive, so "ab" does not match a record named
                    // "abc". An empty box shows every cached record.
                    PartChannelRecevieModel.data = PartChannelRecevieModel.data.Where(t => t.name == name).ToList();
                }
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    this.dataGrid1.ItemsSource = PartChannelRecevieModel.data;
                }));
            }, "正在查询,请稍候...");
          
        }

       


    }
}
