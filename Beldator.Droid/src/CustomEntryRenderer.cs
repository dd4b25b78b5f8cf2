/*
 * Replaces the Android renderer for every Xamarin.Forms Entry and tints the native control's
 * background drawable light gray, using SrcAtop so the tint is drawn over the existing drawable.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Entry), typeof(Beldator.Droid.CustomEntryRenderer))]
namespace Beldator.Droid
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);

            // The tint is applied only on the first attach, when OldElement is null, and not when
            // the element is later swapped.
            if (Control != null && Element != null && e.OldElement == null)
            {
                Android.Graphics.Color myColor = Xamarin.Forms.Color.LightGray.ToAndroid();
                Control.Background.SetColorFilter(myColor, PorterDuff.Mode.SrcAtop);
            }
        }
    }
}
