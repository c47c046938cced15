/*
 * Starts the Android app: the launcher activity swaps the splash theme for the main theme, loads
 * native shared libraries, initializes Xamarin.Forms with its carousel and OxyPlot renderers, then
 * passes a platform-services object into the shared App. AndroidPlatformServices supplies the
 * current locale, native library file names and text measurement using Android APIs.
 * DynamicLibrary wraps libdl's dlopen, dlsym and dlclose through P/Invoke. On each launch the
 * stats widget is refreshed if its timer is null.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

using Android;
using Android.Graphics;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Widget;
using Android.Views;
using Com.Android.DeskClock;
using Com.ViewPagerIndicator;
using Java.Lang;
using Java.Util;
using Java.Interop;

using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using OxyPlot.Xamarin.Forms.Platform.Android;
using CarouselView.FormsPlugin.Android;

using QuareRia.Droid.Widget;

namespace QuareRia.Droid
{
	[Android.App.Activity(Label = "WATTconfig Mx", Icon = "@drawable/icon", Theme = "@style/SplashScreen", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
	public class MainActivity : FormsAppCompatActivity
	{
		protected override void OnCreate(Bundle bundle)
		{
            // Both layout resources must be assigned before base.OnCreate, because
            // FormsAppCompatActivity reads them when it builds its tab bar and toolbar.
            FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

			// Android requires window features to be requested before any content is added, so
			// this precedes base.OnCreate and LoadApplication.
			Window.RequestFeature(WindowFeatures.ActionBar);			

			// Switch from the splash screen theme to the main theme
			SetTheme(Resource.Style.MainTheme);

			base.OnCreate(bundle);

			// Load native runtime libraries
			MainActivity.InitRuntimeLibrary();

			// Required to run the XamarinForms by Android Native
			global::Xamarin.Forms.Forms.Init(this, bundle);

			// If your using a carousel, and not informing a renderer, you must initialize to avoid crash(es)
			CarouselViewRenderer.Init();

			// Forced oxyplot to render by the application.
			PlotViewRenderer.Init();

			// Instantiate our mobile app and its necessary services
			LoadApplication(new App(new AndroidPlatformServices(this.ApplicationContext)));

			// Force the stats widget to update after the app opens if its timer is not running.
		    if (StatsWidgetProvider.widgetTimer == null)
				StatsWidgetProvider.UpdateAppWidget(this);
		}

        /// <summary>
        /// System.loadLibrary turns each short name into lib&lt;name&gt;.so in the app's native
        /// library folder; a library that cannot be found throws, which stops OnCreate before Forms
        /// starts.
        /// </summary>
        public static void InitRuntimeLibrary()
        {
			// Load Shared Object Runtime Libraries:
			Java.Lang.JavaSystem.LoadLibrary("oi-runtime");
            Java.Lang.JavaSystem.LoadLibrary("drvlan-udp");
			Java.Lang.JavaSystem.LoadLibrary("prtslc");
			Java.Lang.JavaSystem.LoadLibrary("debinfoelf-dwarf");
			Java.Lang.JavaSystem.LoadLibrary("appcodecsc-scf");        
		}

		public class AndroidPlatformServices : IPlatformServices
		{
            Android.Content.Context context;

			public AndroidPlatformServices ( Android.Content.Context context )
            {
                this.context = context;
			}

			public CultureInfo GetCurrentLocale()
			{
				// Java writes locales as "pt_BR" while .NET expects "pt-BR"; a name .NET does not
				// recognize falls back to neutral English.
				var lang = Java.Util.Locale.Default.ToString().Replace("_", "-");
				CultureInfo res = null;

				try
				{
					res = new CultureInfo(lang);
				}
				catch (CultureNotFoundException)
				{
					res = new CultureInfo("en");
				}

				return res;
			}

			/// <summary>
			/// Produces the same file name that LoadLibrary resolves, e.g. "oi-runtime" becomes
			/// "liboi-runtime.so".
			/// </summary>
			public string PrepareLibName(string baseName)
			{
				return string.Format("lib{0}.so", baseName);
			}

			Typeface GetTypeface(string fontName) 
			{
				if (fontName == null)
					return Typeface.Default;
				return Typeface.Create(fontName, TypefaceStyle.Normal);
			}

			/// <summary>
			/// Uses a throwaway TextView with unspecified width and height specs, so text wraps
			/// only at explicit line breaks; fontSize is applied as raw pixels and the size
			/// returned is in pixels too.
			/// </summary>
			public Xamarin.Forms.Size MeasureText(string text, double fontSize, string fontName)
			{				
				var textView = new TextView(Android.App.Application.Context);
				textView.Typeface = this.GetTypeface(fontName);
				textView.SetText(text, TextView.BufferType.Normal);
				textView.SetTextSize(Android.Util.ComplexUnitType.Px, (float)fontSize);
				int widthSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
				int heightSpec = Android.Views.View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
				textView.Measure(widthSpec, heightSpec);
				return new Xamarin.Forms.Size(textView.MeasuredWidth, textView.MeasuredHeight);
			}
		}

		private static class DynamicLibrary
		{
			private const string DllName = "libdl.so";

			/// <summary>
			/// Asks the loader to resolve every symbol when the library opens instead of on first
			/// call.
			/// </summary>
			private const int RtldNow = 2; // for dlopen's flags

			[DllImport(DllName)]
			private static extern IntPtr dlopen(string FileName, int Flags = RtldNow);

			[DllImport(DllName)]
			public static extern IntPtr dlsym(IntPtr handle, string Symbol);

			[DllImport(DllName, EntryPoint = "dlclose")]
			public static extern bool Unload(IntPtr hLib);

			/// <summary>
			/// With name "foo" and folder "/data/x" this opens "/data/x/libfoo.so"; a blank folder
			/// passes just "libfoo.so" to dlopen's own search path, and a zero handle means the
			/// load failed.
			/// </summary>
			public static IntPtr Load(string DllName, string Folder)
			{
				string fileLibName = string.Format("lib{0}.so", DllName);
				string filePath = fileLibName;
				if (!string.IsNullOrWhiteSpace(Folder))
					filePath = System.IO.Path.Combine(Folder, fileLibName);
				IntPtr libPtr = dlopen(filePath);
				return libPtr;
			}
		}
	}
}
