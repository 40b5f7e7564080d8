/*
 * Page with no logic beyond building its XAML-defined content in the constructor.
 */
using System.Windows;
using System.Windows.Controls;
using photoMan;
using photoModel;

namespace photoMan.Pages
{
    public partial class MainPage : Page
    {
        /// <summary>
        /// default constructor
        /// </summary>
        public MainPage()
        {
            InitializeComponent();
        }

    }
}
