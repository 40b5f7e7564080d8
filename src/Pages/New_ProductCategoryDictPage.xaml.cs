/*
 * Dialog window that, as soon as it is constructed, asks the configured service for the category
 * properties of one product code and shows the returned data list in its grid; it can be dragged
 * by its title bar and closed with its close button.
 */
using System.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using photoModel;
using photoBLL;

namespace photoMan.Pages
{
    public partial class New_ProductCategoryDictPage : Window
    {

        private WebServiceBLL wsbll = new WebServiceBLL();
        public New_ProductCategoryDictPage( string SpuCode)
        {
            InitializeComponent();
            this.SelectShowClass(SpuCode);
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;      //获取工作区大小
            if (e.ButtonState == MouseButtonState.Pressed && (this.TitePanel.IsMouseOver || TitleBorder.IsMouseOver))
            {
                if (this.Width != rect.Width || this.Height != rect.Height)
                {
                    this.DragMove();
                }
            }
        }
        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.Header = " " + (e.Row.GetIndex() + 1); //自动加入行号
        }

        private void SelectShowClass(string SpuCode)
        {
            //提示
            MainWindow.LoadingData((obj, args) =>
            {
                    string urlAttr = ConfigurationManager.AppSettings["GetBrandURL"];

                    // The request body is a JSON object built by concatenation with the SPU code
                    // as its productCode value, sent to the address stored under the GetBrandURL
                    // key.
                    ShowClassModel ShowClassModelList = wsbll.getCatePropBySpuCode(urlAttr, "{ \"productCode\":\"" + SpuCode + "\"}");

                       this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,new System.Threading.ThreadStart(() =>
                       {
                           // Binds the result's data collection, posted to the window's dispatcher
                           // so the grid is updated on its owning thread.
                           this.dataGrid1.ItemsSource = ShowClassModelList.data;
                       }));
           }, "正在加载,请稍候...");
        }
    }
}
