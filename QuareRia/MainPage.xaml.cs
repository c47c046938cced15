/*
 * Runs the app's main screen: a two-tab carousel with indicator boxes, a connection status line
 * with a spinner, a progress panel and an inline connection-settings grid. The constructor wires
 * CommManager update and progress events, the button clicks and an item-update callback, and the
 * handlers then rewrite labels, the progress bar and the tabs. The carousel's height request is
 * recomputed as the page height minus the height of the other children, on a 500 ms timer and
 * whenever the surrounding panels change size. Settings are loaded from CrossSettings when the
 * grid opens and saved before reconnecting.
 */
using CarouselView.FormsPlugin.Abstractions;
using ResourceLib;
using QuareRia.Utils;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Xamarin.Forms;
using QuareRia.Views;
using QuareRia.Runtime;
using OI_Runtime;
using Plugin.Settings;

namespace QuareRia
{
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// SetTabIndicator paints every indicator box the inactive color, then paints only the
        /// selected one active.
        /// </summary>
        static Color ColorTabActive = Color.DeepSkyBlue;
        static Color ColorTabInactive = Color.Silver;

        public int Position { get; set; }

        private CommManager commManager;
        /// <summary>
        /// Total from the last oipeStart event; each oipeAdvance divides the reported value by it
        /// to get a 0..1 fraction.
        /// </summary>
        private int progressMaxValue;
        private TabOverview tabOverview;  
        private TabStats tabStats;
        /// <summary>
        /// Kept in a field so the repeating timer stays referenced for the life of the page.
        /// </summary>
        private Timer timer;

        public MainPage(CommManager commManager)
        {
            this.commManager = commManager;

            InitializeComponent();

            tabOverview = new TabOverview();
            tabStats = new TabStats();
            
            // Each template returns the same pre-built tab instance, so swiping reuses the
            // existing views and their state; position 0 is the overview and position 1 is the
            // stats tab.
            Carousel.ItemsSource = new List<DataTemplate>
            {
                new DataTemplate(() => { return tabOverview; }),
                new DataTemplate(() => { return tabStats; }),
            };

            Carousel.PositionSelected += OnCarouselTabSelected;

            // Setup communication manager
            commManager.OnUpdate += OnCommUpdateHandler;
            commManager.OnProgress += OnCommProgressHandler;

            // Setup buttons event handlers
            BtnSettings.Clicked += OnShowSettingsClicked;
            BtnSaveAndConnect.Clicked += OnSaveAndConnectClicked;
            BtnCancel.Clicked += OnCancelClicked;

            // Attach handler whis item update
            App.DataItems.AddItemUpdateTarget(App.DataItems.EncPresent, (item) => { HandleEncPresentChanged(item); });
            
            // Issue forcing rendering of carousel element
            // Expl: carousel element is not laid out correctly on the first page 
            timer = new Timer(CarouselFixTimerTick, this, 0, 500);

            // Showing or hiding these panels changes the space left for the carousel, so its
            // height is recomputed at once rather than on the next timer tick.
            PanelConnection.SizeChanged += (s, e) => UpdateCarouselHeight();
            ProgressBar.SizeChanged += (s, e) => UpdateCarouselHeight();
            GridSettings.SizeChanged += (s, e) => UpdateCarouselHeight();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            // A square page counts as landscape; for example, 400 by 800 gives true and 800 by 800
            // gives false.
            base.OnSizeAllocated(width, height);

            // Update portrait flag
            App.IsPortrait = width < height;
        }

        private void CarouselFixTimerTick(object state)
        {
            // Timer callbacks run on a thread-pool thread, so the layout work is posted to the UI
            // thread.
            Device.BeginInvokeOnMainThread(() => UpdateCarouselHeight());
        }

        private void UpdateCarouselHeight()
        {
            // Before the first layout the page height is not positive, and subtracting from it
            // would give a negative request.
            if (Height > 0)
            {
                var otherHeight = LayoutMain.MeasureChildrenHeight(Carousel);
                // For example, an 800-unit page with 300 units used by the other children leaves a
                // 500-unit request.
                var newHeight = Height - otherHeight;

                // Setting the request only when the height differs keeps the repeating timer from
                // triggering a new layout pass on every tick.
                if (Carousel.Height != newHeight)
                {
                    Carousel.HeightRequest = newHeight;
                }
            }
        }

        private void OnCarouselTabSelected(object sender, PositionSelectedEventArgs args)
        {
            var newValue = args.NewValue;

            // Negative positions are ignored because indexing the indicator children with them
            // would throw.
            if (newValue >= 0)
            {
                SetTabIndicator(newValue);
            }
        }

        private void SetTabIndicator(int activeTabIndex)
        {
            // Every child of PanelIndicators must be a BoxView, one per carousel position in the
            // same order, or the casts fail.
            foreach (var child in PanelIndicators.Children)
            {
                ((BoxView)child).Color = ColorTabInactive;
            }

            ((BoxView)PanelIndicators.Children[activeTabIndex]).Color = ColorTabActive;
        }

        private void HandleEncPresentChanged(OI_Runtime.OIDataItem item)
        {
            // Only the value 1 means present; any other value, including 2, is treated as absent.
            bool encPresent = item.ValueAsInt == 1;
            tabOverview.HandleEncPresentChanged(encPresent);
            tabStats.HandleEncPresentChanged(encPresent);
        }

        //
        // Connection settings handlers
        //

        private string GetIpAddressForEdit(int profileIdx)
        {
            var ipAddress = CrossSettings.Current.GetIpAddress(profileIdx);

            // IPAddress.None is taken to mean that no address is stored, so the edit box shows the
            // default address instead.
            return ipAddress == IPAddress.None ? Consts.DefaultIpAddress : ipAddress.ToString();
        }

        private void OnShowSettingsClicked(object sender, EventArgs e)
        {
            // Returning early keeps a reopen from overwriting edits that have not been saved.
            if (GridSettings.IsVisible)
                return;

            // Stored profiles are 1-based and picker indices 0-based, so profile 1 selects index
            // 0.
            PickerCommProfile.SelectedIndex = CrossSettings.Current.GetCommProfile() - 1;

            EditIpAddressP1.Text = GetIpAddressForEdit(1);
            EditIpAddressP2.Text = GetIpAddressForEdit(2);

            EditPortP1.Text = CrossSettings.Current.GetPort(1).ToString();
            EditPortP2.Text = CrossSettings.Current.GetPort(2).ToString();

            GridSettings.IsVisible = true;
        }

        private void OnSaveAndConnectClicked(object sender, EventArgs e)
        {
            IPAddress ipAddress1;
            // If any field fails to parse, the handler returns silently: nothing is saved, no
            // connection is made and the grid stays open.
            if (!IPAddress.TryParse(EditIpAddressP1.Text.Trim(), out ipAddress1))
                return;

            int port1;
            if (!int.TryParse(EditPortP1.Text.Trim(), out port1))
                return;

            IPAddress ipAddress2;
            if (!IPAddress.TryParse(EditIpAddressP2.Text.Trim(), out ipAddress2))
                return;

            int port2;
            if (!int.TryParse(EditPortP2.Text.Trim(), out port2))
                return;

            // Converts the index back to a 1-based profile: index 1 gives profile 2, and no
            // selection (-1) gives 0.
            int commProfile = PickerCommProfile.SelectedIndex + 1;

            // Save connection settings (localy in file)
            CrossSettings.Current.SaveConnection(commProfile, ipAddress1, port1, ipAddress2, port2);

            // The connection uses the address and port read back from settings after the save, not
            // the parsed fields directly.
            commManager.Connect(CrossSettings.Current.GetIpAddress(), CrossSettings.Current.GetPort());

            GridSettings.IsVisible = false;
        }

        private void OnCancelClicked(object sender, EventArgs e)
        {
            // Nothing is saved; the next opening reloads the stored values, so any edits are
            // discarded.
            GridSettings.IsVisible = false;
        }

        //
        // Communication events handlers
        //

        private void OnCommUpdateHandler()
        {
            // Spinner frames, picked in turn by the low bits of the frame counter.
            var symbols = new string[]
            {
                @"—", // \u2014 - Em Dash
                @"\", // Reverse Solidus
                @"|", // Vertical Line
                @"/", // Solidus	
            };

            Color connectionColor = Color.Transparent;
            string connectionStatus = "";
            string connectionSymbol = "";

            // A status not listed here leaves the empty text and the transparent color.
            switch (commManager.Project.ConnectionStatus)
            {
                case OI_Runtime.TOIComConnectionStatus.oicsConnecting:
                    connectionStatus = Loc.inf_connecting;
                    connectionColor = Views.Utils.ColorWarn;
                    break;
                case OI_Runtime.TOIComConnectionStatus.oicsConnected:
                    connectionStatus = Loc.inf_connected;
                    connectionColor = Views.Utils.ColorSuccess;
                    break;
                case OI_Runtime.TOIComConnectionStatus.oicsDisconnecting:
                    connectionStatus = Loc.inf_disconnecting;
                    connectionColor = Views.Utils.ColorWarn;
                    break;
                case OI_Runtime.TOIComConnectionStatus.oicsDisconnected:
                    connectionStatus = Loc.inf_disconnected;
                    connectionColor = Views.Utils.ColorError;
                    break;
                case OI_Runtime.TOIComConnectionStatus.oicsNoTargetInfo:
                case OI_Runtime.TOIComConnectionStatus.oicsNoResponse:
                    connectionStatus = Loc.inf_noresponse;
                    connectionColor = Views.Utils.ColorWarn;
                    break;
            }

            if (commManager.Project.ConnectionStatus != OI_Runtime.TOIComConnectionStatus.oicsDisconnected)
            {
                string connectionString = "";

                // An exception from ConnectionString is swallowed and the string stays empty, so
                // the status reads like "Connecting: ".
                try
                {
                    connectionString = commManager.Project.ConnectionString;
                }
                catch (Exception)
                {
                }

                var frameCnt = commManager.Project.ConnectionFRC;

                connectionStatus = $"{connectionStatus}: {connectionString}";
                // Masking with 3 keeps the low two bits, so the symbol cycles through the four
                // frames; for example, a count of 6 gives index 2, the vertical line.
                connectionSymbol = symbols[frameCnt & 3];

                LabConnectionSymbol.IsVisible = true;
            }
            else
            {
                // When disconnected, the spinner is hidden and the status shows no connection
                // string.
                LabConnectionSymbol.IsVisible = false;
            }

            LabConnectionStatus.TextColor = connectionColor;
            LabConnectionStatus.Text = connectionStatus;
            
            LabConnectionSymbol.TextColor = connectionColor;
            LabConnectionSymbol.Text = connectionSymbol;
        }

        private void OnCommProgressHandler(TOIProgressEvent eventCode, int progressValue, string eventText)
        {
            switch (eventCode)
            {
                case TOIProgressEvent.oipeStart:
                    PanelProgress.IsVisible = true;
                    // Resetting the bar to 0 here clears any value left from an earlier run,
                    // because oipeStop only hides the panel.
                    progressMaxValue = progressValue;
                    ProgressBar.Progress = 0;
                    LabCommProgress.Text = eventText;
                    break;
                case TOIProgressEvent.oipeAdvance:
                    // For example, 30 with a start total of 120 shows 0.25.
                    ProgressBar.Progress = progressValue / (double)progressMaxValue;
                    break;
                case TOIProgressEvent.oipeStop:
                    PanelProgress.IsVisible = false;
                    break;
            }
        }
    }
}
