/*
 * A ListView that passes each tapped item to a bindable ItemTappedCommand. It runs the command
 * only when CanExecute accepts the item, and then clears SelectedItem so the same row can be
 * tapped again.
 */
using Xamarin.Forms;
using System.Windows.Input;

namespace Beldator.Controls {
    public class CustomListView : ListView {
        public static readonly BindableProperty ItemTappedCommandProperty =
           BindableProperty.Create(propertyName: "ItemTappedCommand",
               returnType: typeof(ICommand),
               declaringType: typeof(ListView),
               defaultValue: default(ICommand));

        public ICommand ItemTappedCommand {
            get { return (ICommand)GetValue(ItemTappedCommandProperty); }
            set { SetValue(ItemTappedCommandProperty, value); }
        }

        /// <summary>
        /// RetainElement keeps one cell per item rather than recycling cells.
        /// </summary>
        public CustomListView() : base(ListViewCachingStrategy.RetainElement) {
            this.ItemTapped += (sender, e) => {
                // With no command bound, a tap just leaves the row selected.
                if (ItemTappedCommand == null) return;
                if (ItemTappedCommand.CanExecute(e.Item)) {
                    ItemTappedCommand.Execute(e.Item);
                    SelectedItem = null;
                }
            };
        }
    }
}
