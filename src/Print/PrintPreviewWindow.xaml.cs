/*
 * Previews and prints a FlowDocument built from a XAML template. LoadDocumentAndRender loads the
 * template and sets the header data as DataContext for its bindings. It then lets the renderer add
 * the rest from the header and the detail lines. The window keeps all four inputs so that printing
 * can build a second document with the same call.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using photoModel;

namespace photoMan.Print
{
    /// <summary>
    /// PrintPreviewWindow.xaml 的交互逻辑（打印预览）
    /// </summary>
    public partial class PrintPreviewWindow : Window
    {
        private string documentXamlPath;
        private object data;
        private List<BorrowDetails> dataDetail;
        private IDocumentRenderer renderer;

        public PrintPreviewWindow(string documentXamlPath, object data, List<BorrowDetails> dataDetail, IDocumentRenderer renderer)
        {
            InitializeComponent();
            this.documentXamlPath = documentXamlPath;
            this.data = data;
            this.dataDetail = dataDetail;
            this.renderer = renderer;
            docViewer.Document = LoadDocumentAndRender(documentXamlPath, data, dataDetail, renderer);
        }

        /// <summary>
        /// 加载打印模板并填充数据
        /// </summary>
        /// <param name="documentXamlPath">模板路径</param>
        /// <param name="data">单头数据</param>
        /// <param name="dataDetail">明细数据</param>
        /// <param name="renderer">填充方式</param>
        /// <returns></returns>
        public static FlowDocument LoadDocumentAndRender(string documentXamlPath, object data, List<BorrowDetails> dataDetail, IDocumentRenderer renderer)
        {
            // The path is read as a relative or absolute resource URI; a template whose root is
            // not a FlowDocument fails on this cast.
            FlowDocument doc = (FlowDocument)Application.LoadComponent(new Uri(documentXamlPath, UriKind.RelativeOrAbsolute));
            doc.DataContext = data;
            renderer.Render(doc, data, dataDetail);
            return doc;
        }

        private void Button_Click_Print(object sender, RoutedEventArgs e)
        {
            PrintDialog pdlg = new PrintDialog();
            // ShowDialog returns bool?, so a cancelled or closed dialog prints nothing.
            if (pdlg.ShowDialog() == true)
            {
                //重新生成一份文档打印，不影响预览
                FlowDocument doc = LoadDocumentAndRender(documentXamlPath, data, dataDetail, renderer);
                // "Order Document" is the job name shown in the print queue.
                pdlg.PrintDocument(((IDocumentPaginatorSource)doc).DocumentPaginator, "Order Document");
            }
        }

        private void MainWindowButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Rect rect = SystemParameters.WorkArea;      //获取工作区大小
            // Dragging works only from the title area, and not when the window matches the work
            // area size.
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
