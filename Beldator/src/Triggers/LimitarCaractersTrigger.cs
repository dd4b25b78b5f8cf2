/*
 * Trims an Entry's text each time the trigger fires: when it is longer than MaxLenght, its last
 * character is dropped.
 */
using Xamarin.Forms;

namespace Beldator.Triggers
{
    public class LimitarCaractersTrigger : TriggerAction<Entry>
    {
        public int MaxLenght { get; set; }

        protected override void Invoke(Entry sender)
        {
            if (sender.Text.Length > MaxLenght)
            {
                sender.Text = sender.Text.Remove(sender.Text.Length - 1);
            }
        }
    }
}
