/*
 * Shows and dismisses a black-masked AndHUD progress overlay for shared code through the
 * DependencyService, posting each call to the main thread so it can be called from background
 * work.
 */
using System;
using AndroidHUD;
using Beldator.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(Beldator.Droid.ProgressLoader))]
namespace Beldator.Droid
{
    public class ProgressLoader : IProgress
    {
        public ProgressLoader()
        {
        }

        public void Hide()
        {
            Device.BeginInvokeOnMainThread(() => { AndHUD.Shared.Dismiss(); });
        }

        public void Show(string title = "Carregando")
        {
            Device.BeginInvokeOnMainThread(() => { AndHUD.Shared.Show(Forms.Context, title, -1, MaskType.Black); });
        }
    }
}
