/*
 * Shows one phase's daily energy figures in a Xamarin.Forms grid: four value labels, a pie chart
 * and a column chart. The constructor builds both OxyPlot models once, with labels, axes and input
 * turned off. BindToPhase stores the phase data and hooks each of the four data items to its own
 * handler. Every handler refreshes its label, then redraws both charts from the stored phase
 * fields, so BindToPhase must run before any handler fires. Size changes rescale the column plot
 * from the parent's width.
 */
using System;
using System.Collections.Generic;
using OI_Runtime;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static QuareRia.Runtime.DataItems;
using static QuareRia.Runtime.DataItemExtensions;
using ResourceLib;
using QuareRia.Runtime;

namespace QuareRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CtrlDayStatGrid : Grid
    {
        string title;

        public string Title
        {
            get => title;
            set
            {
                title = value;
                // BindingContext is this control, so raising the event lets XAML bindings on Title
                // pick up the new value.
                OnPropertyChanged(nameof(Title));
            }
        }

        public event Action Tapped;

        public CtrlDayStatGrid()
        {
            InitializeComponent();
            BindingContext = this;

            PlotModel mPie = new PlotModel
            {
                IsLegendVisible = false,
                PlotAreaBorderColor = OxyColors.Transparent
            };

            pieSeries = new PieSeries
            {
                StrokeThickness = 0.25,
                AngleSpan = 360,
                StartAngle = 0,
                OutsideLabelFormat = "",
                InsideLabelFormat = "",
                TickHorizontalLength = 0.0,
                TickRadialLength = 0.0,
                Selectable = false
            };

            // The slices are created once here; each later update passes this same series to
            // ChartHelpers instead of building a new one.
            pieSeries.AddPieChartSlices();
            mPie.Series.Add(pieSeries);
            PlotPie.Model = mPie;
            // Both plots ignore input so that taps fall through to the grid's own tap recognizer.
            PlotPie.InputTransparent = true;

            PlotModel mBar = new PlotModel
            {
                PlotAreaBorderColor = OxyColors.Transparent,
                Padding = new OxyThickness(4)
            };

            // The list is kept in a field and is also the series' ItemsSource, so each update
            // hands this same list to UpdateDayBarChart.
            barItems = ChartHelpers.CreateDayBarItems();

            barSeries = new ColumnSeries
            {
                StrokeThickness = 0,
                Selectable = false,
                LabelFormatString = "",
                ItemsSource = barItems
            };

            CategoryAxis barAxis = new CategoryAxis
            {
                Position = OxyPlot.Axes.AxisPosition.Bottom,
                GapWidth = 0.4,
                IsAxisVisible = false,
            };

            LinearAxis verAxis = new LinearAxis
            {
                Position = OxyPlot.Axes.AxisPosition.Left,
                IsAxisVisible = false
            };

            mBar.Axes.Add(barAxis);
            mBar.Axes.Add(verAxis);
            mBar.Series.Add(barSeries);
            PlotBar.Model = mBar;
            PlotBar.InputTransparent = true;

            // The column width depends on the parent's width, so it is recomputed on every resize
            // as well as in BindToPhase.
            this.SizeChanged += (s, e) => UpdateSize();

            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => { Tapped(); }) });
        }

        PhaseStat currentPhase;
        /// <summary>
        /// Passed unchanged to the pie update, which receives null when no total is supplied.
        /// </summary>
        PhaseStat? totalPhase;
        PhaseStat[] phases;
        PieSeries pieSeries;
        ColumnSeries barSeries;
        List<ColumnItem> barItems;

        public void BindToPhase(PhaseStat currentPhase, PhaseStat? totalPhase, PhaseStat[] phases)
        {
            this.currentPhase = currentPhase;
            this.totalPhase = totalPhase;
            this.phases = phases;

            // Each item gets its own handler so that the label is coloured with that figure's own
            // active colour.
            Binding.BindToLabel(currentPhase.Surplus, LabSurplus, UpdateSurplus, true, false);
            Binding.BindToLabel(currentPhase.ConsumptionHT, LabConsHT, UpdateConsHT, true, false);
            Binding.BindToLabel(currentPhase.ConsumptionLT, LabConsLT, UpdateConsLT, true, false);
            Binding.BindToLabel(currentPhase.Produced, LabProduced, UpdateProduced, true, false);
            UpdateSize();
        }

        void UpdateProduced(OIDataItem item) => OnValueUpdated(currentPhase.Produced, LabProduced, Utils.ColorStatsProduced);

        void UpdateConsLT(OIDataItem item) => OnValueUpdated(currentPhase.ConsumptionLT, LabConsLT, Utils.ColorStatsConsLT);

        void UpdateConsHT(OIDataItem item) => OnValueUpdated(currentPhase.ConsumptionHT, LabConsHT, Utils.ColorStatsConsHT);

        void UpdateSurplus(OIDataItem item) => OnValueUpdated(currentPhase.Surplus, LabSurplus, Utils.ColorStatsSurplus);

        /// <summary>
        /// A value of 0 shows in the default colour and any other value, such as 5, in the active
        /// colour. A change to any one of the four items redraws both charts, because the charts
        /// combine all of the phase's values.
        /// </summary>
        void OnValueUpdated(OIDataItem item, Label label, Color activeColor)
        {
            label.Text = item.GetValueAsTextWithUnit();

            if (item.ValueAsInt == 0)
                label.TextColor = Binding.ColorValueDefault;
            else
                label.TextColor = activeColor;

            ChartHelpers.UpdateDayPieChart(pieSeries, currentPhase, totalPhase);
            PlotPie.Model.InvalidatePlot(true);

            ChartHelpers.UpdateDayBarChart(PlotBar.Model, barItems, currentPhase, phases);
            PlotBar.Model.InvalidatePlot(true);
        }

        void UpdateSize()
        {
            // Example: a parent 800 wide gives a plot width of 100 and a column width of 25.
            PlotBar.WidthRequest = ParentView.Width / 8;
            barSeries.ColumnWidth = PlotBar.WidthRequest / 4;

            PlotPie.Model.InvalidatePlot(true);
            PlotBar.Model.InvalidatePlot(true);
        }
    }
}
