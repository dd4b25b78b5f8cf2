/*
 * Formats an Entry as a phone-style number while the user types. When the text grows to five
 * characters it appends a hyphen. Any text longer than ten characters loses its last character.
 * The TextChanged handler is attached in OnAttachedTo and removed in OnDetachingFrom.
 */
using Xamarin.Forms;

namespace Beldator.Behaviors {
    public class EntryTellMaskBehavior : Behavior<Entry> {
        protected override void OnAttachedTo(Entry bindable) {
            base.OnAttachedTo(bindable);

            bindable.TextChanged += Bindable_TextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable) {
            base.OnDetachingFrom(bindable);

            bindable.TextChanged -= Bindable_TextChanged;
        }

        void Bindable_TextChanged(object sender, TextChangedEventArgs e) {
            var entry = (Entry)sender;

            var newVal = e.NewTextValue;
            var oldVal = e.OldTextValue;

            if (oldVal != null) {
                // The hyphen is added only while the text is growing. Deleting back from "12345-"
                // to "12345" therefore does not re-add it. Typing "1234" to "12345" yields
                // "12345-".
                if (newVal?.Length > oldVal?.Length) {
                    if (newVal.Length == 5) {
                        entry.Text += "-";
                    }
                }
            }

            if (entry.Text?.Length > 10) {
                entry.Text = entry.Text.Remove(entry.Text.Length - 1);
            }
        }
    }
}
