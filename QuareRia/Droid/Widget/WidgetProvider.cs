/*
 * Drives a home-screen widget that shows the day's energy statistics. OnUpdate pushes captions and
 * cached values, connects the communication manager, and starts two refresh sources: a 5-second
 * in-process timer and a 60-second wakeup alarm. Each timer tick rebuilds the views on the main
 * looper. The alarm only forces a new OnUpdate through AlarmReceiver when the timer is missing.
 * The timer, the first-update flag and the last status line are static, so they outlive the
 * provider instances that Android creates for each broadcast. OnDisabled stops the timer, cancels
 * the alarm and resets the first-update flag.
 */
using System;
using Android.Appwidget;
using Android.App;
using Android.Content;
using Android.Widget;
using System.Timers;
using Android.OS;
using Android.Graphics;
using Android.Util;
using OI_Runtime;
using Plugin.Settings;
using QuareRia.Runtime;
using QuareRia.Views;
using Java.Text;
using Debug = System.Diagnostics.Debug;
using FormsColor = Xamarin.Forms.Color;
using Java.Lang;
using Java.Util;
using ResourceLib;
using QuareRia.Utils;

namespace QuareRia.Droid.Widget
{
    /// <summary>
    /// The receiver handles the widget update, enabled and disabled broadcasts; the widget's
    /// provider settings come from the stats_widget_info XML resource.
    /// </summary>
    [BroadcastReceiver(Label = "WATTconfig Mx")]
    [IntentFilter(new string[] {WidgetConsts.ActionWidgetUpdate})]
    [IntentFilter(new string[] {WidgetConsts.ActionWidgetEnabled})]
    [IntentFilter(new string[] {WidgetConsts.ActionWidgetDisabled})]
    [MetaData("android.appwidget.provider", Resource = "@xml/stats_widget_info")]
    public class StatsWidgetProvider : AppWidgetProvider
    {
        // A null value means no periodic refresh has been set up in this process, and
        // AlarmReceiver checks exactly that. Once created, the timer is reused; OnDisabled only
        // disables it and never sets it back to null.
        public static System.Timers.Timer widgetTimer = null;

        // Alarm period in seconds; it is multiplied by 1000 because AlarmManager takes
        // milliseconds.
        private const int DebugUpdatePeriodSec = 60;

        // Read once when the class loads, so a later change of the device locale does not alter
        // the timestamp format.
        static Locale locale = Locale.Default;
        // Abbreviated weekday plus 24-hour time, e.g. a Tuesday at 14:05 gives "Tue 14:05" in an
        // English locale.
        DateFormat dateFormat = new SimpleDateFormat("E HH:mm", locale);
        
        // Stays true until an OnUpdate runs through without exception, and becomes true again in
        // OnDisabled. While it is true, SetLabels writes the no-data message into the status line.
        private static bool firstUpdate = true;
        // Last status text built from received data. It is reused with the updating note while no
        // new data arrives; an empty value means nothing has been shown yet.
        private static string statusLine = "";

        // Recomputed by UpdateCharts before any drawing, and read by DrawSlice and DrawBars, so
        // those two must run after it.
        private int chartSizePx;
        private const int ChartBitmapSizeDp = 200;
        // One brush shared by all slices and bars; its colour is set again before each shape is
        // drawn.
        private Paint chartPaint = new Paint {AntiAlias = true};

        // Shows whatever data is already cached, then sets up communication and both refresh
        // sources. Only Java exceptions are caught. After one is caught, the remaining setup is
        // skipped but the base call still runs.
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            Log.Debug(WidgetConsts.DebugTag, "Updating the widget");

            try
            {
                // Whether the app itself is running is only logged here and changes nothing that
                // follows.
                if (App.IsRunning)
                {
                    Log.Debug(WidgetConsts.DebugTag, "Application runs");
                }
                else
                {
                    Log.Debug(WidgetConsts.DebugTag, "Application does not run");
                }

                // SetLabels and UpdateWidgetViews fill this same RemoteViews and each pushes it,
                // so the second push carries both the captions and the values.
                var views = new RemoteViews(context.PackageName, Resource.Layout.stats_widget);

                SetLabels(views, appWidgetManager, appWidgetIds); 
                UpdateWidgetViews(App.DataItems, views, appWidgetManager, appWidgetIds);

                // The runtime library is initialised before the communication manager is set up;
                // the manager can still be null afterwards, which the check below handles.
                MainActivity.InitRuntimeLibrary();
                App.InitializeCommManager(new MainActivity.AndroidPlatformServices(null));
                if (App.commManager != null)
                {
                    App.commManager.OnMessage += (code, msg) =>
                    {
                        Log.Debug(WidgetConsts.DebugTag, "Msg: " + code.ToString() + ": " + msg);
                    };
                    App.commManager.OnProgress += (code, value, msg) =>
                    {
                        Log.Debug(WidgetConsts.DebugTag, "Msg: " + code.ToString() + ": " + msg + ": " + value.ToString());
                    };
                    // Assigned rather than added, so it replaces any earlier update handler;
                    // OnDisabled clears it again.
                    App.commManager.OnUpdateAsync = OnCommUpdateHandler;
                }
                App.Connect();

                // enable periodical widget updates
                if (widgetTimer == null)
                {
                    // The Elapsed event of System.Timers.Timer fires on a thread-pool thread,
                    // which is why OnTimedEvent posts its view work to the main looper.
                    widgetTimer = new System.Timers.Timer();
                    widgetTimer.Interval = 5 * 1000;
                    widgetTimer.Elapsed += OnTimedEvent;
                }
                // Runs on every update, so it also restarts a timer that OnDisabled had stopped.
                widgetTimer.Enabled = true;

                // enable alarm to wake up device periodically
                AlarmManager alarms = (AlarmManager)context.GetSystemService(Context.AlarmService);
                // CancelCurrent discards any existing matching pending intent and creates a new
                // one for the repeating alarm below.
                PendingIntent alarmIntent = WakeupIntent(context, PendingIntentFlags.CancelCurrent);
                // First fires at once, then every 60 seconds of elapsed time, waking a sleeping
                // device.
                alarms.SetRepeating(AlarmType.ElapsedRealtimeWakeup, SystemClock.ElapsedRealtime(), DebugUpdatePeriodSec * 1000, alarmIntent);

                // Reached only when nothing above threw, so a failed first update still shows the
                // no-data message on the next attempt.
                firstUpdate = false;
            }
            catch (Java.Lang.Exception e)
            {
                Log.Error(WidgetConsts.DebugTag, "Exception: " + e.Message);
            }

            base.OnUpdate(context, appWidgetManager, appWidgetIds);
        }
        
        // Only logs; all setup happens in OnUpdate.
        public override void OnEnabled(Context context)
        {
            Log.Debug(WidgetConsts.DebugTag, "Enabling the widget");
            base.OnEnabled(context);
        }
        
        // Called when the last widget instance is removed. The connection is dropped only when the
        // app itself is not initialised, so the app can keep using it.
        public override void OnDisabled(Context context)
        {
            Log.Debug(WidgetConsts.DebugTag, "Disabling the widget");

            if (widgetTimer != null)
            {
                Log.Debug(WidgetConsts.DebugTag, "Stopping timer");
                // Disabled but kept, so the next OnUpdate re-enables this same timer.
                widgetTimer.Enabled = false;
            }
            else
            {
                Log.Debug(WidgetConsts.DebugTag, "Timer is null");
            }

            // keep the communication if required for other tasks
            if (!App.IsInitialized)
            {
                App.Disconnect();
            }

            if (App.commManager != null)
            {
                // Clearing the handler stops OnCommUpdateHandler from scheduling further
                // UpdateOnce calls.
                App.commManager.OnUpdateAsync = null;
            }

            // stop the wakeup alarm that OnUpdate set
            ((AlarmManager)context.GetSystemService(Context.AlarmService)).Cancel(WakeupIntent(context, PendingIntentFlags.UpdateCurrent));

            // The next enable then starts again with the no-data message.
            firstUpdate = true; // restart first update stuff
            base.OnDisabled(context);
        }

        // The wakeup broadcast to AlarmReceiver; OnDisabled cancels the alarm with an equal one.
        private static PendingIntent WakeupIntent(Context context, PendingIntentFlags flags)
        {
            // The receiver class, the action and request code 0 are what make the two pending
            // intents match; extras would not count in that match.
            Intent intent = new Intent(context, typeof(AlarmReceiver));
            intent.SetAction(WidgetConsts.ActionWakeup);
            return PendingIntent.GetBroadcast(context, 0, intent, flags);
        }

        // Only logs the height range it is given. The base method is called only when the options
        // include a maximum height, and the layout does not change with size.
        public override void OnAppWidgetOptionsChanged(Context context, AppWidgetManager appWidgetManager, int appWidgetId, Bundle newOptions)
        {
            if (newOptions != null && newOptions.ContainsKey(AppWidgetManager.OptionAppwidgetMaxHeight))
            {
                int minHeight = newOptions.GetInt(AppWidgetManager.OptionAppwidgetMinHeight);
                int maxHeight = newOptions.GetInt(AppWidgetManager.OptionAppwidgetMaxHeight);
                base.OnAppWidgetOptionsChanged(context, appWidgetManager, appWidgetId, newOptions);
                Log.Debug(WidgetConsts.DebugTag, "height min: " + minHeight + ", max: " + maxHeight);
            }
        }

        // Runs UpdateOnce on the main looper. The null check happens when the posted action runs,
        // because the manager may have been cleared since it was posted.
        private void OnCommUpdateHandler()
        {
            new Handler(Looper.MainLooper).Post(() =>
            {
                if (App.commManager != null)
                {
                    App.commManager.UpdateOnce();
                }
            });
        }

        // A timer tick has no widget ids of its own, so it looks up every current instance of this
        // provider and builds fresh views. The inner try is needed because the outer one only
        // covers posting the action, not running it.
        void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            try
            {
                Log.Debug(WidgetConsts.DebugTag, "Updating status...");

                new Handler(Looper.MainLooper).Post(() =>
                {
                    try
                    {
                        var views = new RemoteViews(Android.App.Application.Context.PackageName, Resource.Layout.stats_widget);

                        AppWidgetManager manager = AppWidgetManager.GetInstance(Android.App.Application.Context);
                        ComponentName iface = new ComponentName(Android.App.Application.Context, Java.Lang.Class.FromType(typeof(StatsWidgetProvider)));
                        var appWidgetIds = manager.GetAppWidgetIds(iface);

                        UpdateWidgetViews(App.DataItems, views, manager, appWidgetIds);
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        Log.Error(WidgetConsts.DebugTag, "Exception: " + ex.Message);
                    }
                });
            }
            catch (Java.Lang.Exception ex)
            {
                Log.Error(WidgetConsts.DebugTag, "Exception: " + ex.Message);
            }
        }

        // Broadcasts the standard update action to this provider, carrying the ids of all its
        // widgets. The base AppWidgetProvider reads these ids from the "appWidgetIds" extra and
        // calls OnUpdate only when the array is not empty; with no widgets placed, nothing
        // happens.
        public static void UpdateAppWidget(Context context)
        {
            Intent i = new Intent(context, typeof(StatsWidgetProvider));
            i.SetAction(WidgetConsts.ActionWidgetUpdate);

            AppWidgetManager manager = AppWidgetManager.GetInstance(context);
            ComponentName iface = new ComponentName(context, Java.Lang.Class.FromType(typeof(StatsWidgetProvider)));
            int[] appWidgetIds = manager.GetAppWidgetIds(iface);
            i.PutExtra("appWidgetIds", appWidgetIds);

            context.SendBroadcast(i);
        }
        
        // Writes the localised captions and the tap action, then pushes the views. It does nothing
        // when there are no widget ids.
        private void SetLabels(RemoteViews views, AppWidgetManager manager, int[] appWidgetIds)
        {
            if (appWidgetIds.Length > 0)
            {
                views.SetTextViewText(Resource.Id.stat_surplus_label, Loc.stat_surplus);
                views.SetTextViewText(Resource.Id.stat_cons_ht_label, Loc.stat_cons_ht);
                views.SetTextViewText(Resource.Id.stat_cons_lt_label, Loc.stat_cons_lt);
                views.SetTextViewText(Resource.Id.stat_prod_label, Loc.stat_prod);
                views.SetTextViewText(Resource.Id.stat_cons_self_label, Loc.stat_cons_self);

                if (firstUpdate)
                {
                    views.SetTextViewText(Resource.Id.stat_update, Strings.MsgNoWidgetData);
                }

                // Register an onClickListener to start application
                Intent intent = new Intent(Android.App.Application.Context, typeof(MainActivity));
                // Request code 0 with UpdateCurrent reuses one pending intent across updates;
                // tapping the widget title opens MainActivity.
                PendingIntent pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, 0, intent, PendingIntentFlags.UpdateCurrent);
                views.SetOnClickPendingIntent(Resource.Id.widget_title, pendingIntent);

                // Tell the AppWidgetManager to perform an update on the current app widgets
                manager.UpdateAppWidget(appWidgetIds, views);
            }
        }

        // Fills the status line and, once data has been received, the values and the chart, then
        // pushes the views. The status has three cases. With data received, it shows the timestamp
        // and IP. With no new data but an earlier status, it shows that status plus the updating
        // note. Otherwise it shows the no-data message.
        private void UpdateWidgetViews(DataItems items, RemoteViews views, AppWidgetManager manager, int[] appWidgetIds)
        {
            if (appWidgetIds.Length > 0)
            {
                var ip = CrossSettings.Current.GetIpAddress();
                string status = "";
                // When no IP address is configured, the status and the values are left as they
                // are, but the views are still pushed below.
                if (ip != System.Net.IPAddress.None)
                {
                    if (App.DataReceived)
                    {
                        Log.Debug(WidgetConsts.DebugTag, "Updating values...");

                        statusLine = dateFormat.Format(new Date()) + " - " + ip.ToString();
                        status = statusLine;

                        if (items != null)
                        {
                            // Index Consts.PhaseCount, which is 3, is the entry after the three
                            // phase entries at indices 0 to 2.
                            var phase = items.StatDayPhase[Consts.PhaseCount];
                            SetTextView(views, Resource.Id.stat_surplus_value, phase.Surplus.GetValueFinal(), Views.Utils.ColorStatsSurplus);
                            SetTextView(views, Resource.Id.stat_cons_ht_value, phase.ConsumptionHT.GetValueFinal(), Views.Utils.ColorStatsConsHT);
                            SetTextView(views, Resource.Id.stat_cons_lt_value, phase.ConsumptionLT.GetValueFinal(), Views.Utils.ColorStatsConsLT);
                            SetTextView(views, Resource.Id.stat_prod_value, phase.Produced.GetValueFinal(), Views.Utils.ColorStatsProduced);
#pragma warning disable 618
                            SetTextView(views, Resource.Id.stat_cons_self_value, phase.SelfConsumption, Views.Utils.ColorStatsConsSelf);
#pragma warning restore 618
                            UpdateCharts(views, phase);
                        }
                    }
                    else if (statusLine != "")
                    {
                        status = statusLine + " (" + Strings.MsgUpdatingData + ")";
                    }
                    else
                    {
                        status = Strings.MsgNoWidgetData;
                    }
                    views.SetTextViewText(Resource.Id.stat_update, status);
                }

                manager.UpdateAppWidget(appWidgetIds, views);
            }
        }

        // Shows the value with two decimals and the localised unit, e.g. 3.456 becomes "3.46". The
        // colour falls back to the default when the value, cut to hundredths, is zero: 0.009 gives
        // (int)0.9 = 0, and so does -0.009, while 0.01 keeps the indication colour.
        private void SetTextView(RemoteViews views, int viewId, double value, FormsColor indicationColor)
        {
            string strValue = $"{value:0.00} " + Loc.kwh; 
            views.SetTextViewText(viewId, strValue);

            var color = indicationColor;
            if ((int)(value * 100) == 0)
            {
                color = Binding.ColorValueDefault;
            }
            views.SetTextColor(viewId, color.ToAndroidColor());
        }

        private void UpdateCharts(RemoteViews views, DataItems.PhaseStat phase)
        {
            // Converts 200 dp to pixels for the screen density, e.g. 400 px at density 2.
            chartSizePx = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, ChartBitmapSizeDp, Android.App.Application.Context.Resources.DisplayMetrics);
            
            // The bitmap is 1.25 chart sizes wide, e.g. 500 by 400 px: the pie fills the left
            // square and the bars use the strip on its right.
            var bitmap = Bitmap.CreateBitmap((chartSizePx + chartSizePx/4), chartSizePx, Bitmap.Config.Argb8888);
            var canvas = new Android.Graphics.Canvas(bitmap);

            // Each sweep is a value times 360 / ConsumptionSum. For example, parts 2, 1 and 1 with
            // a sum of 4 give a ratio of 90 and sweeps of 180, 90 and 90 degrees. The slices fill
            // the circle only when the three parts add up to that sum.
            double ratio = 360 / phase.ConsumptionSum;
            double start = 0;
            
            DrawSlice(canvas, phase.ConsumptionLT.GetValueFinal() * ratio, ref start, Views.Utils.ColorStatsConsLT);
            DrawSlice(canvas, phase.ConsumptionHT.GetValueFinal() * ratio, ref start, Views.Utils.ColorStatsConsHT);
#pragma warning disable 618
            DrawSlice(canvas, phase.SelfConsumption * ratio, ref start, Views.Utils.ColorStatsConsSelf);
#pragma warning restore 618
            DrawBars(canvas, phase.Produced.GetValueFinal(), phase.Surplus.GetValueFinal());

            views.SetImageViewBitmap(Resource.Id.stat_graph, bitmap);
        }
        
        // Draws one wedge from the running angle, then advances the angle by the sweep. Successive
        // calls therefore lay the slices end to end, clockwise from the three o'clock direction,
        // as Canvas.DrawArc measures angles.
        private void DrawSlice(Android.Graphics.Canvas canvas, double value, ref double start, FormsColor color)
        {
            chartPaint.Color = color.ToAndroidColor();
            canvas.DrawArc(new RectF(0, 0, chartSizePx, chartSizePx), (float)start, (float)value, true, chartPaint);
            start += value;
        }

        // Draws two bars, produced and surplus, scaled so the larger one reaches full chart
        // height. Surplus is multiplied by 10 first, so it is drawn at ten times the scale of
        // produced. For example, produced 5 and surplus 1 become 5 and 10; with a 400 px chart the
        // ratio is 40, so the produced bar is half height and the surplus bar is full height.
        private void DrawBars(Android.Graphics.Canvas canvas, double produced, double surplus)
        {
            // Bars are 9% of the chart size wide with a 3% gap, starting 4% right of the pie: at
            // 400 px they span x 416 to 452 and x 464 to 500.
            var start = chartSizePx * 1.04f;
            surplus *= 10;
            var maxValue = Java.Lang.Math.Max(produced, surplus);
            var ratio = chartSizePx / maxValue;

            chartPaint.Color = Views.Utils.ColorStatsProduced.ToAndroidColor();
            canvas.DrawRect(start, (float)(chartSizePx - produced * ratio), start + chartSizePx*0.09f, chartSizePx, chartPaint);
            start += chartSizePx * 0.12f;
            
            chartPaint.Color = Views.Utils.ColorStatsSurplus.ToAndroidColor();
            canvas.DrawRect(start, (float)(chartSizePx - surplus * ratio), start + chartSizePx * 0.09f, chartSizePx, chartPaint);
        }
    }

    static class Extensions
    {
        /// <summary>
        /// Scales each channel from the 0 to 1 range to 0 to 255 with rounding, e.g. 0.5 gives
        /// 127.5, which Math.round turns into 128.
        /// </summary>
        public static Android.Graphics.Color ToAndroidColor(this FormsColor color)
        {
            return Android.Graphics.Color.Argb(
                (int)Java.Lang.Math.Round(color.A * 255.0),
                (int)Java.Lang.Math.Round(color.R * 255.0),
                (int)Java.Lang.Math.Round(color.G * 255.0),
                (int)Java.Lang.Math.Round(color.B * 255.0));
        }
    }
}
