/*
 * Tests CommManager both against a device process started by DeviceStandIn on loopback and with no
 * device at all. Each test builds its own manager through CreateCommManager, which ChartTests also
 * uses. The network tests call Connect and then drive the exchange with repeated UpdateOnce calls
 * through UpdateUntil. The other tests use the built items alone to check symbol paths, formats
 * and update notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using OI_Runtime;
using QuareRia.Runtime;
using QuareRia.Views;
using Xunit;

namespace QuareRia.Tests
{
    public class CommManagerTests
    {
        /// <summary>
        /// Only three symbols are served. lPower 153 becomes "1.53 kW" through the 0.01 multiplier
        /// and two digits checked below.
        /// </summary>
        const string Values = @"# test values
../src/control.c@s.auInput[0].lPower 153
../src/control.c@s.sStat.sDay.asPhases[0].lProd 1800000
../src/control.c@s.sStat.sDay.asPhases[0].lSurplus 720000
";

        /// <summary>Made and set up the way App.InitializeCommManager does.</summary>
        internal static CommManager CreateCommManager()
        {
            var commManager = new CommManager();
            Assert.True(commManager.InitializeRuntime(name => $"lib{name}.so"));
            // BuildDataItems runs only after InitializeRuntime has succeeded. The lambda maps each
            // library name to lib<name>.so.
            commManager.BuildDataItems(true);
            return commManager;
        }

        static void UpdateUntil(CommManager commManager, Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // The condition is checked before each update, so no update runs when it already
            // holds. Otherwise UpdateOnce runs every 20 ms, and the test fails once 15 seconds
            // have passed.
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(15), "timed out");
                commManager.UpdateOnce();
                System.Threading.Thread.Sleep(20);
            }
        }

        [Fact]
        public void ConnectReadsDeviceValuesWithProgressOverTheFirstFullRead()
        {
            using (var device = new DeviceStandIn(Values))
            {
                var commManager = CreateCommManager();
                var progress = new List<TOIProgressEvent>();
                commManager.OnProgress += (code, value, text) => progress.Add(code);

                commManager.Connect(IPAddress.Loopback, device.Port);
                // One update right after Connect has not yet completed the first full read, so
                // DataReceived is still false here.
                commManager.UpdateOnce();
                Assert.False(commManager.DataReceived);

                UpdateUntil(commManager, () => commManager.DataReceived);
                commManager.UpdateOnce();

                var items = commManager.Items;
                Assert.Equal("1.53 kW", items.PowerL1.GetValueAsTextWithUnit());
                // At 360000 per kWh, the produced 1800000 is 5 kWh and the surplus 720000 is 2
                // kWh. The asserted 3 kWh is their difference.
                Assert.Equal(3.0, items.StatDayPhase[0].SelfConsumption, 6);
                Assert.Equal(TOIComConnectionStatus.oicsConnected, commManager.Project.ConnectionStatus);
                Assert.Equal($"127.0.0.1:{device.Port}", commManager.Project.ConnectionString);
                Assert.Equal(TOIProgressEvent.oipeStart, progress[0]);
                Assert.Contains(TOIProgressEvent.oipeAdvance, progress);
                Assert.Equal(TOIProgressEvent.oipeStop, progress[progress.Count - 1]);
                commManager.Disconnect();
                Assert.Equal(TOIComConnectionStatus.oicsDisconnected, commManager.Project.ConnectionStatus);
            }
        }

        [Fact]
        public void PortWithNoDeviceEndsInNoResponse()
        {
            var commManager = CreateCommManager();
            // FreeUdpPort binds a loopback port and then releases it, so nothing answers there and
            // the status ends in oicsNoResponse.
            commManager.Connect(IPAddress.Loopback, DeviceStandIn.FreeUdpPort());
            UpdateUntil(commManager, () => commManager.Project.ConnectionStatus == TOIComConnectionStatus.oicsNoResponse);
            Assert.False(commManager.DataReceived);
        }

        [Fact]
        public void AttributesBuildArrayAndTwoDimensionalItems()
        {
            var items = CreateCommManager().Items;

            // Array items put their index into the symbol path. StatDayPhase index 3 names sTotal
            // rather than a fourth phase. Two-dimensional items put both indexes into the path and
            // into the title.
            Assert.Equal("../src/control.c@s.auOutput[3].lActPower", items.OutputActPower[3].FullSymbol);
            Assert.Equal(3, items.OutputActPower[3].GetArrayItemIndexFromTitle());
            Assert.Equal("kWh", items.OutputEnergy[13].Units);
            Assert.Equal("StatDaysOutputEnergy2_5", items.StatDaysOutputEnergy[2, 5].Title);
            Assert.Equal("../src/control.c@s.sStat.asDay[2].alOutEnergy[5]", items.StatDaysOutputEnergy[2, 5].FullSymbol);
            Assert.Equal("../src/control.c@s.sStat.sDay.sTotal.lProd", items.StatDayPhase[3].Produced.FullSymbol);
            Assert.Equal("../src/control.c@s.sStat.asDay[4].asPhases[1].lConsHT", items.StatDaysPhase[4, 1].ConsumptionHT.FullSymbol);
            Assert.Equal("../src/control.c@s.sStat.asMonth[23].lSurplus", items.StatMonthPhase[23].Surplus.FullSymbol);

            // Description and output names are 16 unsigned bytes in ASCII format, and the serial
            // number is a 32-bit value in hex format.
            Assert.Equal(TOIItemFormat.oidfAscii, items.Description.Format);
            Assert.Equal(TOIItemDataType.oidtU8, items.Description.DataType);
            Assert.Equal(16, items.Description.Count);
            Assert.Equal(TOIItemDataType.oidtU8, items.OutputName[2].DataType);
            Assert.Equal(16, items.OutputName[2].Count);
            Assert.Equal(TOIItemFormat.oidfHex, items.SerialNumber.Format);
            Assert.Equal(TOIItemDataType.oidtI32, items.SerialNumber.DataType);
            Assert.Equal(0.01, items.PowerL1.Multiplier);
            Assert.Equal(2, items.PowerL1.Digits);
        }

        [Fact]
        public void BindableDataItemNotifiesOnItemUpdate()
        {
            var items = CreateCommManager().Items;
            var bindable = new BindableDataItem(items.PowerL1, null);
            items.SetItemUpdateTarget(items.PowerL1, bindable.OnUpdateHandler);
            var changes = 0;
            bindable.PropertyChanged += (s, e) => changes++;

            // ItemUpdated, given the item's handle, calls the handler registered by
            // SetItemUpdateTarget. The test expects exactly one PropertyChanged, with -42 at
            // multiplier 0.01 shown as -0.42 kW.
            items.PowerL1.ValueAsInt = -42;
            items.ItemUpdated(items.PowerL1.Handle);

            Assert.Equal(1, changes);
            Assert.Equal(-42L, bindable.ValueAsInt);
            Assert.Equal("-0.42 kW", bindable.ValueAsTextWithUnit);
        }
    }
}
