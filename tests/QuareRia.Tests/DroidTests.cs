/*
 * Drives the Android app's screens in process through the launcher's Phone: tapping, typing,
 * picking and swiping by element name. Results are read from the text that Show prints. All tests
 * share one DroidApp fixture, which is already connected to the device process, and the Droid
 * collection keeps them from running in parallel. After each test, Dispose calls Restore. Restore
 * brings back the default values, profile 1, the overview tab and the connection, so any state a
 * test changes must be reachable from there.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using AndroidLauncher;
using Plugin.Settings;
using QuareRia.Utils;
using QuareRia.Views;
using ResourceLib;
using Xamarin.Forms;
using Xunit;

namespace QuareRia.Tests
{
    /// <summary>The screens, through MainActivity and the pages it shows, as the launcher drives them.</summary>
    [Collection("Droid")]
    public class DroidTests : IDisposable
    {
        readonly DroidApp app;

        public DroidTests(DroidApp app) { this.app = app; }

        /// <summary>
        /// Every test may change served values, settings, the tab or the connection. Without this
        /// reset, the next test would start from that state.
        /// </summary>
        public void Dispose() => app.Restore();

        /// <summary>
        /// These are ARGB hex strings in the form Phone.Hex gives and Show prints, so they can be
        /// matched directly.
        /// </summary>
        const string Green = "#FF279D5D", Red = "#FFDA294F", Blue = "#FF0F5BBD", Silver = "#FFC0C0C0";

        /// <summary>Every text the label shows after the action, until it shows the last one.</summary>
        List<string> TextsUntil(string label, Action action, string last)
        {
            var texts = new List<string>();
            var l = Phone.Find<Label>(label);
            // Subscribing before the action runs catches texts set during the action itself, such
            // as a status shown only while connecting.
            System.ComponentModel.PropertyChangedEventHandler record = (s, e) => { if (e.PropertyName == "Text") texts.Add(l.Text); };
            l.PropertyChanged += record;
            try
            {
                action();
                // Until waits up to its default 10 seconds. On failure, the message lists every
                // text seen. The handler is removed in finally even when the assertion throws.
                Assert.True(app.Until(() => texts.Contains(last)), string.Join(" / ", texts));
            }
            finally { l.PropertyChanged -= record; }
            return texts;
        }

        void OpenSettings() => Phone.Tap("BtnSettings");

        static void TypeProfile(int profile, string ip, string port)
        {
            Phone.Type($"EditIpAddressP{profile}", ip);
            Phone.Type($"EditPortP{profile}", port);
        }

        // --- Start ---

        [Fact]
        public void StartShowsTheConnectedOverviewOfTheSavedProfile()
        {
            Assert.Equal("QuareRia.Droid.MainActivity", app.Phone.Activity.GetType().FullName);
            Assert.Equal(app.Connected, app.Status);
            Assert.Contains("label LabObjectName \"Test house\"", app.Show());
        }

        [Fact]
        public void AfterARestartTheLauncherConnectsToTheProfileSavedInSettings()
        {
            OpenSettings();
            TypeProfile(1, "127.0.0.1", app.Device.Port.ToString());
            Phone.Tap("BtnSaveAndConnect");

            // A separate launcher process starts the app from scratch. It inherits
            // QUARERIA_SETTINGS, so it reads the settings file just saved through the panel.
            var launcher = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Launcher.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false,
            });
            // The launcher reads its commands from standard input. Closing the input ends the
            // command list after quit.
            launcher.StandardInput.Write("wait 3\nshow\nquit\n");
            launcher.StandardInput.Close();
            // Reading all output before WaitForExit keeps the child from blocking on a full output
            // pipe.
            var output = launcher.StandardOutput.ReadToEnd();
            Assert.True(launcher.WaitForExit(30000));
            Assert.Contains($"label LabConnectionStatus \"{app.Connected}\"", output);
            Assert.Contains("label LabObjectName \"Test house\"", output);
        }

        // --- Connection status ---

        [Fact]
        public void StatusGoesFromConnectingToConnectedWithAddressAndTurningSpinner()
        {
            // Connecting again while already connected must pass through the connecting status,
            // with the address, before the connected one.
            var texts = TextsUntil("LabConnectionStatus", () => App.commManager.Connect(IPAddress.Loopback, app.Device.Port), app.Connected);
            Assert.Contains($"{Loc.inf_connecting}: 127.0.0.1:{app.Device.Port}", texts);

            var symbols = new HashSet<string>();
            // The symbol label is sampled for up to 3 seconds until it has shown two different
            // texts. The result of Until is ignored here, and the count is asserted on the next
            // line instead.
            app.Until(() => { symbols.Add(DroidApp.Text("LabConnectionSymbol")); return symbols.Count > 1; }, 3);
            Assert.True(symbols.Count > 1, "spinner did not turn");
            Assert.Equal(Phone.Hex(Views.Utils.ColorSuccess), Phone.Hex(Phone.Find<Label>("LabConnectionStatus").TextColor));
        }

        [Fact]
        public void StatusShowsNoResponseForAPortWithNoDevice()
        {
            OpenSettings();
            // Profile 2 is picked and given the dead port, so Save and Connect targets a port
            // where nothing answers.
            Phone.Pick("PickerCommProfile", 1);
            TypeProfile(2, "127.0.0.1", app.DeadPort.ToString());
            Phone.Tap("BtnSaveAndConnect");
            Assert.True(app.Until(() => app.Status == $"{Loc.inf_noresponse}: 127.0.0.1:{app.DeadPort}"), app.Status);
        }

        [Fact]
        public void StatusShowsDisconnectedWithoutAddressOrSpinner()
        {
            App.commManager.Disconnect();
            Assert.True(app.Until(() => app.Status == Loc.inf_disconnected), app.Status);
            // Once disconnected, the connection symbol label is gone from Show entirely.
            Assert.DoesNotContain("LabConnectionSymbol", app.Show());
        }

        // --- Progress ---

        [Fact]
        public void ProgressPanelShowsDuringTheFirstReadAndHidesAfter()
        {
            var progress = new List<double>();
            bool panelShown = false;
            var bar = ((MainPage)Phone.MainPage).FindByName<ProgressBar>("ProgressBar");
            // These handlers record every progress value, and whether the bar or the panel ever
            // became visible. A panel that appeared and hid again between two polls is still
            // caught.
            bar.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "Progress") progress.Add(bar.Progress);
                if (e.PropertyName == "IsVisible") panelShown |= bar.IsVisible;
            };
            var panel = ((MainPage)Phone.MainPage).FindByName<StackLayout>("PanelProgress");
            panel.PropertyChanged += (s, e) => { if (e.PropertyName == "IsVisible") panelShown |= panel.IsVisible; };

            App.commManager.Connect(IPAddress.Loopback, app.Device.Port);
            // The wait ends only after the panel was shown at least once and is hidden again, with
            // data received.
            Assert.True(app.Until(() => panelShown && !panel.IsVisible && App.DataReceived));
            Assert.Contains(progress, p => p > 0 && p < 1);
            Assert.All(progress, p => Assert.InRange(p, 0, 1));
        }

        [Fact]
        public void ProgressIsScaledToTheMaximumTheStartEventGave()
        {
            var page = (MainPage)Phone.MainPage;
            // The private progress handler is invoked by reflection, so the values it receives are
            // fixed by the test rather than by a read.
            var handler = typeof(MainPage).GetMethod("OnCommProgressHandler", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            handler.Invoke(page, new object[] { OI_Runtime.TOIProgressEvent.oipeStart, 120, "Reading" });
            handler.Invoke(page, new object[] { OI_Runtime.TOIProgressEvent.oipeAdvance, 30, "" });
            Assert.Contains("label LabCommProgress \"Reading\"", app.Show());
            // Start gave a maximum of 120 and the advance gave 30, so the bar shows 30 / 120 =
            // 0.25.
            Assert.Contains("progress ProgressBar 0.25", app.Show());
            handler.Invoke(page, new object[] { OI_Runtime.TOIProgressEvent.oipeStop, 120, "" });
            Assert.DoesNotContain("ProgressBar", app.Show());
        }

        // --- Settings ---

        [Fact]
        public void SettingsOpenWithTheStoredValues()
        {
            OpenSettings();
            var show = app.Show();
            // "[0 of 2]" is the picked index out of the picker's item count: profile 1 of the two
            // profiles.
            Assert.Contains("picker PickerCommProfile \"" + Strings.LabelCommProfile1 + "\" [0 of 2]", show);
            Assert.Contains("entry EditIpAddressP1 \"127.0.0.1\"", show);
            Assert.Contains($"entry EditPortP1 \"{app.Device.Port}\"", show);
            Assert.Contains($"entry EditPortP2 \"{app.DeadPort}\"", show);
        }

        [Fact]
        public void SaveAndConnectStoresBothProfilesAndConnectsToThePickedOne()
        {
            OpenSettings();
            Phone.Pick("PickerCommProfile", 1);
            // The address is typed with spaces around it. The profile is still saved and the
            // connection still succeeds.
            TypeProfile(2, " 127.0.0.1 ", app.Device.Port.ToString());
            Phone.Tap("BtnSaveAndConnect");

            Assert.DoesNotContain("BtnSaveAndConnect", app.Show());
            Assert.Equal(2, CrossSettings.Current.GetCommProfile());
            Assert.Equal(app.Device.Port, CrossSettings.Current.GetPort(2));
            Assert.True(app.Until(() => app.Status == app.Connected));
        }

        [Fact]
        public void CancelClosesTheSettingsWithoutSaving()
        {
            OpenSettings();
            // The typed address and port 1 are discarded, so profile 1 keeps the device port.
            TypeProfile(1, "127.0.0.2", "1");
            Phone.Tap("BtnCancel");
            Assert.DoesNotContain("EditIpAddressP1", app.Show());
            Assert.Equal(app.Device.Port, CrossSettings.Current.GetPort(1));
        }

        [Theory]
        [InlineData("EditIpAddressP1", "127.0.0.x")]
        [InlineData("EditPortP1", "5x")]
        [InlineData("EditIpAddressP2", "")]
        [InlineData("EditPortP2", "")]
        public void AnUnparsableFieldLeavesThePanelOpenAndSavesNothing(string field, string text)
        {
            // The settings file is compared as raw text, so any write at all would fail the test.
            // Profile 1 is filled with valid values first, so only the field under test is
            // unparsable.
            var before = File.ReadAllText(Environment.GetEnvironmentVariable("QUARERIA_SETTINGS"));
            OpenSettings();
            TypeProfile(1, "127.0.0.1", "1");
            Phone.Type(field, text);
            Phone.Tap("BtnSaveAndConnect");
            Assert.Contains("BtnSaveAndConnect", app.Show());
            Assert.Equal(before, File.ReadAllText(Environment.GetEnvironmentVariable("QUARERIA_SETTINGS")));
        }

        // --- Overview ---

        [Fact]
        public void OverviewShowsLiveValuesInTheirColours()
        {
            var show = app.Show();
            // Positive power shows green, zero blue and negative red: 153 is 1.53 kW and -42 is
            // -0.42 kW. Output 0's energy 1483200 / 360000 gives 4.12 kWh.
            Assert.Contains($"label LabPowerL1 \"1.53 kW\" {Green}", show);
            Assert.Contains($"label LabPowerL2 \"0.00 kW\" {Blue}", show);
            Assert.Contains($"label LabPowerL3 \"-0.42 kW\" {Red}", show);
            Assert.Contains($"label LabIconInfoLowTariff \"■\" {Red}", show);
            Assert.Contains($"label LabIconErrTemp \"■\" {Silver}", show);
            Assert.Contains($"label labOutputEnergyValues[0] \"4.12 kWh\" {Red}", show);
            Assert.Contains("label labOutputPowerTypes[0] \"ANDI1\"", show);
        }

        [Fact]
        public void OutputStateIconsFollowTheOutputFlags()
        {
            var output2 = Phone.Find<CtrlTitleWithStates>("labOutputTitles[1]");
            // Output 2 (index 1) has yActive set, so its first state icon is lit; the second stays
            // silver.
            Assert.Equal("#FF00BFFF", Phone.Hex(output2.FindByName<Label>("LabStateIcon1").TextColor));
            Assert.Equal(Silver, Phone.Hex(output2.FindByName<Label>("LabStateIcon2").TextColor));
        }

        [Fact]
        public void PowerOfAnActiveOutputDrawingNothingBlinks()
        {
            var colours = new HashSet<string>();
            // Output index 1 is active but has no power value, so its colour alternates. Colours
            // are sampled for up to 4 seconds until two are seen. Output 0, drawing 200, stays
            // red.
            app.Until(() => { colours.Add(Phone.Hex(Phone.Find<Label>("labOutputPowerValues[1]").TextColor)); return colours.Count == 2; }, 4);
            Assert.Equal(new HashSet<string> { Red, Blue }, colours);
            Assert.Equal(Red, Phone.Hex(Phone.Find<Label>("labOutputPowerValues[0]").TextColor));
        }

        [Fact]
        public void AndiUnitsFollowTheInputFunctionAndEditedValuesReachTheScreen()
        {
            Assert.Contains("\"58.3 °C\"", app.Show());
            // A later line in the values wins. Input 5 with yFunc 0 shows 583 as "5.83 kW" instead
            // of "58.3 °C", and input 0's power of 2000 shows as 20.00 kW.
            app.SetValues("../src/control.c@s.auInput[5].yFunc 0\n../src/control.c@s.auInput[0].lPower 2000");
            Assert.True(app.Until(() => app.Show().Contains("\"5.83 kW\"")));
            Assert.DoesNotContain("\"58.3 °C\"", app.Show());
            Assert.Contains("label LabPowerL1 \"20.00 kW\"", app.Show());
        }

        [Fact]
        public void DateTimeShowsTheMonthsLastDayWhileTheMonthIsAheadOfTheDay()
        {
            // Day 31 in April, which has 30 days, is shown as April 30 at 12:00 in the current
            // culture's general format.
            app.SetValues("../src/control.c@s.wYear 2026\n../src/control.c@s.yMonth 4\n../src/control.c@s.yDay 31\n../src/control.c@s.yHour 12");
            var expected = new DateTime(2026, 4, 30, 12, 0, 0).ToString("G");
            Assert.True(app.Until(() => DroidApp.Text("LabDateTime") == expected), DroidApp.Text("LabDateTime"));
        }

        [Fact]
        public void Outputs9To14FollowEncPresentInBothTabs()
        {
            Assert.Contains("labOutputPowerValues[8]", app.Show());
            // With the ENC flag cleared, outputs from index 8 on disappear from both the overview
            // and the stats tab. Index 7 stays visible.
            app.SetValues("../src/control.c@s.bENCpresent:1 0");
            Assert.True(app.Until(() => !app.Show().Contains("labOutputPowerValues[8]")));
            Assert.Contains("labOutputPowerValues[7]", app.Show());
            Phone.Swipe(1);
            Assert.DoesNotContain("labOutputValues[8]", app.Show());
            Assert.Contains("labOutputValues[7]", app.Show());

            // Restoring the default values brings the outputs back, up to index 13.
            app.SetValues("");
            Assert.True(app.Until(() => app.Show().Contains("labOutputValues[13]")));
        }

        // --- Stats ---

        [Fact]
        public void StatsTabShowsTodayWithPhaseCardsOutputsAndInputs()
        {
            Phone.Swipe(1);
            var show = app.Show();
            // The day picker has 32 entries, and index 0 is today. Today's surplus is 432000 /
            // 360000 = 1.20 kWh, production 3618000 gives 10.05 kWh, and input 1098000 gives 3.05
            // kWh.
            Assert.Contains($"picker PickerStatsDay \"{DateTime.Now.Date:d}\" [0 of 32]", show);
            Assert.Contains("label \"Line L1\"", show);
            Assert.Contains($"label LabSurplus \"1.20 kWh\" #FFFF8000", show);
            Assert.Contains($"label LabProduced \"10.05 kWh\"", show);
            Assert.Contains($"label labOutputValues[0] \"4.12 kWh\" {Red}", show);
            Assert.Contains($"label LabInput1 \"3.05 kWh\" {Red}", show);
        }

        [Fact]
        public void PickingAPastDayShowsThatDaysStatistics()
        {
            Phone.Swipe(1);
            // Picker index n reads asDay[n - 1], whose values are in hundredths of a kWh. So index
            // 1 shows surplus 378 as 3.78 kWh and production 3483 as 34.83 kWh.
            Phone.Pick("PickerStatsDay", 1);
            var show = app.Show();
            Assert.Contains($"picker PickerStatsDay \"{DateTime.Now.Date.AddDays(-1):d}\" [1 of 32]", show);
            Assert.Contains("label LabSurplus \"3.78 kWh\"", show);
            Assert.Contains("label LabProduced \"34.83 kWh\"", show);
            Assert.Contains("label labOutputValues[0] \"9.10 kWh\"", show);

            // Index 3 reads asDay[2], whose production of 2500 shows as 25.00 kWh.
            Phone.Pick("PickerStatsDay", 3);
            Assert.Contains("label LabProduced \"25.00 kWh\"", app.Show());
        }

        // --- Charts ---

        [Theory]
        [InlineData("GridPhaseL1", "plot \"Consumed L1\"")]
        [InlineData("Week", "| Prod: 34.83 0.00 25.00 ")]
        [InlineData("Month", "| Prod: 34.83 0.00 25.00 ")]
        [InlineData("Year", "| Prod: 956.00 ")]
        public void ChartsPageOpensInEachModeAndGoesBack(string tap, string expected)
        {
            Phone.Swipe(1);
            Phone.Tap(tap);
            // Navigation is not checked until the main loop has been pumped for a moment.
            app.Pump(0.2);
            Assert.IsType<PageStatCharts>(Phone.TopPage);
            // Week and Month list asDay[0] to asDay[2] as 34.83, 0.00 and 25.00. Year shows
            // asMonth[0]'s 95600 as 956.00.
            Assert.Contains(expected, app.Show());
            Phone.Back();
            app.Pump(0.2);
            Assert.IsType<MainPage>(Phone.TopPage);
        }

        // --- Tabs ---

        [Fact]
        public void SwipingMovesTheTabAndItsIndicator()
        {
            Phone.Swipe(1);
            var show = app.Show();
            // The indicator of the shown tab turns #FF00BFFF and the other turns silver. Swiping
            // back to tab 0 swaps them.
            Assert.Contains("carousel Carousel position 1", show);
            Assert.Contains("box PanelIndicators[0] #FFC0C0C0", show);
            Assert.Contains("box PanelIndicators[1] #FF00BFFF", show);
            Assert.Contains("PickerStatsDay", show);
            Phone.Swipe(0);
            Assert.Contains("box PanelIndicators[0] #FF00BFFF", app.Show());
            Assert.Contains("LabPowerL1", app.Show());
        }
    }
}
