// Stands in for HandyControl's NumericUpDown (HandyControl is not served): a text box holding a double Value.
using System.Globalization;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    public class NumericUpDown : TextBox
    {
        /// <summary>
        /// The number in the box; text that is not a number counts as 0.
        /// </summary>
        public double Value
        {
            get { return double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0; }
            set { Text = value.ToString(CultureInfo.InvariantCulture); }
        }
    }
}
