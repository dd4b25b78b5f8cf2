/*
 * Hosts the Xamarin.Forms app on Android. OnCreate publishes the instance through a static
 * property, initializes the plugins and Forms, and then loads the shared App. Location permission
 * requests go out through PedirPermissoes, and the system's answers come back through
 * OnRequestPermissionsResult, which passes them to Plugin.Permissions.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using FFImageLoading.Forms.Platform;
using Beldator;
using Com.OneSignal;
using Android.OS;
using Prism.Unity;
using SuaveControls.MaterialForms.Android.Renderers;
using Plugin.Permissions;

namespace Beldator.Droid
{
    [Activity(Theme = "@style/MyTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsAppCompatActivity
    {
        public static MainActivity Activity { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            // This is set first so GpsSettings can reach the activity through the static property,
            // which always holds the most recently created instance.
            Activity = this;

            // Both layouts are set before base.OnCreate and LoadApplication so the Forms activity
            // uses them for the tabs and the toolbar.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);
            CachedImageRenderer.Init(true);


            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID")
                .EndInit();


            Plugin.CurrentActivity.CrossCurrentActivity.Current.Init(this, bundle);
            Rg.Plugins.Popup.Popup.Init(this, bundle);
            BorderlessEntryRenderer.Init();
            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.FormsMaps.Init(this, bundle);

            // This comes last so that Forms and every plugin are initialized before the shared App
            // is built.
            LoadApplication(new App(null));
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Permission[] grantResults)
        {
            // Results are passed only to Plugin.Permissions, and the base implementation is not
            // called.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// Returns true only when it actually sends a request. It returns false on devices older
        /// than Marshmallow, when either location permission is already held, or when an exception
        /// is caught. The outcome of the request arrives later in OnRequestPermissionsResult.
        /// </summary>
        public bool PedirPermissoes()
        {
            try
            {

                if (Build.VERSION.SdkInt < BuildVersionCodes.M)
                {
                    return false;
                }

                if (CheckSelfPermission(Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
                {
                    return false;
                }

                if (CheckSelfPermission(Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
                {
                    return false;
                }

                if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessCoarseLocation))
                {
                    Toast.MakeText(this, "Permissão de localização negada", ToastLength.Short).Show();
                }

                if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessFineLocation))
                {
                    Toast.MakeText(ApplicationContext, "Permissão de localização negada", ToastLength.Short).Show();
                }
                var permissionsToRequest = new string[] { Android.Manifest.Permission.AccessCoarseLocation, Android.Manifest.Permission.AccessFineLocation };

                // Both permissions go out in a single request with request code 0.
                RequestPermissions(permissionsToRequest, 0);

                return true;
            }
            catch (Exception)
            {
                Toast.MakeText(this, "Permissão de localização negada", ToastLength.Short).Show();
            }
            return false;
        }
    }
}
