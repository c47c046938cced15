// Stand-in for Mono.Android's home-screen widget and alarm types that the widget calls: receiver
// attributes, AppWidgetProvider's dispatch of the widget broadcasts, AppWidgetManager (the placed
// widgets and their views), RemoteViews, PendingIntent and AlarmManager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public string[] Actions { get; }
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public string Name { get; }
        public string Resource { get; set; }
        public MetaDataAttribute(string name) { Name = name; }
    }

    [Flags]
    public enum PendingIntentFlags { CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000 }

    public class PendingIntent
    {
        readonly Context context;
        readonly bool broadcast;
        public Intent Intent { get; }
        public int RequestCode { get; }

        PendingIntent(Context context, int requestCode, Intent intent, bool broadcast)
        {
            this.context = context; RequestCode = requestCode; Intent = intent; this.broadcast = broadcast;
        }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, true);

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) =>
            new PendingIntent(context, requestCode, intent, false);

        /// <summary>Sends the broadcast, or starts the activity, the intent describes.</summary>
        public void Send()
        {
            if (broadcast) context.SendBroadcast(Intent);
            else context.StartActivity(Intent);
        }

        /// <summary>Same target, action and request code: Android's test for "the same" pending intent.</summary>
        internal string Key => $"{broadcast}|{Intent.Component}|{Intent.Action}|{RequestCode}";
    }

    public enum AlarmType { ElapsedRealtimeWakeup = 2, ElapsedRealtime = 3 }

    /// <summary>Repeating alarms on the elapsed-time clock; each fire sends its pending intent. An
    /// alarm set with the same pending intent replaces the earlier one.</summary>
    public class AlarmManager
    {
        internal static AlarmManager Instance { get; } = new AlarmManager();
        readonly Dictionary<string, System.Threading.Timer> alarms = new Dictionary<string, System.Threading.Timer>();

        public void SetRepeating(AlarmType type, long triggerAtMillis, long intervalMillis, PendingIntent operation)
        {
            lock (alarms)
            {
                if (alarms.TryGetValue(operation.Key, out var old)) old.Dispose();
                var due = Math.Max(0, triggerAtMillis - Android.OS.SystemClock.ElapsedRealtime());
                alarms[operation.Key] = new System.Threading.Timer(_ => operation.Send(), null, due, intervalMillis);
            }
        }

        /// <summary>Removes the alarm set with the same pending intent.</summary>
        public void Cancel(PendingIntent operation)
        {
            lock (alarms)
                if (alarms.Remove(operation.Key, out var old)) old.Dispose();
        }

        /// <summary>How many alarms are set.</summary>
        public int Count { get { lock (alarms) return alarms.Count; } }
    }
}

namespace Android.Widget
{
    /// <summary>What a placed widget's view shows.</summary>
    public class RemoteViewState
    {
        public string Text;
        public Android.Graphics.Color? TextColor;
        public Android.Graphics.Bitmap Bitmap;
        public Android.App.PendingIntent Click;
    }

    /// <summary>The changes for the views of one layout, applied when the widget is updated.</summary>
    public class RemoteViews
    {
        public string PackageName { get; }
        public int LayoutId { get; }
        internal readonly List<Action<Dictionary<int, RemoteViewState>>> Actions = new List<Action<Dictionary<int, RemoteViewState>>>();

        public RemoteViews(string packageName, int layoutId) { PackageName = packageName; LayoutId = layoutId; }

        void Add(int viewId, Action<RemoteViewState> change) =>
            Actions.Add(views => change(views.TryGetValue(viewId, out var v) ? v : views[viewId] = new RemoteViewState()));

        public void SetTextViewText(int viewId, string text) => Add(viewId, v => v.Text = text);
        public void SetTextColor(int viewId, Android.Graphics.Color color) => Add(viewId, v => v.TextColor = color);
        public void SetImageViewBitmap(int viewId, Android.Graphics.Bitmap bitmap) => Add(viewId, v => v.Bitmap = bitmap);
        public void SetOnClickPendingIntent(int viewId, Android.App.PendingIntent pendingIntent) => Add(viewId, v => v.Click = pendingIntent);
    }
}

namespace Android.Appwidget
{
    using Android.Widget;

    /// <summary>The placed widgets: ids per provider class, and the state of each one's views.</summary>
    public class AppWidgetManager
    {
        public const string OptionAppwidgetMinHeight = "appWidgetMinHeight";
        public const string OptionAppwidgetMaxHeight = "appWidgetMaxHeight";
        public const string ExtraAppwidgetIds = "appWidgetIds";

        static readonly AppWidgetManager instance = new AppWidgetManager();
        readonly Dictionary<int, Type> providers = new Dictionary<int, Type>();
        readonly Dictionary<int, Dictionary<int, RemoteViewState>> views = new Dictionary<int, Dictionary<int, RemoteViewState>>();
        int nextId = 1;

        public static AppWidgetManager GetInstance(Context context) => instance;

        public int[] GetAppWidgetIds(ComponentName provider) =>
            providers.Where(p => p.Value == provider.Class).Select(p => p.Key).ToArray();

        /// <summary>Applies the changes onto the views the widget shows, as a host reapplies them
        /// to the views it already has.</summary>
        public void UpdateAppWidget(int[] appWidgetIds, RemoteViews remoteViews)
        {
            foreach (var appWidgetId in appWidgetIds)
            {
                if (!views.TryGetValue(appWidgetId, out var state)) continue;
                foreach (var action in remoteViews.Actions) action(state);
            }
        }

        /// <summary>The views of a placed widget, by view id.</summary>
        public IReadOnlyDictionary<int, RemoteViewState> GetViews(int appWidgetId) => views[appWidgetId];

        /// <summary>Places a widget of the provider, as the home screen does: the enabled broadcast
        /// for its first widget, then the update broadcast for the new id.</summary>
        public int Place(Context context, Type provider)
        {
            int id = nextId++;
            bool first = GetAppWidgetIds(new ComponentName(context, Java.Lang.Class.FromType(provider))).Length == 0;
            providers[id] = provider;
            views[id] = new Dictionary<int, RemoteViewState>();
            if (first)
                context.SendBroadcast(new Intent(context, provider).SetAction("android.appwidget.action.APPWIDGET_ENABLED"));
            context.SendBroadcast(new Intent(context, provider).SetAction("android.appwidget.action.APPWIDGET_UPDATE").PutExtra(ExtraAppwidgetIds, new[] { id }));
            return id;
        }

        /// <summary>Removes a placed widget; the disabled broadcast follows when it was the last one.</summary>
        public void Remove(Context context, int appWidgetId)
        {
            if (!providers.TryGetValue(appWidgetId, out var provider)) return;
            providers.Remove(appWidgetId);
            views.Remove(appWidgetId);
            if (GetAppWidgetIds(new ComponentName(context, Java.Lang.Class.FromType(provider))).Length == 0)
                context.SendBroadcast(new Intent(context, provider).SetAction("android.appwidget.action.APPWIDGET_DISABLED"));
        }
    }

    /// <summary>Turns the widget broadcasts into calls of OnUpdate, OnEnabled and OnDisabled.</summary>
    public class AppWidgetProvider : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            switch (intent.Action)
            {
                case "android.appwidget.action.APPWIDGET_UPDATE":
                    var ids = intent.GetIntArrayExtra(AppWidgetManager.ExtraAppwidgetIds);
                    if (ids != null && ids.Length > 0)
                        OnUpdate(context, AppWidgetManager.GetInstance(context), ids);
                    break;
                case "android.appwidget.action.APPWIDGET_ENABLED":
                    OnEnabled(context);
                    break;
                case "android.appwidget.action.APPWIDGET_DISABLED":
                    OnDisabled(context);
                    break;
            }
        }

        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }
        public virtual void OnEnabled(Context context) { }
        public virtual void OnDisabled(Context context) { }
        public virtual void OnAppWidgetOptionsChanged(Context context, AppWidgetManager appWidgetManager, int appWidgetId, Android.OS.Bundle newOptions) { }
    }
}
