/*
 * Serves IGps through the Xamarin.Forms DependencyService. OpenSettings opens the system location
 * settings only while the GPS provider is off, and RequestPermissions hands the work to the
 * running MainActivity.
 */
using Android.App;
using Android.Content;
using Android.Locations;
using Beldator.Interfaces;
using Beldator.Droid;


[assembly: Xamarin.Forms.Dependency(typeof(GpsSettings))]
namespace Beldator.Droid
{
    public class GpsSettings : IGps
    {
        public void OpenSettings()
        {
            var context = Application.Context;
            var locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
            if (!locationManager.IsProviderEnabled(LocationManager.GpsProvider))
            {
                var intent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
                // NewTask is required here because the activity is started from the application
                // context rather than from an activity.
                intent.AddFlags(ActivityFlags.NewTask);
                context.StartActivity(intent);
            }
        }

        public bool RequestPermissions()
        {
            // MainActivity.Activity is assigned in MainActivity.OnCreate, so this call depends on
            // that having run first.
            return MainActivity.Activity.PedirPermissoes();
        }
    }
}
