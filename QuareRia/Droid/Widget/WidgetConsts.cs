/*
 * Collects the log tag and the broadcast action names used by the widget receivers. The wakeup
 * action must be the same in the alarm's intent and in AlarmReceiver's filter, or alarms are never
 * delivered.
 */
namespace QuareRia.Droid.Widget
{
    public static class WidgetConsts
    {
        public const string DebugTag = "com.wattconfigmx.WIDGET";
        public const string ActionWidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";
        public const string ActionWidgetEnabled = "android.appwidget.action.APPWIDGET_ENABLED";
        public const string ActionWidgetDisabled = "android.appwidget.action.APPWIDGET_DISABLED";
        public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
        public const string ActionWakeup = "com.wattconfigmx.WIDGET_WAKEUP";
    }
}
