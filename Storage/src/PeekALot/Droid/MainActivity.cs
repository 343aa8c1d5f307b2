/*
 * Hosts the Xamarin.Forms app in a full-screen portrait activity and keeps the status and
 * navigation bars hidden. OnCreate sets the tab and toolbar layouts, initializes Forms, loads App
 * and records GPS support. It then hides the bars at once, again on each "Search started" message
 * from ResultsPage, and again on a five-second repeating timer. OnDestroy removes that
 * subscription. Two nested renderers, registered by the assembly attributes, restyle Forms
 * progress bars and labels.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Xamarin.Forms;
using Android.Locations;
using Android.Content;
using System.Reflection;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: ExportRenderer(typeof(Xamarin.Forms.ProgressBar), typeof(PeekALot.Droid.MainActivity.CustomProgressBar))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.Label), typeof(PeekALot.Droid.MainActivity.CustomLabel))]

namespace PeekALot.Droid
{
/// <summary>
/// Because ScreenSize and Orientation are listed in ConfigurationChanges, rotating or resizing does
/// not recreate the activity, so the subscription and timer in OnCreate are not set up again.
/// </summary>
[Activity(Label = "Social Viewer", Icon = "@drawable/icon", Theme = "@style/MainTheme", Immersive = true, ScreenOrientation = ScreenOrientation.UserPortrait, ConfigurationChanges = (ConfigChanges.ScreenSize | ConfigChanges.Orientation))]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity, ILocationListener
    {
        App _app;

        protected override void OnCreate(Bundle bundle)
        {
            // These static resources must be assigned before base.OnCreate, where the AppCompat
            // base activity builds its tab bar and toolbar.
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource =
                Resource.Layout.Tabbar;
            Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource =
                Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);

			Window.AddFlags(WindowManagerFlags.Fullscreen);
			Window.DecorView.SystemUiVisibility = StatusBarVisibility.Hidden;

            // 'fix' for when using Immersive view and pulling down the notifications bar
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                // The non-public field is found by name through reflection; if the Forms library
                // has no field by that name, fi is null and nothing is changed.
                FieldInfo fi = typeof(Xamarin.Forms.Platform.Android.FormsAppCompatActivity).GetField("_statusBarHeight", BindingFlags.NonPublic |
                                                                                           BindingFlags.Instance);

                if (fi != null)
                {
                    fi.SetValue(this, 0);
                }
            }

            _app = new App();
            LoadApplication(_app);

			// Location services testing
			if (global::Xamarin.Forms.Forms.Context.PackageManager.HasSystemFeature(PackageManager.FeatureLocationGps))
			{
				// Static flag on App; it is only set to true here, so on a device without GPS it
				// keeps whatever value App already has.
				App._GPSAvailable = true;
			}

            HideBars();

            // Subscribes to the "Search started" message
            // being sent from ResultsPage
            MessagingCenter.Subscribe<ResultsPage>(this, "Search started", (ResultsPage) =>
            {
                HideBars();
            });

            // Returning true repeats the timer every five seconds until the activity is
            // destroyed, hiding bars again after the user reveals them.
            Device.StartTimer(TimeSpan.FromSeconds(5), () =>
            {
                if (IsDestroyed)
                {
                    return false;
                }
                HideBars();
                return true;
            });
        }

        public void HideBars()
        {
			// Hide UI for Android version >= KitKat
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                // With Android's flag values LowProfile 1, HideNavigation 2, Fullscreen 4,
                // LayoutHideNavigation 512, Immersive 2048 and ImmersiveSticky 4096, the sum is
                // 6663.
                var uiOptions = (int)SystemUiFlags.HideNavigation |
					(int)SystemUiFlags.LowProfile | 
					(int)SystemUiFlags.Immersive |
					(int)SystemUiFlags.LayoutHideNavigation |
					(int)SystemUiFlags.ImmersiveSticky | 
					(int)SystemUiFlags.Fullscreen;

                // Assigning replaces whatever visibility bits were set before, including the one
                // set in OnCreate; the next line then ORs Hidden in.
                Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;

				Window.DecorView.SystemUiVisibility |= StatusBarVisibility.Hidden;
                Window.AddFlags(WindowManagerFlags.LayoutNoLimits);
                Window.AddFlags(WindowManagerFlags.LayoutInsetDecor);
            }
        }

        /// <summary>
        /// Forwards runtime permission results to Plugin.Permissions so its pending requests can
        /// complete.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            Plugin.Permissions.PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

		protected override void OnResume()
        {
            base.OnResume();
        }

        protected override void OnPause()
        {
			base.OnPause();
        }

        protected override void OnRestart()
        {
            base.OnRestart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnDestroy()
        {
            // Matches the subscription made in OnCreate so the messaging center stops calling into
            // this activity.
            MessagingCenter.Unsubscribe<ResultsPage>(this, "Search started");
            base.OnDestroy();
        }

        public void OnLocationChanged(Location location)
        {
        }

        public void OnProviderDisabled(string provider)
        {
        }

        public void OnProviderEnabled(string provider)
        {
        }

        public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
        {
        }

		// 2 custom renderers, one for the labels and one for the progress bars
        #pragma warning disable CS0618 // Type or member is obsolete
		public class CustomProgressBar : ProgressBarRenderer
        {
			protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ProgressBar> e)
            {
                
                base.OnElementChanged(e);

                // SrcIn paints the drawable's visible pixels RGB(33, 150, 243) blue while keeping
                // its shape and transparency; ScaleY of 2 then draws the bar twice as tall.
                Control.ProgressDrawable.SetColorFilter(Xamarin.Forms.Color.FromRgb(33, 150, 243).ToAndroid(), PorterDuff.Mode.SrcIn);
                Control.ScaleY = 2f;
            }  
        }

		public class CustomLabel : LabelRenderer
        {
			protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
            {
                base.OnElementChanged(e);

                // Line height becomes normal spacing times 1.1 plus 1 pixel, so 20px spacing
                // becomes 20 × 1.1 + 1 = 23px; UpdateLayout then re-measures the label.
                Control.SetLineSpacing(1.0f, 1.1f);

                UpdateLayout();
            }
        }
    }
}
