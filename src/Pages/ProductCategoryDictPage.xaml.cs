/*
 * Builds a product category tree from a flat list fetched from a web service, and shows the
 * attribute groups of a clicked category in a grid with expandable row details. On load the page
 * fetches all categories and links them into TreeItemQX nodes by parentCode, starting from code
 * "0". Clicking a node's TextBlock stores its code and name in atri and fetches that category's
 * attribute groups. DataGridViewModel.BindData turns each group into an IndustryInfo row that
 * carries its attributes as IndustryAttribute details. Two handlers keep row header toggle
 * buttons, row selection and details visibility in step, and the grid's select-all corner button
 * is hidden.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using photoBLL;
using photoMan.Common;
using photoModel;

namespace photoMan.Pages
{
    /// <summary>
    /// Interaction logic for ProductCategoryDictPage.xaml
    /// </summary>
    public partial class ProductCategoryDictPage : Page
    {
        WebServiceBLL wsbll = new WebServiceBLL();
        /// <summary>
        /// Invisible root of the category tree: only its children are bound to
        /// tree_productCatagory, so categories with parentCode "0" appear as the top-level nodes.
        /// </summary>
        TreeItemQX tree_cataGory = new TreeItemQX();
        /// <summary>
        /// Flat list of every category from the service; GetProCataGory scans it once per node to
        /// find that node's children.
        /// </summary>
        List<ProductCategory> lstProducCategory = new List<ProductCategory>();
        /// <summary>
        /// Code and name of the last clicked category; BindData reads it when its posted callback
        /// runs, to stamp each row with the owning category.
        /// </summary>
        AttributeCateGory atri = new AttributeCateGory();
        /// <summary>
        /// The view model bound to dataGrid1 (see the constructor); GetAtt fills it through
        /// BindData.
        /// </summary>
        DataGridViewModel dat = new DataGridViewModel();
        List<AttributeCateGory> lstAttribute = new List<AttributeCateGory>();

        public ProductCategoryDictPage()
        {
            this.InitializeComponent();
            // This page-level DataContext is a separate instance from dat. dataGrid1 gets dat as
            // its own DataContext below, so BindData results reach the grid through dat.
            this.DataContext = new DataGridViewModel();
            GetAttributeCateGory();
            // The tree binds to the root's children collection itself; GetProCataGory later clears
            // and refills that same collection rather than replacing it.
            this.tree_productCatagory.ItemsSource = tree_cataGory.children;
            // Posted to the Dispatcher, so the grid's DataContext is set after the constructor has
            // returned.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate { this.dataGrid1.DataContext = dat; }));
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Climbs the visual tree from the clicked element until it reaches the containing
            // DataGridRow or runs out of parents, leaving dep null.
            DependencyObject dep = (DependencyObject)e.OriginalSource;
            while (!(dep is DataGridRow) && dep != null) dep = VisualTreeHelper.GetParent(dep);
            // The click sets selection opposite to the current details state: a row whose details
            // are visible is deselected, and any other row is selected.
            if (dep is DataGridRow)
            {
                // 获取DataGridRow对象
                if ((dep as DataGridRow).DetailsVisibility == Visibility.Visible)
                    (dep as DataGridRow).IsSelected = false;
                else
                    (dep as DataGridRow).IsSelected = true;
            }
        }

        void dataGrid1_RowDetailsVisibilityChanged(object sender, DataGridRowDetailsEventArgs e)
        {
            // Keeps the row's selection and its header toggle button named "RowHeaderToggleButton"
            // in step with whether the details are now shown; if no element with that name is
            // found below the row, nothing changes.
            DataGridRow dgr = e.Row;

            FrameworkElement element = GetTemplateChildByName(dgr, "RowHeaderToggleButton");
            if (element != null)
            {
                if (dgr.DetailsVisibility == Visibility.Visible)
                {
                    dgr.IsSelected = true;
                    (element as ToggleButton).IsChecked = true;
                }
                else
                {
                    dgr.IsSelected = false;
                    (element as ToggleButton).IsChecked = false;
                }
            }
        }
        public static FrameworkElement GetTemplateChildByName(DependencyObject parent, string name)
        {
            // Depth-first pre-order search: each child is tested by Name, and if it doesn't match,
            // its own subtree is searched before the next sibling. The first match in that order
            // is returned, and null means nothing below parent matched; parent itself is never
            // tested.
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject myChild = VisualTreeHelper.GetChild(parent, i);
                if (myChild is FrameworkElement && (myChild as FrameworkElement).Name == name)
                {
                    return myChild as FrameworkElement;
                }
                else
                {
                    FrameworkElement child = GetTemplateChildByName(myChild, name);
                    if (child != null) return child;
                }
            }
            return null;
        }




        /// <summary>
        /// 获取行业属性分类
        /// </summary>
        private void GetAttributeCateGory()
        {
            // The service URL comes from the GetProductCategoryURL app setting. The tree is built
            // on the Dispatcher only after the full category list has been stored in
            // lstProducCategory.
            MainWindow.LoadingData(delegate
            {
                string postIp = ConfigurationManager.AppSettings["GetProductCategoryURL"];
                lstProducCategory = wsbll.GetModProductCategory(postIp);
                //获取品类
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate { GetProCataGory(this.tree_cataGory, "0"); }));
            }, "正在加载,请稍候...");
        }

        private void dataGrid1_Loaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            // Follows a fixed template path (Border, then ScrollViewer, then Grid, then that
            // Grid's first child), so it depends on the grid's template having that nesting. If
            // the child is a button bound to DataGrid.SelectAllCommand, that top-left button is
            // disabled and made fully transparent.
            Border border = VisualTreeHelper.GetChild(dataGrid, 0) as Border;
            ScrollViewer scrollViewer = VisualTreeHelper.GetChild(border, 0) as ScrollViewer;
            Grid dataGridGrid = VisualTreeHelper.GetChild(scrollViewer, 0) as Grid;
            Button button = VisualTreeHelper.GetChild(dataGridGrid, 0) as Button;
            if (button != null && button.Command != null && button.Command == DataGrid.SelectAllCommand)
            {
                button.IsEnabled = false;
                button.Opacity = 0;
            }
        }

        /// <summary>
        /// 序列号功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers count from 1: index 0 shows " 1".
            e.Row.Header = " " + ( e.Row.GetIndex() + 1 );
        }


        /// <summary>
        /// 获取行业名称
        /// </summary>
        /// <param name="parentCode"></param>
        private void GetProCataGory(TreeItemQX treeItem, string parentCode)
        {
            // Clearing first lets a node be rebuilt without duplicate children.
            treeItem.children.Clear();
            // Recursion follows parentCode links, e.g. category "1" under "0" and "11" under "1"
            // give root, then 1, then 11. The codes must form a tree, since a category that is its
            // own ancestor would recurse without end. Each call rescans the whole list, so
            // building costs one full scan per node.
            List<ProductCategory> pCG = lstProducCategory.Where(o => o.parentCode == parentCode).ToList();
            foreach (ProductCategory proCG in pCG)
            {
                TreeItemQX treeItemNew = new TreeItemQX();
                treeItemNew.Id = proCG.code;
                treeItemNew.Label = proCG.name;
                treeItemNew.itemIcon = "/photoMan;component/Images/Ico/角色权限设置.png";
                treeItemNew.parent = treeItem;
                treeItem.children.Add(treeItemNew);

                GetProCataGory(treeItemNew, proCG.code);
            }
        }

        /// <summary>
        /// 查询产品品类下的属性
        /// </summary>
        private void btn_check_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only clicks whose source is a TextBlock are handled, and its DataContext must be
                // a TreeItemQX; any exception here or in GetAtt's setup is shown as a warning
                // window and logged.
                var btn = e.Source as TextBlock;
                if (btn != null)
                {
                    TreeItemQX m = btn.DataContext as TreeItemQX;
                    atri.code = m.Id;
                    atri.name = m.Label;
                    GetAtt(m.Id);
                }
            }
            catch (Exception exp)
            {
                ErrorMessageWindow errWin = new ErrorMessageWindow("查询属性失败！", "警告！");
                errWin.Show();
                DataHelper.LogHelper.WriteLog(typeof(ProductCategoryDictPage), exp.Message);
            }
        }

        /// <summary>
        /// 显示属性在表格
        /// </summary>
        /// <param name="cateGoryCode"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void GetAtt(string cateGoryCode)
        {
            try
            {
                // The URL is read on the calling thread and captured in an anonymous object, so
                // the load delegate uses that value; it is the same setting used for the category
                // list.
                var settings = new { postIp = ConfigurationManager.AppSettings["GetProductCategoryURL"] };
                lstAttribute.Clear();
                MainWindow.LoadingData(delegate
                {
                    //获取风格下的属性
                    lstAttribute = wsbll.GetAttributeCateGory(settings.postIp, new AttributeCateGory_Input() { categorySid = cateGoryCode });
                    // BindData runs on the Dispatcher and reads atri at that moment, pairing the
                    // fetched groups with the category last stored there.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new ThreadStart(delegate { dat.BindData(lstAttribute, atri); }));
                }, "正在查询,请稍候...");
            }
            catch (Exception exp)
            {
                ErrorMessageWindow errWin = new ErrorMessageWindow("查询属性失败！", "警告！");
                errWin.Show();
                DataHelper.LogHelper.WriteLog(typeof(ProductCategoryDictPage), exp.Message);
            }
        }
    }

    /// <summary>
    /// View model for the attribute grid. IndustryCollection holds one IndustryInfo per attribute
    /// group, each with its own detail list in Description, and both setters raise PropertyChanged
    /// so that replacing a collection updates bindings.
    /// </summary>
    public class DataGridViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields
        private ObservableCollection<IndustryInfo> industryCollection;

        private ObservableCollection<IndustryAttribute> industryCollectionDeatil;

        #endregion
        #region Constructor
        public DataGridViewModel()
        {
            this.IndustryCollection = new ObservableCollection<IndustryInfo>();
            industryCollectionDeatil = new ObservableCollection<IndustryAttribute>();
        }
        #endregion

        #region Public properties
        public ObservableCollection<IndustryInfo> IndustryCollection
        {
            get
            {
                return this.industryCollection;
            }

            set
            {
                this.industryCollection = value;
                this.RaisePropertyChanged("IndustryCollection");
            }
        }

        public ObservableCollection<IndustryAttribute> IndustryCollectionDeatil
        {
            get
            {
                return this.industryCollectionDeatil;
            }

            set
            {
                this.industryCollectionDeatil = value;
                this.RaisePropertyChanged("IndustryCollectionDeatil");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// 读取行业属性
        /// </summary>
        /// <param name="lstAttribute"></param>
        /// <param name="atri"></param>
        public void BindData(List<AttributeCateGory> lstAttribute, AttributeCateGory atri)
        {
            // IndustryCollection is cleared and refilled in place rather than replaced, so
            // observers of the ObservableCollection see the change without a new PropertyChanged.
            // E.g. two groups with 3 and 2 attributes give two rows whose details hold 3 and 2
            // entries.
            this.IndustryCollection.Clear();
            foreach (AttributeCateGory item in lstAttribute)
            {
                // Writing the backing field skips the setter, so no IndustryCollectionDeatil
                // notification is raised. After the loop the field refers to the last group's
                // list, or keeps its old value when lstAttribute is empty.
                this.industryCollectionDeatil = new ObservableCollection<IndustryAttribute>();
                for (int i = 0; i < item.attr.Count; i++)
                {
                    // Each detail's ClassificationNo receives the group's name (item.name), and
                    // ClassificationName receives the clicked category's name.
                    this.industryCollectionDeatil.Add(new IndustryAttribute(item.attr[i].code, item.attr[i].name, item.name, atri.name));
                }
                // The group's code and name become the row's attribute number and name, and the
                // clicked category's code and name become its classification.
                this.IndustryCollection.Add(new IndustryInfo(item.code, item.name, atri.code, atri.name) { Description = this.industryCollectionDeatil });
            }
        }
        #endregion
        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            // With no subscribers, PropertyChanged is null and nothing is raised.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

    /// <summary>
    /// 行业模型
    /// </summary>
    public class IndustryInfo
    {

        #region Constructor
        /// <summary>
        /// Plain data row: the constructor only copies its four arguments, and Description stays
        /// null until it is set.
        /// </summary>
        public IndustryInfo(string attributeNo, string attributeName, string classificationNo, string classificationName)
        {
            this.AttributeNo = attributeNo;
            this.AttributeName = attributeName;
            this.ClassificationNo = classificationNo;
            this.ClassificationName = classificationName;
        }
        #endregion
        /// <summary>
        /// 属性编号
        /// </summary>
        public string AttributeNo { get; set; }
        /// <summary>
        /// 属性名称
        /// </summary>
        public string AttributeName { get; set; }
        /// <summary>
        /// 分类编号
        /// </summary>
        public string ClassificationNo { get; set; }
        /// <summary>
        /// 分类名称
        /// </summary>
        public string ClassificationName { get; set; }
        /// <summary>
        /// 属性集合
        /// </summary>
        public ObservableCollection<IndustryAttribute> Description { get; set; }
    }

    /// <summary>
    /// 风格属性模型
    /// </summary>
    public class IndustryAttribute
    {
        #region Constructor
        /// <summary>
        /// Detail record: the constructor copies its four arguments unchanged.
        /// </summary>
        public IndustryAttribute(string attributeNo, string attributeName, string classificationNo, string classificationName)
        {
            this.AttributeNo = attributeNo;
            this.AttributeName = attributeName;
            this.ClassificationNo = classificationNo;
            this.ClassificationName = classificationName;
        }
        #endregion
        /// <summary>
        /// 属性编号
        /// </summary>
        public string AttributeNo { get; set; }
        /// <summary>
        /// 属性名称
        /// </summary>
        public string AttributeName { get; set; }
        /// <summary>
        /// 分类编号
        /// </summary>
        public string ClassificationNo { get; set; }
        /// <summary>
        /// 分类名称
        /// </summary>
        public string ClassificationName { get; set; }
    }
}
