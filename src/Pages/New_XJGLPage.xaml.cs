/*
 * Page that only initializes its XAML-defined components; no further behavior is defined here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace photoMan.Pages
{
    /// <summary>
    /// 图片下载
    /// </summary>
    public partial class New_XJGLPage : Page
    {
        public New_XJGLPage()
        {
            InitializeComponent();
        }
    }
}
