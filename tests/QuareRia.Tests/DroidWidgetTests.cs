/*
 * Exercises the home-screen statistics widget and its wakeup alarm through the simulated phone
 * that DroidApp drives, checking values, colours, the drawn chart, the refresh timer, taps, locale
 * changes and the status-line branches. Each test gets a widget added and loaded in the
 * constructor and removed again in Dispose, so tests start from the same data. View reads a widget
 * view's state by name, and the helpers send broadcasts or set private widget state by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using Android.Content;
using Android.Util;
using Plugin.Settings;
using QuareRia.Droid;
using QuareRia.Droid.Widget;
using ResourceLib;
using Xunit;

namespace QuareRia.Tests
{
    /// <summary>The home-screen widget and its alarm receiver, as the Android stand-in delivers
    /// their broadcasts, against the app DroidApp runs.</summary>
    [Collection("Droid")]
    public class DroidWidgetTests : IDisposable
    {
        readonly DroidApp app;

        /// <summary>
        /// Adds the widget and waits until the production value shows its loaded total, so every
        /// test starts with data already drawn.
        /// </summary>
        public DroidWidgetTests(DroidApp app)
        {
            this.app = app;
            app.Phone.WidgetAdd();
            Assert.True(app.Until(() => View("stat_prod_value")?.Text == "10.05 kWh"));
        }

        public void Dispose()
        {
            // Removal comes first so the widget's timer and update callback are released before
            // the app is restored for the next test.
            app.Phone.WidgetRemove();
            app.Pump(0.1);
            // The locale test switches to de_DE, so the default locale is put back here for the
            // tests that follow.
            Java.Util.Locale.Default = new Java.Util.Locale("en_US");
            app.Restore();
        }

        /// <summary>
        /// Returns null while no widget exists, which lets the constructor's wait use ?. before the
        /// first views appear.
        /// </summary>
        Android.Widget.RemoteViewState View(string name) =>
            app.Phone.WidgetId == 0 ? null : app.Phone.WidgetViews().FirstOrDefault(v => v.Name == name).State;

        string Colour(string name) => View(name).TextColor.ToString();

        static void Broadcast(string action) => Android.App.Application.Context.SendBroadcast(new Intent(action));

        /// <summary>
        /// Writes the provider's private static statusLine by reflection, so a test can clear the
        /// last status before an update.
        /// </summary>
        static void SetStatusLine(string text) =>
            typeof(StatsWidgetProvider).GetField("statusLine", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, text);

        [Fact]
        public void WidgetShowsTodaysTotalsInTheirColoursWithTheDrawnChart()
        {
            Assert.Equal(Loc.stat_surplus, View("stat_surplus_label").Text);
            Assert.Equal("3.75 kWh", View("stat_surplus_value").Text);
            Assert.Equal("#FFFF8000", Colour("stat_surplus_value"));
            Assert.Equal("4.15 kWh", View("stat_cons_ht_value").Text);
            Assert.Equal("#FFC00000", Colour("stat_cons_ht_value"));
            Assert.Equal("5.15 kWh", View("stat_cons_lt_value").Text);
            Assert.Equal("#FF800080", Colour("stat_prod_value"));
            Assert.Equal("6.30 kWh", View("stat_cons_self_value").Text);
            // The update line is expected to end with the loopback address the app is connected
            // to.
            Assert.Matches(@"^\w+ \d\d:\d\d - 127\.0\.0\.1$", View("stat_update").Text);

            // 200 dp at density 2: a 400 px pie from 3 o'clock clockwise (LT, HT, self), then the bars
            var chart = View("stat_graph").Bitmap;
            // The 400 px square pie plus 100 px to its right for the bars gives the 500 by 400
            // bitmap.
            Assert.Equal((500, 400), (chart.Width, chart.Height));
            Assert.Equal("#FF0080FF", chart.GetPixel(250, 286).ToString());
            Assert.Equal("#FFC00000", chart.GetPixel(103, 226).ToString());
            Assert.Equal("#FF008000", chart.GetPixel(234, 106).ToString());
            Assert.Equal("#FF800080", chart.GetPixel(430, 390).ToString());
            Assert.Equal("#FFFF8000", chart.GetPixel(480, 10).ToString());
            // A point right of the pie and below the bars must stay fully transparent.
            Assert.Equal(0, chart.GetPixel(430, 250).A);
        }

        [Fact]
        public void WidgetRefreshesEveryFiveSeconds()
        {
            app.SetValues("../src/control.c@s.sStat.sDay.sTotal.lProd 3960000");
            var start = DateTime.UtcNow;
            Assert.True(app.Until(() => View("stat_prod_value").Text == "11.00 kWh", 8));
            // With a five-second refresh, one cycle plus slack must land within 7 seconds, under
            // the 8-second wait.
            Assert.True(DateTime.UtcNow - start < TimeSpan.FromSeconds(7));
        }

        [Fact]
        public void TappingTheTitleOpensTheApp()
        {
            app.Phone.WidgetTap();
            Assert.True(app.Until(() => app.Phone.Opened == typeof(MainActivity)));
        }

        [Fact]
        public void RemovingTheWidgetStopsItsTimer()
        {
            Assert.True(StatsWidgetProvider.widgetTimer.Enabled);
            app.Phone.WidgetRemove();
            // The timer stops only after the removal broadcast has been handled, so the test waits
            // for it, then expects the update callback cleared.
            Assert.True(app.Until(() => !StatsWidgetProvider.widgetTimer.Enabled));
            Assert.Null(App.commManager.OnUpdateAsync);
        }

        [Fact]
        public void TheAlarmIsSetAndItsWakeupRestartsUpdatingWhenTheTimerIsNotRunning()
        {
            Assert.True(app.Until(() => Log.Lines.Contains("D/" + WidgetConsts.DebugTag + ": Wakeup alarm called")));

            var timer = StatsWidgetProvider.widgetTimer;
            // Clearing the static field makes the wakeup handler see no running timer and create a
            // new one.
            StatsWidgetProvider.widgetTimer = null;
            Broadcast(WidgetConsts.ActionWakeup);
            Assert.True(app.Until(() => StatsWidgetProvider.widgetTimer != null));
            Assert.True(StatsWidgetProvider.widgetTimer.Enabled);
            // The original timer is still alive, so it is disposed here to keep two timers from
            // running.
            timer.Dispose();
        }

        [Fact]
        public void ALocaleChangeRedrawsTheLabels()
        {
            // Blanking the label first means the later match can only come from a redraw.
            View("stat_surplus_label").Text = "";
            app.Phone.SetLocale("de_DE");
            Assert.True(app.Until(() => View("stat_surplus_label").Text == Loc.stat_surplus));
            Assert.Equal("de_DE", Java.Util.Locale.Default.ToString());
        }

        // --- the branches ---

        [Fact]
        public void ValuesUnderOneHundredthAreInTheDefaultColour()
        {
            app.SetValues("../src/control.c@s.sStat.sDay.sTotal.lConsHT 3000");
            Assert.True(app.Until(() => View("stat_cons_ht_value").Text == "0.01 kWh", 8));
            // The text shows 0.01 kWh, yet the colour stays the default blue rather than the
            // consumption red.
            Assert.Equal("#FF0F5BBD", Colour("stat_cons_ht_value"));
        }

        [Fact]
        public void WithNoDataYetTheStatusLineSaysSo()
        {
            // With no previous status line, a failed fetch has nothing to append to and shows the
            // no-data message.
            SetStatusLine("");
            // Connecting to a port with no listener makes the update get no data.
            App.commManager.Connect(IPAddress.Loopback, app.DeadPort);
            StatsWidgetProvider.UpdateAppWidget(Android.App.Application.Context);
            Assert.True(app.Until(() => View("stat_update").Text == Strings.MsgNoWidgetData));
        }

        [Fact]
        public void WhenDataStopsTheLastStatusShowsTheUpdatingNote()
        {
            var last = View("stat_update").Text;
            App.commManager.Connect(IPAddress.Loopback, app.DeadPort);
            StatsWidgetProvider.UpdateAppWidget(Android.App.Application.Context);
            // With an earlier status present, a failed fetch keeps it and appends the updating
            // note in brackets.
            Assert.True(app.Until(() => View("stat_update").Text == $"{last} ({Strings.MsgUpdatingData})"));
        }

        [Fact]
        public void WithNoAddressSetTheStatusLineIsLeftAsItIs()
        {
            CrossSettings.Current.AddOrUpdateValue("IpAddressP1", "");
            View("stat_update").Text = "unchanged";
            // Counts completed updates by their log line, so the test knows the update ran even
            // though the text must not change.
            int updates() => Log.Lines.Count(l => l.EndsWith("Updating the widget"));
            var before = updates();
            StatsWidgetProvider.UpdateAppWidget(Android.App.Application.Context);
            Assert.True(app.Until(() => updates() > before));
            // Extra pumping gives any late write to the status line time to happen before checking
            // it stayed unchanged.
            app.Pump(0.3);
            Assert.Equal("unchanged", View("stat_update").Text);
        }
    }
}
