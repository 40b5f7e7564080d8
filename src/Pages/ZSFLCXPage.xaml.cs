/*
 * Shows the display categories (展示分类) of one sales channel. The constructor loads channels from
 * the service URL set under GetChannel in the app settings into cmbChannel. The query button sends
 * the chosen channel's sid to the GetShowClass URL and binds the result to dataGrid1. In both
 * cases the web call runs in the delegate given to MainWindow.LoadingData with a waiting text. The
 * controls are then set through Dispatcher.BeginInvoke, which queues that work on the page's UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Configuration;
using photoBLL;
using photoModel;
using System.Threading;
using System.Windows.Threading;

namespace photoMan.Pages
{
    /// <summary>
    /// ZSFLCXPage.xaml 的交互逻辑（展示分类查询）
    /// </summary>
    public partial class ZSFLCXPage : Page
    {
        WebServiceBLL wsbll = new WebServiceBLL();

        public ZSFLCXPage()
        {
            InitializeComponent();
            LoadingChannel();//加载销售渠道
        }

        #region Row头
        /// <summary>
        /// Row头
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Headers are 1-based with a leading space, so the first row shows " 1".
            e.Row.Header = " " + (e.Row.GetIndex() + 1).ToString();
        }
        #endregion

        #region 加载销售渠道
        /// <summary>
        /// 加载销售渠道
        /// </summary>
        private void LoadingChannel()
        {
            string url = ConfigurationManager.AppSettings["GetChannel"];
            ChannelRecevieServiceModel ChannelRecevieModel = new ChannelRecevieServiceModel();
            MainWindow.LoadingData(delegate
            {
                ChannelRecevieModel = wsbll.GetChannelInfo(url, "");
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    // Items come from the response's data list and show by name, with sid as the
                    // SelectedValue that the query reads.
                    this.cmbChannel.ItemsSource = ChannelRecevieModel.data;
                    this.cmbChannel.DisplayMemberPath = "name";
                    this.cmbChannel.SelectedValuePath = "sid";
                    if (this.cmbChannel.Items.Count > 0)
                    {
                        // Preselecting the first channel lets a query run without the user picking
                        // one.
                        this.cmbChannel.SelectedIndex = 0;
                    }
                }));
            }, "正在加载,请稍候...");
        }
        #endregion

        #region 查询
        /// <summary>
        /// 查询展示分类
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            if (cmbChannel.SelectedIndex < 0)
            {
                MessageWindow mw = new MessageWindow("请选择销售渠道", "提示");
                mw.ShowDialog();
                return;
            }
            string url = ConfigurationManager.AppSettings["GetShowClass"];
            string sid = cmbChannel.SelectedValue.ToString();
            List<ShowClassServiceModel> listShowClass = new List<ShowClassServiceModel>();
            MainWindow.LoadingData(delegate
            {
                // The sid goes unquoted into a JSON fragment, so sid 12 gives "channelSid":12.
                listShowClass = wsbll.GetShowClassInfo(url, "\"channelSid\":" + sid);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate
                {
                    this.dataGrid1.ItemsSource = listShowClass;
                }));
            }, "正在查询,请稍候...");
        }
        #endregion
    }
}
