// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): Forms.Init gives
// Forms what it needs to run without a renderer (the main-thread queue, timers, a ticker that
// finishes animations, named sizes, the platform name, the loaded assemblies, device info, system
// resources, alerts printed and answered); FormsAppCompatActivity loads the app, sends it start,
// sleep, resume and the back button, sends the visible pages Appearing and Disappearing as a
// renderer would, and prints the visible page's title when it changes. The renderer base classes
// only hold what the app's renderers touch; nothing here draws.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AndroidContext = Android.Content.Context;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        static readonly object AlertSubscriber = new object();

        public static AndroidContext Context { get; private set; }

        /// <summary>How the stand-in user answers an alert with two buttons: true for accept.</summary>
        public static bool AcceptAlerts { get; set; }

        public static void Init(AndroidContext activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new StandInDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });

            MessagingCenter.Unsubscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, (page, alert) =>
            {
                // Answered at once without a dialog in this stub. It accepts only when
                // AcceptAlerts is set and the alert has an accept button, and otherwise cancels.
                // Xamarin.Forms on Android shows a dialog and waits for the user's tap.
                bool accepted = AcceptAlerts && alert.Accept != null;
                Console.WriteLine("Alert: " + alert.Title + ": " + alert.Message + " -> " + (accepted ? alert.Accept : alert.Cancel));
                alert.SetResult(accepted);
            });
        }

        class StandInDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// Fixed at a 1080 by 1920 screen with scale 3 in this stub, whatever the host.
            /// Xamarin.Forms on Android reads these values from the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Forms' ticker, driven by a timer whose ticks run on the main looper.</summary>
        class LooperTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        /// <summary>The store Forms keeps its image cache in: there is none, as no image is loaded.</summary>
        class NoImageCache : IIsolatedStorageFile
        {
            public Task CreateDirectoryAsync(string path) => Task.CompletedTask;
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(true);
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(false);
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => throw new NotSupportedException();
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => throw new NotSupportedException();
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => throw new NotSupportedException();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);
            public Ticker CreateTicker() => new LooperTicker();
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (MD5 md5 = MD5.Create())
                {
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                }
            }

            /// <summary>Android's sizes, in scaled pixels.</summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>Runs the callback on the main looper at each interval until it answers false.</summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Looper looper = Looper.MainLooper;
                Timer timer = null;
                timer = new Timer(_ => looper.Post(() =>
                {
                    if (looper.HasQuit || !callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }

            /// <summary>
            /// Always returns an empty size in this stub, since nothing is measured. The Android
            /// platform asks the native view for its size.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
            /// <summary>
            /// Throws in this stub, so any remote stream, such as an image from a URI, fails.
            /// Xamarin.Forms on Android downloads it over HTTP.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => new NoImageCache();
            /// <summary>
            /// Throws in this stub. On Android, Xamarin.Forms starts an activity to view the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) => throw new NotSupportedException();
            public void QuitApplication() => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        Application _application;
        bool _started;
        bool _paused;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application;
            Application.SetCurrentApplication(application);
            Attach(application.MainPage);
            application.DescendantAdded += (sender, e) => Attach(e.Element as Page);
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            if (_paused)
            {
                _paused = false;
                _application?.SendResume();
            }
            else
            {
                Appear(_application?.MainPage);
            }
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            _paused = true;
            _application?.SendSleep();
        }

        public virtual void OnBackPressed()
        {
            _application?.MainPage?.SendBackButtonPressed();
        }

        /// <summary>What a renderer does for each page: enable it, follow its navigation, show its title.</summary>
        void Attach(Page page)
        {
            if (page == null)
            {
                return;
            }
            page.IsPlatformEnabled = true;
            page.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == Page.TitleProperty.PropertyName && page == VisiblePage())
                {
                    Console.WriteLine("Title: " + page.Title);
                }
            };
            if (page is NavigationPage navigation)
            {
                navigation.Pushed += (sender, e) =>
                {
                    navigation.Navigation.NavigationStack[navigation.Navigation.NavigationStack.Count - 2].SendDisappearing();
                    e.Page.SendAppearing();
                    Console.WriteLine("Title: " + e.Page.Title);
                };
                navigation.PopRequested += (sender, e) =>
                {
                    e.Page.SendDisappearing();
                    Page below = navigation.Navigation.NavigationStack[navigation.Navigation.NavigationStack.Count - 2];
                    below.SendAppearing();
                    Console.WriteLine("Title: " + below.Title);
                };
            }
            foreach (Page child in page.LogicalChildren.OfType<Page>())
            {
                Attach(child);
            }
        }

        static void Appear(Page page)
        {
            page?.SendAppearing();
            if (page is MasterDetailPage masterDetail)
            {
                Appear(masterDetail.Detail);
            }
        }

        Page VisiblePage()
        {
            Page page = _application?.MainPage;
            if (page is MasterDetailPage masterDetail)
            {
                page = masterDetail.Detail;
            }
            return page is NavigationPage navigation ? navigation.CurrentPage : page;
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
    }

    public abstract class ViewRenderer<TView, TNativeView> where TView : View where TNativeView : new()
    {
        /// <summary>
        /// Created together with the renderer in this stub. In Xamarin.Forms, Control stays null
        /// until the renderer calls SetNativeControl.
        /// </summary>
        public TNativeView Control { get; } = new TNativeView();

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }
    }

    public class ProgressBarRenderer : ViewRenderer<ProgressBar, global::Android.Widget.ProgressBar>
    {
    }

    public class LabelRenderer : ViewRenderer<Label, global::Android.Widget.TextView>
    {
        public void UpdateLayout()
        {
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            return new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
        }
    }
}
