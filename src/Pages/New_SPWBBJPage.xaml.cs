/*
 * Page whose constructor only loads its XAML-defined content, with no behavior added in this code.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace photoMan.Pages
{  
    /// <summary>
    /// 商品文布编辑
    /// </summary>
    public partial class New_SPWBBJPage : Page
    {
        public New_SPWBBJPage()
        {
            InitializeComponent();
        }
    }

}
