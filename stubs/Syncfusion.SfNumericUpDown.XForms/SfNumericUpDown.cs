// Stand-in for Syncfusion's SfNumericUpDown: a number the user sets, with the properties that the XAML sets.
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public enum SpinButtonAlignment
    {
        Right,
        Left,
        Both
    }

    public class SfNumericUpDown : View
    {
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(SfNumericUpDown), 0d, BindingMode.TwoWay);

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public string FormatString { get; set; }

        /// <summary>
        /// Minimum is only stored, and Value is not held to it, unlike Syncfusion's control, which
        /// keeps the value within its range.
        /// </summary>
        public double Minimum { get; set; }

        public SpinButtonAlignment SpinButtonAlignment { get; set; }

        public int MaximumDecimalDigits { get; set; }

        public Color BorderColor { get; set; }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontSize { get; set; }

        public TextAlignment TextAlignment { get; set; }

        public bool IsEditable { get; set; }
    }
}
