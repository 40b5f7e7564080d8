/*
 * Asks for a reason for giving up photographing a product, with the product name shown as the
 * title. The trimmed text of comb_storeList is passed to CommonWayClass.giveUP and the window
 * closes. If the text is empty, a prompt is shown instead and the window stays open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using photoModel;
using photoMan.Common;
using photoBLL;

namespace photoMan.Windows
{
    /// <summary>
    /// QPMSWindow.xaml 的交互逻辑
    /// </summary>
    public partial class QPMSWindow : Window
    {
        private string GiveUpReason = string.Empty;
        public QPMSWindow(string productName)
        {
            InitializeComponent();
            txtTitle.Text = productName;
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                if ((TitePanel.IsMouseOver || TitleBorder.IsMouseOver) && (this.Width != SystemParameters.WorkArea.Width || this.Height != SystemParameters.WorkArea.Height))
                    this.DragMove();
            }

        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        private void Button_Click_Close(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void Button_Click_GiveUp(object sender, RoutedEventArgs e)
        {
            // A reason of only spaces counts as empty.
            if (!string.IsNullOrEmpty(comb_storeList.Text.Trim()))
            {
                CommonWayClass.giveUP(comb_storeList.Text.Trim());
                this.Close();
            }
            else
            {
                MessageWindow MW = new MessageWindow("请填写弃拍原因", "操作提示");
                MW.Show();
            }



        }
    }
}
