// Stands in for HandyControl's NumericUpDown (HandyControl is not served): a text box holding a double Value.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace HandyControl.Controls
{
    public class NumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) =>
            {
                var box = (NumericUpDown)d;
                string text = ((double)e.NewValue).ToString(CultureInfo.InvariantCulture);
                if (box.Text != text) box.Text = text;
            }));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public NumericUpDown()
        {
            Text = "0";
            TextChanged += (s, e) =>
            {
                if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) Value = v;
            };
        }
    }
}
