using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace IXRALIN.资源
{
    /// <summary>
    /// 数值输入框。Value 与文本同步（默认双向绑定）。
    /// 文本不是数字时，Value 保持原值，并在 Value 的绑定上标记验证错误，
    /// 所以调用方用 Validation.GetHasError(控件) 就能拦住非法输入。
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

        // Value 改变时刷新文本；文本已经表示这个值（如 "1.50" 与 1.5）时不改，免得打断输入
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumericUpDown)d;
            if (!(double.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out double shown) && shown == (double)e.NewValue))
            {
                box.Text = ((double)e.NewValue).ToString(CultureInfo.InvariantCulture);
            }
        }

        // 先更新 Value（和绑定源），再引发 TextChanged，外部的 TextChanged 处理程序读到的已是新值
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
