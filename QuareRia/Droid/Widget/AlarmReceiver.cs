/*
 * Reacts to the wakeup alarm and to locale-change broadcasts by asking the widget provider for a
 * fresh update through StatsWidgetProvider.UpdateAppWidget. A wakeup forces that update only when
 * the provider's static timer is null. A locale change always forces it, so the captions are
 * rebuilt from the localised resources.
 */
using System;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Net.Wifi;
using Android.OS;
using Android.Util;
using Android.Widget;
using Java.Net;
using QuareRia.Runtime;

namespace QuareRia.Droid.Widget
{
    [BroadcastReceiver]
    [IntentFilter(new[] { WidgetConsts.ActionWakeup })]
    [IntentFilter(new[] { WidgetConsts.ActionLocaleChanged })]
    public class AlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action.Equals(WidgetConsts.ActionWakeup))
            {
                Log.Debug(WidgetConsts.DebugTag, "Wakeup alarm called");

                // The timer is a static field, so it is null in any process where OnUpdate has not
                // yet created it.
                if (StatsWidgetProvider.widgetTimer == null)
                {
                    Log.Debug(WidgetConsts.DebugTag, "Widget updating does not run, enforcing update...");
                    StatsWidgetProvider.UpdateAppWidget(context);
                }
                else
                {
                    Log.Debug(WidgetConsts.DebugTag, "Widget updating runs, no action needed");
                }
            }
            else if (intent.Action.Equals(WidgetConsts.ActionLocaleChanged))
            {
                Log.Debug(WidgetConsts.DebugTag, "Android locale changed, enforcing update...");
                StatsWidgetProvider.UpdateAppWidget(context);
            }
        }
    }
}
