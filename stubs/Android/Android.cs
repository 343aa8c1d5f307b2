// Stand-in for Android (Mono.Android): the types and members that MainActivity and
// Storage.Droid.AndroidMethods use, plus the main looper and the Instrumentation calls through
// which the launcher, as Android would, creates the activity and walks it through its lifecycle.
// It rebuilds nothing of Android: windows, flags, widgets and drawables only hold their values.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute
    {
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    public enum BuildVersionCodes { P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports API level 28 (P) in this stub. On a device, Android reports the level
            /// of the installed system.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Process
    {
        public static int MyPid()
        {
            return System.Diagnostics.Process.GetCurrentProcess().Id;
        }

        /// <summary>Killing the app's own process ends its main looper, which closes the app.</summary>
        public static void KillProcess(int pid)
        {
            // In this stub only the app's own pid has any effect, and it merely quits the main
            // looper so that Loop returns; any other pid is ignored. On Android the call sends a
            // kill signal to the process with that pid, and the app's own process ends at once.
            if (pid == MyPid())
            {
                Looper.MainLooper.Quit();
            }
        }
    }

    /// <summary>
    /// The main thread's message queue: actions posted from any thread run, in order, on the
    /// thread that prepared it, which is also its synchronization context.
    /// </summary>
    public class Looper : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        Thread _thread;

        public static Looper MainLooper { get; private set; }

        public bool HasQuit { get; private set; }

        public bool IsCurrentThread => Thread.CurrentThread == _thread;

        public static void PrepareMainLooper()
        {
            MainLooper = new Looper { _thread = Thread.CurrentThread };
            SetSynchronizationContext(MainLooper);
        }

        /// <summary>Runs the main thread until the app is closed.</summary>
        public static void Loop()
        {
            MainLooper.RunUntil(() => false, Timeout.InfiniteTimeSpan);
        }

        public void Post(Action action)
        {
            _queue.Add(action);
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            _queue.Add(() => callback(state));
        }

        public void Quit()
        {
            HasQuit = true;
            _queue.Add(() => { });
        }

        /// <summary>Runs posted actions until done() holds or the looper quits; false on time-out.</summary>
        public bool RunUntil(Func<bool> done, TimeSpan timeout)
        {
            DateTime end = timeout == Timeout.InfiniteTimeSpan ? DateTime.MaxValue : DateTime.UtcNow + timeout;
            while (!done())
            {
                if (HasQuit)
                {
                    return false;
                }
                TimeSpan left = end == DateTime.MaxValue ? Timeout.InfiniteTimeSpan : end - DateTime.UtcNow;
                if (left != Timeout.InfiniteTimeSpan && left <= TimeSpan.Zero)
                {
                    return false;
                }
                if (_queue.TryTake(out Action action, left))
                {
                    action();
                }
            }
            return true;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        /// <summary>The app's data folder (the documents folder here) exists, as Android makes it for each app.</summary>
        public Context()
        {
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
        }

        public PackageManager PackageManager { get; } = new PackageManager();
    }
}

namespace Android.Content.PM
{
    public enum Permission { }

    public enum ScreenOrientation { UserPortrait }

    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public class PackageManager
    {
        public const string FeatureLocationGps = "android.hardware.location.gps";

        /// <summary>The stand-in device has GPS.</summary>
        public bool HasSystemFeature(string name)
        {
            // Reports only GPS as present in this stub, whereas Android answers from the device's
            // actual features.
            return name == FeatureLocationGps;
        }
    }
}

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags { LayoutInsetDecor = 0x100, LayoutNoLimits = 0x200, Fullscreen = 0x400 }

    [Flags]
    public enum StatusBarVisibility { Hidden = 4 }

    [Flags]
    public enum SystemUiFlags
    {
        LowProfile = 1, HideNavigation = 2, Fullscreen = 4, LayoutHideNavigation = 0x200,
        Immersive = 0x800, ImmersiveSticky = 0x1000
    }

    public class View
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }

    public class Window
    {
        public View DecorView { get; } = new View();

        /// <summary>
        /// Ignores the flags in this stub. On Android they change how the window is laid out and
        /// drawn.
        /// </summary>
        public void AddFlags(WindowManagerFlags flags)
        {
        }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool Immersive { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : Context
    {
        public Window Window { get; } = new Window();

        public bool IsDestroyed { get; internal set; }

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        protected internal virtual void OnRestart() { }
        protected internal virtual void OnDestroy() { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    /// <summary>Android's calls into an activity's lifecycle.</summary>
    public class Instrumentation
    {
        public void CallActivityOnCreate(Activity activity, Bundle icicle) => activity.OnCreate(icicle);
        public void CallActivityOnStart(Activity activity) => activity.OnStart();
        public void CallActivityOnResume(Activity activity) => activity.OnResume();
        public void CallActivityOnPause(Activity activity) => activity.OnPause();
        public void CallActivityOnStop(Activity activity) => activity.OnStop();

        public void CallActivityOnDestroy(Activity activity)
        {
            activity.OnDestroy();
            activity.IsDestroyed = true;
        }
    }
}

namespace Android.Locations
{
    public enum Availability { }

    public class Location
    {
    }

    public interface ILocationListener
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        /// <summary>
        /// The components are dropped in this stub, whereas Android's Color keeps them.
        /// </summary>
        public Color(int r, int g, int b, int a)
        {
        }
    }

    public static class PorterDuff
    {
        public enum Mode { SrcIn = 5 }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable
    {
        public void SetColorFilter(Android.Graphics.Color color, Android.Graphics.PorterDuff.Mode mode) { }
    }
}

namespace Android.Widget
{
    public class ProgressBar
    {
        public Android.Graphics.Drawables.Drawable ProgressDrawable { get; } = new Android.Graphics.Drawables.Drawable();
        public float ScaleY { get; set; }
    }

    public class TextView
    {
        public void SetLineSpacing(float add, float mult) { }
    }
}
