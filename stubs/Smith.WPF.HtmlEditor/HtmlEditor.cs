// Stand-in for the third-party control Smith.WPF.HtmlEditor.HtmlEditor, which no registry serves.
// It holds the HTML as text in a TextBox, with only the members photoMan uses:
// ContentHtml, IsOnImg(), InsertHtmlImage(url) and the DocumentReady event.
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;

namespace Smith.WPF.HtmlEditor
{
    public class HtmlEditor : UserControl
    {
        private readonly TextBox textBox = new TextBox();

        public event RoutedEventHandler DocumentReady;

        public HtmlEditor()
        {
            textBox.AcceptsReturn = true;
            textBox.TextWrapping = TextWrapping.Wrap;
            textBox.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            Content = textBox;
            Loaded += (sender, e) =>
            {
                if (DocumentReady != null)
                {
                    DocumentReady(this, e);
                }
            };
        }

        public string ContentHtml
        {
            get { return textBox.Text; }
            set { textBox.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Whether the caret stands right before or right after an img tag.
        /// </summary>
        public bool IsOnImg()
        {
            int caret = textBox.CaretIndex;
            foreach (Match m in Regex.Matches(textBox.Text, "<img\\b[^>]*>", RegexOptions.IgnoreCase))
            {
                if (caret == m.Index || caret == m.Index + m.Length)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts an img tag at the caret.
        /// </summary>
        public void InsertHtmlImage(string url)
        {
            int caret = textBox.CaretIndex;
            string img = "<img src=\"" + url + "\" />";
            textBox.Text = textBox.Text.Insert(caret, img);
            textBox.CaretIndex = caret + img.Length;
        }
    }
}
