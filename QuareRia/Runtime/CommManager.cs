using System;
using System.Net;
using System.Threading;
using OI_Runtime;
using Xamarin.Forms;

namespace QuareRia.Runtime
{
    /// <summary>
    /// The app's link to the runtime: sets up the project with its plug-ins and data items,
    /// connects over the UDP driver and runs the periodic updates.
    /// </summary>
    public class CommManager
    {
        /// <summary>Turns a base library name into the platform's file name</summary>
        public delegate string PrepareLibNameDelegate(string baseName);

        public event Action OnUpdate;
        public event Action<TOIProgressEvent, int, string> OnProgress;
        public event Action<TOIErrorCode, string> OnMessage;

        /// <summary>When set, each timer tick calls this instead of running UpdateOnce on the UI thread</summary>
        public Action OnUpdateAsync { get; set; }

        /// <summary>Period of the update timer in milliseconds</summary>
        private const int UpdatePeriodMs = 100;

        private OIProjectGroup projectGroup;
        private OIPluginList drivers;
        private OIPluginList protocols;
        private OIPluginList debugInfoLoaders;
        private OIPluginList applicationCodecs;
        private OIDataItemList dataItemList;
        private int driverIndex;
        private int protocolIndex;
        private Timer updateTimer;

        public OIProject Project { get; private set; }

        public DataItems Items { get; private set; }

        public bool UpdatesRunning => updateTimer != null;

        public bool DataReceived => dataItemList != null && dataItemList.DataReceived == TOIBool.oiTrue;

        /// <summary>
        /// Checks the runtime library and sets up the project with its plug-ins; false when the
        /// runtime cannot be used.
        /// </summary>
        public bool InitializeRuntime(PrepareLibNameDelegate prepareLibName)
        {
            try
            {
                if (!LibInvoke.LibCheck())
                    return false;

                projectGroup = new OIProjectGroup();
                projectGroup.OnItemUpdate += (project, dataItems, dataItem) => Items?.ItemUpdated(dataItem);
                projectGroup.OnProgress += (eventCode, progressValue, eventText) => OnProgress?.Invoke(eventCode, progressValue, eventText);
                projectGroup.OnError += (errorCode, errorText) => OnMessage?.Invoke(errorCode, errorText);

                Project = new OIProject(projectGroup.AddProject());

                drivers = new OIPluginList(Project.Drivers);
                driverIndex = drivers.Add(prepareLibName("drvlan-udp"));
                drivers.Select(driverIndex);

                protocols = new OIPluginList(Project.Protocols);
                protocolIndex = protocols.Add(prepareLibName("prtslc"));
                protocols.Select(protocolIndex);

                debugInfoLoaders = new OIPluginList(Project.DebugInfoLoaders);
                debugInfoLoaders.Select(debugInfoLoaders.Add(prepareLibName("debinfoelf-dwarf")));

                applicationCodecs = new OIPluginList(Project.ApplicationCodecs);
                applicationCodecs.Select(applicationCodecs.Add(prepareLibName("appcodecsc-scf")));
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void BuildDataItems(bool fullItems)
        {
            dataItemList = new OIDataItemList(Project.AddDataItems());
            Items = new DataItems(dataItemList, fullItems);
        }

        /// <summary>Loads the runtime's and the protocol plug-in's texts</summary>
        public void LocalizeRuntime(string oiXml, string protocolXml)
        {
            projectGroup.LocalizationLoad(oiXml);
            protocols.LocalizationLoad(protocolIndex, protocolXml);
        }

        /// <summary>Configures the UDP driver and connects; an existing connection is dropped first</summary>
        public void Connect(IPAddress ipAddress, int port)
        {
            if (Project.ConnectionStatus != TOIComConnectionStatus.oicsDisconnected)
                Project.CmdDisconnect();

            dataItemList.ResetDataReceived();
            drivers.LoadConfig(driverIndex, $"<drvlan-udp><IPAddress>{ipAddress}</IPAddress><Port>{port}</Port></drvlan-udp>");
            Project.CmdConnect();
        }

        public void Disconnect()
        {
            Project.CmdDisconnect();
        }

        public void StartUpdates()
        {
            updateTimer = new Timer(OnTimerTick, null, 0, UpdatePeriodMs);
        }

        public void StopUpdates()
        {
            updateTimer?.Dispose();
            updateTimer = null;
        }

        /// <summary>Lets the runtime do its work, then tells the listeners</summary>
        public void UpdateOnce()
        {
            projectGroup.RunPeriodic();
            OnUpdate?.Invoke();
        }

        private void OnTimerTick(object state)
        {
            var onUpdateAsync = OnUpdateAsync;
            if (onUpdateAsync != null)
                onUpdateAsync();
            else
                Device.BeginInvokeOnMainThread(UpdateOnce);
        }
    }
}
