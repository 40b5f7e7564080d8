/*
 * Shows photo plans for a chosen photo center and time range in one grid, and the goods of the
 * selected plan in a second grid. The constructor fills the center combo box from
 * CommonWayClass.listModOrgStruct and sets the start picker to today's midnight. The query button
 * reads the pickers and the combo box and calls searchDate, which loads plans into dataGrid1 and
 * selects the first row. A selection change calls GetDateList, which loads the goods for the
 * selected plan's PhotoPlanID into dataGrid2. Each load runs inside MainWindow.LoadingData with a
 * wait message, and grid updates are posted back through the page's Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using photoBLL;
using photoMan.Common;
using photoModel;

namespace photoMan.Pages
{
    /// <summary>
    /// PZJHCXPage.xaml 的交互逻辑
    /// </summary>
    public partial class PZJHCXPage : Page
    {
        List<PhotoPlan> LstPP = new List<PhotoPlan>();
        private PhotoPlanBLL PPB = new PhotoPlanBLL();

        GoodsBLL goodBLL = new GoodsBLL();
        /// <summary>
        /// 票种计划商品明细
        /// </summary>
        List<ModGoods> listModGoods = new List<ModGoods>();

        public PZJHCXPage()
        {
            this.InitializeComponent();
            GetStoreData();
            // Formatting with a literal 00:00:00 time and parsing the result back drops the time
            // of day, e.g. a call at 15:42 gives the same day at 00:00:00.
            StartDate.Value = Convert.ToDateTime(DateTime.Now.ToString("yyyy/MM/dd 00:00:00"));
        }

        /// <summary>
        /// 序列号功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1: the row at index 0 shows " 1" and index 4 shows " 5".
            e.Row.Header = " " + ( e.Row.GetIndex() + 1 );
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        /// <param name="photoCenter">摄影中心</param>
        /// <param name="startPhotoTime">票种计划开始时间</param>
        /// <param name="endPhotoTime">票种计划结束时间</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void searchDate(string photoCenter, string startPhotoTime, string endPhotoTime)
        {
            try
            {
                LstPP.Clear();

                MainWindow.LoadingData(delegate { 

                    //连接票种计划服务查询数据
                    LstPP = PPB.GetPhotoPlan(photoCenter, startPhotoTime, endPhotoTime);
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                    {
                        // When the query returns no plans, nothing can be selected, so the else
                        // branch calls the selection handler directly; GetDateList then finds no
                        // selection and clears the goods grid.
                        this.dataGrid1.ItemsSource = LstPP;
                        //默认选中第一行
                        if (LstPP.Count > 0)
                        {
                            this.dataGrid1.SelectedIndex = 0;
                        }
                        else
                        {
                            //票种计划信息表格
                            this.dataGrid1_SelectionChanged(null, null);
                        }                      
                    }));
                }, "正在查询,请稍候...");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 获取摄影中心
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void GetStoreData()
        {
            MainWindow.LoadingData(delegate
            {
                //查询摄影中心
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // The combo box shows each entry's name and yields its code as SelectedValue,
                    // which Button_Click_Select passes to searchDate as the photo center; index 0
                    // preselects the first entry.
                    this.CBOPhotoCenter.ItemsSource = CommonWayClass.listModOrgStruct;
                    this.CBOPhotoCenter.DisplayMemberPath = "name";
                    this.CBOPhotoCenter.SelectedValuePath = "code";
                    this.CBOPhotoCenter.SelectedIndex = 0;
                }));                            
            }, "正在查询,请稍候...");
        }

        /// <summary>
        /// 获取票种计划下的商品信息数据
        /// </summary>
        private void GetDateList()
        {
            try
            {

                //判断摄影中心下是否有票种计划
                if (dataGrid1.SelectedItems.Count > 0)
                {
                    // SelectedItem is cast to PhotoPlan, so dataGrid1 must hold PhotoPlan rows;
                    // the ID is read here, before the load delegate runs.
                    string planId = ((photoModel.PhotoPlan)dataGrid1.SelectedItem).PhotoPlanID;

                    MainWindow.LoadingData(delegate {

                        //查询数据
                        listModGoods = goodBLL.SelectGoodsByPhotoPlanID(planId, string.Empty);
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(() =>
                        {
                            this.dataGrid2.ItemsSource = listModGoods;
                        }));
                            }, "正在查询,请稍候...");


                    
                }
                else
                {
                    // With no selected plan, the goods grid is emptied by binding it to null.
                    listModGoods = null;
                    this.dataGrid2.ItemsSource = listModGoods;
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// 查询票种计划信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_Select(object sender, RoutedEventArgs e)
        {
            // Both pickers must hold a value, because .Value on an empty nullable DateTime throws.
            // Times are sent as 24-hour strings, e.g. 2:05 PM goes out with the time 14:05:00.
            string sdate = StartDate.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
            string edate = FinalDate.Value.Value.ToString("yyyy/MM/dd HH:mm:ss");
            // SelectedValue is the chosen center's code (see SelectedValuePath); with nothing
            // selected, calling ToString on null throws.
            searchDate(this.CBOPhotoCenter.SelectedValue.ToString(), sdate, edate);
        }

        /// <summary>
        /// 查询商品信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            GetDateList();
        }


    }
}
