using System.Windows.Input;
using Xamarin.Forms;

namespace Beldator.Controls
{
    /// <summary>
    /// Check box whose Checked is bound two-way by default; each change also runs Command with the
    /// new value.
    /// </summary>
    public class CheckBox : Xamarin.Forms.CheckBox
    {
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).IsChecked = (bool)newValue);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(CheckBox));

        public CheckBox()
        {
            CheckedChanged += (sender, e) =>
            {
                Checked = e.Value;
                Command?.Execute(e.Value);
            };
        }

        public bool Checked
        {
            get => (bool)GetValue(CheckedProperty);
            set => SetValue(CheckedProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
    }
}
