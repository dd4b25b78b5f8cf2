/*
 * Launcher entry that shows the splash theme, starts MainActivity, then finishes itself.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Beldator.Droid
{
    [Activity(Theme = "@style/SplashTheme",
        MainLauncher = true,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(typeof(MainActivity));
            // Finishing removes the splash from the back stack, so Back from MainActivity does not
            // return here.
            Finish();
        }
    }
}
