/*
 * Starts the app and holds one static communication manager that the rest of the app reads through
 * static members. The constructor stores the platform services, applies the device locale to both
 * resource classes, creates the manager and sends it localized strings before building the main
 * page. The connection members and status getters all go through that shared manager and return
 * fallback values while it is null. Connecting begins when the application starts.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

using Xamarin.Forms;
using Plugin.Settings;

using QuareRia.Runtime;
using QuareRia.Utils;
using OI_Runtime;
using ResourceLib;

namespace QuareRia
{
    public partial class App : Application
    {
        public const string Version = "v1.1";
        public const string ApplicationTitle = "WATTconfig Mx";
        public const string CopyrightMessage = "© 2018 Example Devices Ltd.";
        public const string InfoString = Version + ", " + CopyrightMessage;

        public static bool IsPortrait { get; internal set; }

        /// <summary>
        /// Shared by every static member below; it stays null until InitializeCommManager runs.
        /// </summary>
        public static CommManager commManager;

        public static IPlatformServices PlatformServices { get; internal set; }

        public static bool IsInitialized { get; internal set; }

        public App (IPlatformServices platformServices)
        {
            PlatformServices = platformServices;
            InitializeComponent();

            // The culture is set before LocalizeRuntime so the Loc properties it reads by
            // reflection return text in the device language.
            CultureInfo ci = platformServices.GetCurrentLocale();
            Strings.Culture = ci;
            Loc.Culture = ci;

            InitializeCommManager(platformServices);
            LocalizeRuntime();

            // Built after the manager exists, because the page receives it.
            MainPage = new MainPage(commManager);

            IsInitialized = true;
        }

        public static void InitializeCommManager (IPlatformServices platformServices)
        {
            // The null check keeps repeated calls from replacing an existing manager.
            if (commManager == null)
            {
                commManager = new CommManager();

                // Data items are built only when the runtime reports success; on failure the
                // manager is kept but has no built items.
                if (commManager.InitializeRuntime(new CommManager.PrepareLibNameDelegate(platformServices.PrepareLibName)))
                {
                    commManager.BuildDataItems(true);
                }
            }
        }

        public static void Connect()
        {
            // The UpdatesRunning guard makes a second call a no-op. Updates start before the
            // connection opens, and Disconnect undoes both in reverse order.
            if (commManager != null && !commManager.UpdatesRunning)
            {
                commManager.StartUpdates();
                commManager.Connect(CrossSettings.Current.GetIpAddress(), CrossSettings.Current.GetPort());
            }
        }

        public static void Disconnect()
        {
            if (commManager != null && commManager.UpdatesRunning)
            {
                commManager.Disconnect();
                commManager.StopUpdates();
            }
        }

        public static DataItems DataItems
        {
            get
            {
                return (commManager != null) ? commManager.Items : null;
            }
        }

        public static TOIComConnectionStatus ConnectionStatus
        {
            get
            {
                // With no manager yet, the status reads as disconnected instead of throwing.
                return (commManager != null) ? commManager.Project.ConnectionStatus : TOIComConnectionStatus.oicsDisconnected;
            }
        }

        public static bool DataReceived {
            get {
                return (commManager != null) ? commManager.DataReceived : false;
            }
        }

        public static bool IsRunning
        {
            get
            {
                return commManager != null;
                }
        }

        protected override void OnStart ()
        {
            Connect();
        }

        protected override void OnSleep ()
        {
        }

        protected override void OnResume ()
        {
        }

        private void LocalizeRuntime()
        {
            // Builds two tagged blocks from the static string properties of Loc. For example, a
            // property named oi_runtime_localization_Ok with value "OK" adds <Ok>OK</Ok> inside
            // <oi_runtime_localization>…</oi_runtime_localization>.
            System.Reflection.PropertyInfo[] props = typeof(Loc).GetProperties(BindingFlags.Static | BindingFlags.Public);
            string strOi = string.Format("<{0}>", "oi_runtime_localization");
            string strProps = string.Format("<{0}>", "prtslc_localization");
            foreach (System.Reflection.PropertyInfo p in props)
            {
                if (p.PropertyType == typeof(string)) {
                    if (p.Name.StartsWith("oi_runtime_localization")) {
                        string str = p.Name.Replace("oi_runtime_localization_", "");
                        strOi += string.Format("<{0}>{1}</{2}>", str, p.GetValue(null), str);
                    } else if (p.Name.StartsWith("prtslc_localization")) {
                        string str = p.Name.Replace("prtslc_localization_", "");
                        strProps += string.Format("<{0}>{1}</{2}>", str, p.GetValue(null), str);
                    }
                }
            }
            strOi += string.Format("</{0}>", "oi_runtime_localization");
            strProps += string.Format("</{0}>", "prtslc_localization");

            // Any exception from the runtime call is caught and dropped, so the constructor still
            // goes on to create the main page.
            try
            {
                commManager.LocalizeRuntime(strOi, strProps);
            }
            catch (Exception ex) { }
        }
    }
}
