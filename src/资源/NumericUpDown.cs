using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXRALIN.资源
{
    /// <summary>
    /// Number box whose Value follows its text (two-way by default). Text that is not a number
    /// keeps the old Value and marks a validation error on Value's binding, so callers stop bad
    /// input with Validation.GetHasError(control).
    /// </summary>
    public class NumericUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public NumericUpDown()
        {
            Text = "0";
        }

        // A new Value rewrites the text, unless the text already shows it ("1.50" for 1.5), so
        // typing is not interrupted.
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumericUpDown)d;
            if (!(double.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double shown) && shown == (double)e.NewValue))
            {
                box.Text = ((double)e.NewValue).ToString(CultureInfo.InvariantCulture);
            }
        }

        // Value (and its source) is updated before TextChanged is raised, so outside TextChanged
        // handlers read the new value.
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            BindingExpression expression = GetBindingExpression(ValueProperty);
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
            {
                if (expression != null)
                {
                    Validation.ClearInvalid(expression);
                }
                Value = value;
            }
            else if (expression != null)
            {
                Validation.MarkInvalid(expression, new ValidationError(new ExceptionValidationRule(), expression, Text, null));
            }
            base.OnTextChanged(e);
        }
    }
}
