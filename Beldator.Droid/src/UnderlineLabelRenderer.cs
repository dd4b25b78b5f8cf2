using Android.Content;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Beldator.Controls.UnderlineLabel), typeof(Beldator.Droid.UnderlineLabelRenderer))]
namespace Beldator.Droid
{
    public class UnderlineLabelRenderer : LabelRenderer
    {
        public UnderlineLabelRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            // Control is null until a native view exists; the underline is added to the paint flags
            // already set.
            if (Control != null)
            {
                Control.PaintFlags |= PaintFlags.UnderlineText;
            }
        }
    }
}
