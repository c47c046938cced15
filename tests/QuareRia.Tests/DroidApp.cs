using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using AndroidLauncher;
using Plugin.Settings;
using QuareRia.Droid;
using QuareRia.Utils;
using ResourceLib;
using Xamarin.Forms;
using Xunit;

namespace QuareRia.Tests
{
    static class DroidSettingsFile
    {
        /// <summary>One settings file for the whole test assembly, set before anything reads
        /// CrossSettings.Current (which reads the variable once).</summary>
        [ModuleInitializer]
        internal static void Init()
        {
            if (Environment.GetEnvironmentVariable("QUARERIA_SETTINGS") == null)
                Environment.SetEnvironmentVariable("QUARERIA_SETTINGS", Path.Combine(Path.GetTempPath(), $"quareria-tests-{Environment.ProcessId}.txt"));
        }
    }

    [CollectionDefinition("Droid", DisableParallelization = true)]
    public class DroidCollection : ICollectionFixture<DroidApp> { }

    /// <summary>
    /// The app started once through MainActivity, as the launcher starts it, connected to the
    /// device stand-in through a saved profile 1 (profile 2 names a port with no device). Tests
    /// drive it the way the launcher does and leave it connected on the overview.
    /// </summary>
    public sealed class DroidApp : IDisposable
    {
        public const string Values = @"# values the Droid tests read
../src/control.c@s.aDesc ""Test house""
../src/control.c@s.auInput[0].lPower 153
../src/control.c@s.auInput[1].lPower 0
../src/control.c@s.auInput[2].lPower -42
../src/control.c@s.bENCpresent:1 1
../src/control.c@s.uErrors.b.bLowTariff:1 1
../src/control.c@s.auOutput[0].aDesc ""Boiler""
../src/control.c@s.auOutput[0].lActPower 200
../src/control.c@s.auOutput[0].yANDIMeasured 3
../src/control.c@s.auOutput[0].lActEnergy 1483200
../src/control.c@s.auOutput[1].yActive 1
../src/control.c@s.auOutput[8].aDesc ""Washer""
../src/control.c@s.auInput[3].lPower 85
../src/control.c@s.auInput[5].lPower 583
../src/control.c@s.auInput[5].yFunc 2
../src/control.c@s.sStat.sDay.alOutEnergy[0] 1483200
../src/control.c@s.sStat.sDay.alInEnergy[0] 1098000
../src/control.c@s.sStat.sDay.asPhases[0].lSurplus 432000
../src/control.c@s.sStat.sDay.asPhases[0].lProd 1224000
../src/control.c@s.sStat.sDay.sTotal.lProd 3618000
../src/control.c@s.sStat.sDay.sTotal.lSurplus 1350000
../src/control.c@s.sStat.sDay.sTotal.lConsHT 1494000
../src/control.c@s.sStat.sDay.sTotal.lConsLT 1854000
../src/control.c@s.sStat.asDay[0].alOutEnergy[0] 910
../src/control.c@s.sStat.asDay[0].asPhases[0].lSurplus 378
../src/control.c@s.sStat.asDay[0].sTotal.lProd 3483
../src/control.c@s.sStat.asDay[2].sTotal.lProd 2500
../src/control.c@s.sStat.asMonth[0].lProd 95600
";

        public DeviceStandIn Device { get; } = new DeviceStandIn(Values);
        public int DeadPort { get; } = DeviceStandIn.FreeUdpPort();
        public Phone Phone { get; } = new Phone(typeof(MainActivity).Assembly);

        public DroidApp()
        {
            CrossSettings.Current.SaveConnection(1, IPAddress.Loopback, Device.Port, IPAddress.Loopback, DeadPort);
            Phone.StartActivity();
            Assert.True(Until(() => Status == Connected && App.DataReceived && Text("LabObjectName") == "Test house", 20), Status);
        }

        public string Connected => $"{Loc.inf_connected}: 127.0.0.1:{Device.Port}";

        public string Status => Text("LabConnectionStatus");

        public static string Text(string name) => Phone.Find<Label>(name).Text;

        /// <summary>Pumps the main loop until the condition holds; false after the timeout.</summary>
        public bool Until(Func<bool> condition, double seconds = 10) =>
            Phone.PumpUntil(() => { try { return condition(); } catch (ArgumentException) { return false; } }, TimeSpan.FromSeconds(seconds));

        public void Pump(double seconds) => Phone.Pump(TimeSpan.FromSeconds(seconds));

        /// <summary>The screen as the launcher's show prints it.</summary>
        public string Show() => Phone.Show();

        /// <summary>Serves the test values with these lines added (a later line wins).</summary>
        public void SetValues(string extraLines) => File.WriteAllText(Device.ValuesFile, Values + extraLines + "\n");

        /// <summary>Back to the test values, the saved profile 1, the overview, connected.</summary>
        public void Restore()
        {
            SetValues("");
            while (Phone.MainPage.Navigation.ModalStack.Count > 0) Phone.Back();
            if (Phone.Visible().Any(v => v.Name == "GridSettings")) Phone.Tap("BtnCancel");
            Phone.Swipe(1);
            Phone.Pick("PickerStatsDay", 0);
            Phone.Swipe(0);
            CrossSettings.Current.SaveConnection(1, IPAddress.Loopback, Device.Port, IPAddress.Loopback, DeadPort);
            var project = App.commManager.Project;
            if (project.ConnectionStatus != OI_Runtime.TOIComConnectionStatus.oicsConnected || project.ConnectionString != $"127.0.0.1:{Device.Port}")
                App.commManager.Connect(IPAddress.Loopback, Device.Port);
            Assert.True(Until(() => Status == Connected && App.DataReceived && Show().Contains("\"1.53 kW\"")), Status);
        }

        public void Dispose() => Device.Dispose();
    }
}
