// Stand-in for Mono.Android's core types that the Android head calls: the activity and its
// lifecycle, contexts, intents, the main looper (the app's main-thread loop), bundles, windows,
// text measuring, logging, Java's System/Math/Locale/Date/SimpleDateFormat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Library resource ids are final here, so there is nothing to update.</summary>
        public static void UpdateIdValues() { }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }
}

namespace Android.Content.Res
{
    public class Resources
    {
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Content
{
    public abstract class Context
    {
        public const string AlarmService = "alarm";

        public virtual Context ApplicationContext => Android.App.Application.Context;
        public virtual string PackageName => "com.wattconfigmx";
        public Android.Content.Res.Resources Resources => Android.App.Application.AppResources;

        public object GetSystemService(string name) =>
            name == AlarmService ? Android.App.AlarmManager.Instance : null;

        /// <summary>Delivers the intent to every receiver whose intent filter names its action
        /// (or to the receiver class the intent names), on the main looper.</summary>
        public void SendBroadcast(Intent intent) =>
            Android.OS.Looper.MainLooper.Post(() => Android.App.Application.DeliverBroadcast(this, intent));

        public void StartActivity(Intent intent) =>
            Android.OS.Looper.MainLooper.Post(() => Android.App.Application.RequestActivityStart(intent));
    }

    public class ContextWrapper : Context { }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ComponentName
    {
        public Type Class { get; }
        public ComponentName(Context context, Java.Lang.Class cls) { Class = cls.Type; }
    }

    public class Intent
    {
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public string Action { get; set; }
        /// <summary>The class the intent is sent to, or null for any receiver of the action.</summary>
        public Type Component { get; }

        public Intent(string action) { Action = action; }
        public Intent(Context context, Type type) { Component = type; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent PutExtra(string name, int[] value) { extras[name] = value; return this; }
        public int[] GetIntArrayExtra(string name) => extras.TryGetValue(name, out var v) ? v as int[] : null;
    }
}

namespace Android.App
{
    using Android.Content;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Activity : ContextWrapper
    {
        public Android.Views.Window Window { get; } = new Android.Views.Window();
        public int ThemeResId { get; private set; }

        public void SetTheme(int resId) { ThemeResId = resId; }

        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState) { }
        protected virtual void OnStart() { }

        /// <summary>What the system does to bring the activity up: create, then start.</summary>
        public void PerformCreateAndStart(Android.OS.Bundle savedInstanceState)
        {
            Application.Started = this;
            OnCreate(savedInstanceState);
            OnStart();
        }
    }

    /// <summary>The application object; also keeps the receivers and the activity the package
    /// declares, found from their attributes, the way the system reads them from the manifest.</summary>
    public class Application : ContextWrapper
    {
        static readonly Application app = new Application();
        internal static readonly Content.Res.Resources AppResources = new Content.Res.Resources();

        public static Context Context => app;
        public override Context ApplicationContext => app;

        /// <summary>The activity last started.</summary>
        public static Activity Started { get; internal set; }
        /// <summary>Raised when an intent asks to start an activity, e.g. a widget tap.</summary>
        public static event Action<Intent> ActivityStartRequested;

        static List<Type> receivers;

        static IEnumerable<Type> ReceiverTypes()
        {
            if (receivers == null)
            {
                receivers = new List<Type>();
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (asm.IsDynamic) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = Array.FindAll(e.Types, t => t != null); }
                    foreach (var t in types)
                        if (t.IsDefined(typeof(BroadcastReceiverAttribute), false) && typeof(BroadcastReceiver).IsAssignableFrom(t))
                            receivers.Add(t);
                }
            }
            return receivers;
        }

        internal static void DeliverBroadcast(Context sender, Intent intent)
        {
            foreach (var type in ReceiverTypes())
            {
                bool matches = intent.Component != null ? intent.Component == type : false;
                if (intent.Component == null)
                    foreach (IntentFilterAttribute filter in type.GetCustomAttributes(typeof(IntentFilterAttribute), false))
                        matches |= Array.IndexOf(filter.Actions, intent.Action) >= 0;
                // A new receiver object for each broadcast, as Android makes one.
                if (matches)
                    ((BroadcastReceiver)Activator.CreateInstance(type)).OnReceive(app, intent);
            }
        }

        internal static void RequestActivityStart(Intent intent) => ActivityStartRequested?.Invoke(intent);
    }
}

namespace Android.OS
{
    public class Bundle
    {
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public bool ContainsKey(string key) => ints.ContainsKey(key);
        public int GetInt(string key) => ints.TryGetValue(key, out var v) ? v : 0;
        public void PutInt(string key, int value) => ints[key] = value;
    }

    public static class SystemClock
    {
        static readonly System.Diagnostics.Stopwatch sinceStart = System.Diagnostics.Stopwatch.StartNew();
        public static long ElapsedRealtime() => sinceStart.ElapsedMilliseconds;
    }

    /// <summary>
    /// The main thread's message loop: posted and delayed actions run, in due order, on the
    /// thread that pumps it (the launcher's main thread, or a test).
    /// </summary>
    public class Looper
    {
        public static Looper MainLooper { get; } = new Looper();

        readonly object gate = new object();
        readonly List<(long due, long seq, Action action)> queue = new List<(long, long, Action)>();
        long seq;

        /// <summary>The thread now pumping the loop.</summary>
        public Thread Thread { get; private set; }

        public void Post(Action action, long delayMs = 0)
        {
            lock (gate)
            {
                queue.Add((SystemClock.ElapsedRealtime() + delayMs, seq++, action));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the due actions, waiting up to maxWait for one to become due.</summary>
        public void RunOnce(TimeSpan maxWait)
        {
            Thread = Thread.CurrentThread;
            var until = SystemClock.ElapsedRealtime() + (long)maxWait.TotalMilliseconds;
            var due = new List<Action>();
            lock (gate)
            {
                while (true)
                {
                    var now = SystemClock.ElapsedRealtime();
                    long next = long.MaxValue;
                    foreach (var e in queue) next = Math.Min(next, e.due);
                    if (next <= now || now >= until) break;
                    Monitor.Wait(gate, (int)(Math.Min(until, next) - now));
                }
                var ready = queue.FindAll(e => e.due <= SystemClock.ElapsedRealtime());
                ready.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.seq.CompareTo(b.seq));
                foreach (var e in ready) { queue.Remove(e); due.Add(e.action); }
            }
            // Every due action runs; the first failure is then thrown to the pumping code.
            System.Exception failure = null;
            foreach (var action in due)
            {
                try { action(); }
                catch (System.Exception e) { failure = failure ?? e; }
            }
            if (failure != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>Pumps until the condition holds; false when the timeout came first.</summary>
        public bool PumpUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (!condition())
            {
                if (DateTime.UtcNow >= end) return false;
                RunOnce(TimeSpan.FromMilliseconds(20));
            }
            return true;
        }

        public void Pump(TimeSpan time) => PumpUntil(() => false, time);
    }

    public class Handler
    {
        readonly Looper looper;
        public Handler(Looper looper) { this.looper = looper; }
        public bool Post(Action action) { looper.Post(action); return true; }
        public bool PostDelayed(Action action, long delayMillis) { looper.Post(action, delayMillis); return true; }
    }
}

namespace Android.Views
{
    public enum WindowFeatures { ActionBar = 8 }

    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }

    public class Window
    {
        public List<WindowFeatures> Features { get; } = new List<WindowFeatures>();
        public bool RequestFeature(WindowFeatures feature) { Features.Add(feature); return true; }
    }

    public class View
    {
        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }

        public int MeasuredWidth { get; protected set; }
        public int MeasuredHeight { get; protected set; }

        public virtual void Measure(int widthMeasureSpec, int heightMeasureSpec) { }
    }
}

namespace Android.Widget
{
    using Android.Views;

    /// <summary>Measures its text roughly: each character 0.55 of the text size wide, one line 1.3
    /// text sizes high; a width limit (exact or at most) wraps it onto more lines.</summary>
    public class TextView : View
    {
        public enum BufferType { Normal }

        string text = "";
        float textSizePx = 14;

        public TextView(Android.Content.Context context) { }

        public Android.Graphics.Typeface Typeface { get; set; }
        public void SetText(string text, BufferType type) { this.text = text ?? ""; }
        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) { textSizePx = size; }

        public override void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            double width = text.Length * textSizePx * 0.55, lineHeight = textSizePx * 1.3;
            int limit = widthMeasureSpec & 0x3FFFFFFF;
            int lines = 1;
            if ((widthMeasureSpec & ~0x3FFFFFFF) != 0 && limit > 0 && width > limit)
            {
                lines = (int)Math.Ceiling(width / limit);
                width = limit;
            }
            MeasuredWidth = (int)Math.Ceiling(width);
            MeasuredHeight = (int)Math.Ceiling(lineHeight * lines);
        }
    }
}

namespace Android.Util
{
    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class DisplayMetrics
    {
        public float Density { get; set; } = 2.0f;
        public float ScaledDensity { get; set; } = 2.0f;
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : unit == ComplexUnitType.Sp ? value * metrics.ScaledDensity : value;
    }

    /// <summary>Log lines go to standard error, or to the file $QUARERIA_LOG when set.</summary>
    public static class Log
    {
        static readonly string path = Environment.GetEnvironmentVariable("QUARERIA_LOG");
        static readonly object gate = new object();

        static readonly List<string> lines = new List<string>();

        /// <summary>The lines logged so far.</summary>
        public static string[] Lines { get { lock (gate) return lines.ToArray(); } }

        static int Write(string level, string tag, string msg)
        {
            var line = $"{level}/{tag}: {msg}";
            lock (gate)
            {
                lines.Add(line);
                if (path != null) File.AppendAllText(path, line + Environment.NewLine);
                else Console.Error.WriteLine(line);
            }
            return line.Length;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}

namespace Java.Interop
{
    /// <summary>Java.Interop's namespace as the Android head names it; nothing in it is called.</summary>
    public static class JniEnvironmentPlaceholder { }
}

namespace Java.Net
{
    /// <summary>Java.Net's namespace as the widget names it; nothing in it is called.</summary>
    public static class JavaNetPlaceholder { }
}

namespace Android.Net.Wifi
{
    /// <summary>Android.Net.Wifi's namespace as the widget names it; nothing in it is called.</summary>
    public static class WifiPlaceholder { }
}

namespace Com.Android.DeskClock
{
    /// <summary>The DeskClock binding's namespace as MainActivity names it; nothing in it is called.</summary>
    public static class DeskClockPlaceholder { }
}

namespace Com.ViewPagerIndicator
{
    /// <summary>The ViewPagerIndicator binding's namespace as MainActivity names it; nothing in it is called.</summary>
    public static class ViewPagerIndicatorPlaceholder { }
}

namespace Java.Lang
{
    public class Exception : System.Exception
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }

    public class Class
    {
        public Type Type { get; }
        Class(Type type) { Type = type; }
        public static Class FromType(Type type) => new Class(type);
    }

    public static class Math
    {
        public static double Max(double a, double b) => System.Math.Max(a, b);
        public static long Round(double a) => (long)System.Math.Floor(a + 0.5);
    }

    public static class JavaSystem
    {
        /// <summary>Loads lib{name}.so from the program's folder.</summary>
        public static void LoadLibrary(string libName) =>
            NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "lib" + libName + ".so"));
    }
}

namespace Java.Util
{
    public class Locale
    {
        readonly CultureInfo culture;
        public Locale(string name) { culture = new CultureInfo(name.Replace('_', '-')); }

        /// <summary>Starts as the process's culture (en_US when it is the invariant one).</summary>
        public static Locale Default { get; set; } =
            new Locale(CultureInfo.CurrentCulture.Name == "" ? "en_US" : CultureInfo.CurrentCulture.Name);

        public CultureInfo Culture => culture;
        public override string ToString() => culture.Name.Replace('-', '_');
    }

    public class Date
    {
        public DateTime Time { get; } = DateTime.Now;
    }
}

namespace Java.Text
{
    public abstract class DateFormat
    {
        public abstract string Format(Java.Util.Date date);
    }

    /// <summary>Handles the pattern letters the widget uses: E (short day name), HH, mm.</summary>
    public class SimpleDateFormat : DateFormat
    {
        readonly string pattern;
        readonly Java.Util.Locale locale;

        public SimpleDateFormat(string pattern, Java.Util.Locale locale) { this.pattern = pattern; this.locale = locale; }

        public override string Format(Java.Util.Date date) =>
            date.Time.ToString(pattern.Replace("E", "ddd"), locale.Culture);
    }
}
