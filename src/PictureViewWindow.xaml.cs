/*
 * A window that steps through images with previous and next buttons. One constructor takes images
 * that are already loaded, plus the one to open on. The other loads local files from a
 * path-to-name dictionary and shows each file's name as the title. ShowImage is the one place that
 * draws the image at index, the counter, the title and the button states, so every change of index
 * goes through it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace photoMan
{
    /// <summary>
    /// PictureViewWindow.xaml 的交互逻辑（查看大图）
    /// </summary>
    public partial class PictureViewWindow : Window
    {
        /// <summary>
        /// 图片集合
        /// </summary>
        List<BitmapImage> listImage = new List<BitmapImage>();
        /// <summary>
        /// 图片名称（与图片集合对应）
        /// </summary>
        List<string> listName = new List<string>();
        /// <summary>
        /// 当前图片序号
        /// </summary>
        int index = 0;

        /// <summary>
        /// 查看图片
        /// </summary>
        /// <param name="images">图片集合</param>
        /// <param name="current">当前图片</param>
        public PictureViewWindow(List<BitmapImage> images, BitmapImage current)
        {
            InitializeComponent();
            listImage = images;
            // The caller's list is used as is. IndexOf gives -1 when current is not in it, and
            // ShowImage turns that into the first image. No names are set, so the title stays
            // unchanged.
            index = listImage.IndexOf(current);
            ShowImage();
        }

        /// <summary>
        /// 查看本地图片
        /// </summary>
        /// <param name="imagePathToFileName">图片路径,文件名称</param>
        /// <param name="currentPath">当前图片路径</param>
        public PictureViewWindow(Dictionary<string, string> imagePathToFileName, string currentPath)
        {
            InitializeComponent();
            foreach (KeyValuePair<string, string> item in imagePathToFileName)
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;//不占用文件
                // new Uri(path) needs an absolute path; a relative one throws UriFormatException.
                bitmap.UriSource = new Uri(item.Key);
                bitmap.EndInit();
                listImage.Add(bitmap);
                listName.Add(item.Value);
            }
            // The loop and this lookup both follow the dictionary's enumeration order, so a key's
            // position equals its image's position. An unknown currentPath gives -1 and so the
            // first image.
            index = imagePathToFileName.Keys.ToList().IndexOf(currentPath);
            ShowImage();
        }

        /// <summary>
        /// 显示当前图片
        /// </summary>
        private void ShowImage()
        {
            if (listImage == null || listImage.Count == 0)
                return;
            if (index < 0)
                index = 0;
            imgPicture.Source = listImage[index];
            // Index 2 of five images shows "3/5".
            txtIndex.Text = (index + 1) + "/" + listImage.Count;
            if (listName.Count > index)
            {
                MessageBoxTextBlock.Text = listName[index];
            }
            btnPrevious.IsEnabled = index > 0;
            // Buttons at either end are disabled, and with a single image both are.
            btnNext.IsEnabled = index < listImage.Count - 1;
        }

        private void Button_Click_Previous(object sender, RoutedEventArgs e)
        {
            if (index > 0)
            {
                index--;
                ShowImage();
            }
        }

        private void Button_Click_Next(object sender, RoutedEventArgs e)
        {
            if (index < listImage.Count - 1)
            {
                index++;
                ShowImage();
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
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
    }
}
