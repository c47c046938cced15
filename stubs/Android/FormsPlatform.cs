// Stand-in for Xamarin.Forms.Platform.Android (and the Android renderers of the carousel and plot
// view plug-ins): Forms.Init with a headless Device.PlatformServices on the main looper, and
// FormsAppCompatActivity with LoadApplication and the application's start.
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Both arguments are ignored. Xamarin.Forms sets up the Android platform around the given
        /// activity; this instead installs screenless platform services, a fixed 360 x 640 phone
        /// and the phone idiom.
        /// </summary>
        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            Device.PlatformServices = new HeadlessPlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        Application application;

        /// <summary>
        /// Only records the application and makes it Application.Current. Unlike Xamarin.Forms, no
        /// renderer or view is created and nothing becomes the activity's content.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            this.application = application;
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            application?.SendStart();
        }
    }

    /// <summary>The system resources Xamarin.Forms' Application asks for: none beyond its own.</summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>A phone of 360 x 640 units at density 2.</summary>
    public class PhoneDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(720, 1280);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 2;
    }

    /// <summary>
    /// Device.PlatformServices without a screen: main-thread work and timers run on the main
    /// looper; views without a layout of their own are measured roughly from their text.
    /// </summary>
    public class HeadlessPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => Thread.CurrentThread != Looper.MainLooper.Thread;
        /// <summary>
        /// Always light, where Xamarin.Forms on Android follows the system's night-mode setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var handler = new Handler(Looper.MainLooper);
            var ms = (long)interval.TotalMilliseconds;
            Action tick = null;
            tick = () => { if (callback()) handler.PostDelayed(tick, ms); };
            handler.PostDelayed(tick, ms);
        }

        public Ticker CreateTicker() => new LooperTicker();

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// Every name gives Color.Default, whereas Xamarin.Forms on Android looks the name up among
        /// the system's colours.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        /// <summary>Xamarin.Forms' Android sizes.</summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Body: return 16;
                case NamedSize.Caption: return 12;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 16;
                default: return 14;
            }
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            switch (view)
            {
                case Label label:
                    var wrap = label.LineBreakMode == LineBreakMode.WordWrap || label.LineBreakMode == LineBreakMode.CharacterWrap;
                    var size = MeasureText(label.Text ?? label.FormattedText?.ToString(), label.FontSize, wrap ? widthConstraint : double.PositiveInfinity);
                    return new SizeRequest(size, new Size(Math.Min(size.Width, 10), size.Height));
                case Button button:
                    var b = MeasureText(button.Text, button.FontSize, double.PositiveInfinity);
                    return new SizeRequest(new Size(Math.Max(88, b.Width + 32), Math.Max(48, b.Height + 24)));
                case Entry entry:
                    return Field(string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text, entry.FontSize);
                case Picker picker:
                    return Field(picker.SelectedItem?.ToString() ?? picker.Title, picker.FontSize);
                case ProgressBar _:
                    return new SizeRequest(new Size(100, 8));
                default:
                    return new SizeRequest(new Size(40, 40));
            }
        }

        static SizeRequest Field(string text, double fontSize)
        {
            var t = MeasureText(text, fontSize, double.PositiveInfinity);
            return new SizeRequest(new Size(Math.Max(48, t.Width + 16), t.Height + 24), new Size(48, t.Height + 24));
        }

        /// <summary>Measures with Android's TextView, as the renderers do.</summary>
        static Size MeasureText(string text, double fontSize, double maxWidth)
        {
            var textView = new TextView(global::Android.App.Application.Context);
            textView.SetText(text ?? "", TextView.BufferType.Normal);
            textView.SetTextSize(global::Android.Util.ComplexUnitType.Px, (float)fontSize);
            int widthSpec = double.IsInfinity(maxWidth) ? global::Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified)
                : global::Android.Views.View.MeasureSpec.MakeMeasureSpec((int)maxWidth, MeasureSpecMode.AtMost);
            textView.Measure(widthSpec, global::Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            return new Size(textView.MeasuredWidth, textView.MeasuredHeight);
        }

        /// <summary>
        /// Fetching streams, isolated storage, opening links and quitting all throw
        /// NotSupportedException here, where Xamarin.Forms on Android carries them out.
        /// </summary>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();

        /// <summary>Animation ticks every 16 ms on the main looper while enabled.</summary>
        class LooperTicker : Ticker
        {
            bool enabled;

            protected override void EnableTimer()
            {
                enabled = true;
                Looper.MainLooper.Post(Tick, 16);
            }

            protected override void DisableTimer() => enabled = false;

            void Tick()
            {
                if (!enabled) return;
                SendSignals();
                Looper.MainLooper.Post(Tick, 16);
            }
        }
    }
}

namespace OxyPlot.Xamarin.Forms.Platform.Android
{
    public static class PlotViewRenderer
    {
        /// <summary>Keeps the renderer in the build on Android; there is no renderer here.</summary>
        public static void Init() { }
    }
}

namespace CarouselView.FormsPlugin.Android
{
    public static class CarouselViewRenderer
    {
        /// <summary>Keeps the renderer in the build on Android; there is no renderer here.</summary>
        public static void Init() { }
    }
}
