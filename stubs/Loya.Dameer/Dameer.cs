// Stand-in for the third-party date-time picker Loya.Dameer.Dameer, which no registry serves.
// It offers only the member photoMan uses: Value (DateTime?, now at start), edited as "yyyy/MM/dd HH:mm:ss" text.
using System;
using System.Globalization;
using System.Windows.Controls;

namespace Loya.Dameer
{
    public class Dameer : UserControl
    {
        private const string Format = "yyyy/MM/dd HH:mm:ss";
        private readonly TextBox textBox = new TextBox();

        public Dameer()
        {
            Content = textBox;
            Value = DateTime.Now;
        }

        public DateTime? Value
        {
            get
            {
                DateTime value;
                if (DateTime.TryParseExact(textBox.Text.Trim(), Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out value)
                    || DateTime.TryParse(textBox.Text.Trim(), out value))
                {
                    return value;
                }
                return null;
            }
            set
            {
                textBox.Text = value.HasValue ? value.Value.ToString(Format, CultureInfo.InvariantCulture) : string.Empty;
            }
        }
    }
}
