/*
 * Builds the statistics page's OxyPlot charts for the period chosen at construction: pie and bar
 * pairs for the day mode, or column charts of daily or monthly totals for the other modes. For the
 * column modes, the five statistic kinds are read from DataItems into one ColumnSeries each. Month
 * and year split them across a production chart and a consumption chart, whose date axes
 * SetupAxisSync and SyncChartAxes keep in step using a shared reentrancy flag. Axis labels are
 * derived from a timestamp taken when the page is created, with category 0 as the most recent
 * period. FitChartColumns recomputes each column chart's visible range whenever its view is
 * resized.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using ResourceLib;
using System;
using System.Collections.Generic;
using QuareRia.Runtime;
using Xamarin.Forms;

namespace QuareRia.Views
{
    public partial class PageStatCharts : ContentPage
    {
        /// <summary>
        /// Captured once so every axis label on this page is computed from the same moment, even if
        /// the page stays open past midnight.
        /// </summary>
        DateTime now = DateTime.Now;
        /// <summary>
        /// Parallel to phaseStatPropTitles and indexed by the same phaseIdx that is passed to
        /// GetFinalValue, so entry i colours the series for statistic kind i; both arrays hold
        /// PhaseStatPropCount (5) entries.
        /// </summary>
        Color[] phaseStatPropColors = new Color[]
        {
            Utils.ColorStatsProduced, Utils.ColorStatsSurplus, Utils.ColorStatsConsSelf, Utils.ColorStatsConsHT, Utils.ColorStatsConsLT
        };
        internal string[] phaseStatPropTitles = new string[]
        {
            Loc.stat_prod, Loc.stat_surplus, Loc.stat_cons_self, Loc.stat_cons_ht, Loc.stat_cons_lt
        };

        /// <summary>
        /// Chooses which Build method the constructor runs; a value outside these four builds no
        /// charts and leaves GridMain as the XAML defined it.
        /// </summary>
        public enum Mode
        {
            ChartsDay = 0,
            ChartsWeek = 1,
            ChartsMonth = 2,
            ChartsYear = 3
        }
        Mode mode;
        DataItems dataItems;

        /// <summary>
        /// The components must be initialized before the switch, because every Build method writes
        /// into GridMain.
        /// </summary>
        public PageStatCharts(Mode mode, DataItems dataItems)
        {
            this.mode = mode;
            this.dataItems = dataItems;

            InitializeComponent();
            switch (this.mode)
            {
                case Mode.ChartsDay:
                    BuildDayCharts();
                    break;
                case Mode.ChartsWeek:
                    BuildWeekCharts();
                    break;
                case Mode.ChartsMonth:
                    BuildMonthCharts();
                    break;
                case Mode.ChartsYear:
                    BuildYearCharts();
                    break;
            }
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Keeps a 2-unit margin on the left, top and right but none at the bottom; the padding is
        /// only assigned when it differs from that value.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            Thickness padding = new Thickness(2, 2, 2, 0);
            if (LayoutMain.Padding != padding)
            {
                LayoutMain.Padding = padding;
            }
        }
        /// <summary>
        /// The number of statistic kinds, matching the lengths of the colour and title arrays;
        /// MaxMonthCountDisp is the number of month categories shown in year mode.
        /// </summary>
        const int PhaseStatPropCount = 5;
        const int MaxMonthCountDisp = 12;

        /// <summary>
        /// Shows 12 monthly columns: production and surplus in the top chart, and the three
        /// consumption kinds in the bottom chart.
        /// </summary>
        void BuildYearCharts()
        {
            PrepareGrid(2);

            PlotView plotView = new PlotView();
            PlotView plotViewCons = new PlotView();
            GridMain.Children.Add(plotView, 0, 0);
            GridMain.Children.Add(plotViewCons, 0, 1);

            var chartModel = new CustomPlotModel(false)
            {
                Title = Loc.stat_prod
            };
            var chartModelCons = new CustomPlotModel(true)
            {
                Title = Loc.stat_cons,
            };

            List<ColumnItem>[] listData = new List<ColumnItem>[PhaseStatPropCount];
            for (int phaseIdx = 0; phaseIdx < PhaseStatPropCount; phaseIdx++)
            {
                listData[phaseIdx] = new List<ColumnItem>();
                for (int item = 0; item < MaxMonthCountDisp; item++)
                {
                    // Item index i is the month i months before yesterday's month, matching the
                    // labels produced by YearDateTimeAxisFormatter.
                    listData[phaseIdx].Add(new ColumnItem() { Value = dataItems.StatMonthPhase[item].GetFinalValue(phaseIdx) });
                }
            }

            ColumnSeries[] columnSeries = new ColumnSeries[PhaseStatPropCount];
            for (int phaseIdx = 0; phaseIdx < PhaseStatPropCount; phaseIdx++)
            {
                columnSeries[phaseIdx] = new ColumnSeries()
                {
                    Title = phaseStatPropTitles[phaseIdx],
                    StrokeThickness = 0,
                    LabelFormatString = "{0}",
                    TrackerFormatString = "{0}: {2} " + Loc.kwh,
                    FillColor = phaseStatPropColors[phaseIdx].ToOxyColor(),
                    ItemsSource = listData[phaseIdx]
                };

                // PhaseStatPropCount - 3 is 2, so indices 0 and 1 (produced, surplus) go to the
                // production chart and indices 2 to 4 go to the consumption chart.
                if (phaseIdx < PhaseStatPropCount - 3)
                {
                    chartModel.Series.Add(columnSeries[phaseIdx]);

                    // This data-less copy keeps the first two titles and colours in the
                    // consumption chart's series list, so its remaining series keep the same
                    // positions and colours as in the shared layout.
                    chartModelCons.Series.Add(new ColumnSeries()
                    {
                        Title = columnSeries[phaseIdx].Title,
                        FillColor = columnSeries[phaseIdx].FillColor,
                    });
                }
                else
                {
                    chartModelCons.Series.Add(columnSeries[phaseIdx]);
                }
            }

            chartModel.Axes.Add(CreateDateCategoryAxis(MaxMonthCountDisp, YearDateTimeAxisFormatter, 1));
            chartModel.Axes.Add(CreateDefaultValueAxis());

            chartModelCons.Axes.Add(CreateDateCategoryAxis(MaxMonthCountDisp, YearDateTimeAxisFormatter, 1));
            chartModelCons.Axes.Add(CreateDefaultValueAxis());

            // Initial view before the first SizeChanged lets FitChartColumns size it: from -0.5 to
            // 4 covers about four and a half month slots.
            chartModel.Axes[0].Zoom(-0.5, 4);
            chartModelCons.Axes[0].Zoom(-0.5, 4);

            // The date axes must already be at Axes[0] here, because the sync handlers always
            // address the first axis.
            SetupAxisSync(chartModel, chartModelCons);

            plotView.Model = chartModel;
            plotViewCons.Model = chartModelCons;

            // Refits whenever the production view changes size; the consumption chart is zoomed by
            // the same call, so both views show the same number of columns.
            plotView.SizeChanged += (s, e) =>
            {
                FitChartColumns(plotView, "444.44", chartModel, chartModelCons);
            };
        }
        /// <summary>
        /// Computes how many category groups fit across the view from measured label widths, then
        /// zooms the date axis (Axes[0]) of one or both models to that count. A sample label string
        /// stands in for one column's width.
        /// </summary>
        static void FitChartColumns(PlotView plotView, string columnLabelTemplate, PlotModel modelMain, PlotModel modelAdditional)
        {
            // fit 5 items
            double labelWidth = App.PlatformServices.MeasureText("MMMMMM", modelMain.DefaultFontSize, modelMain.DefaultFont).Width + modelMain.Padding.Left + modelMain.Padding.Right;
            // This is the width of one column's value label, measured with the main model's font.
            var measureTxt = App.PlatformServices.MeasureText(columnLabelTemplate, modelMain.DefaultFontSize, modelMain.DefaultFont);

            // A group is three labels wide when two charts are paired, and five when a single
            // chart shows all five kinds.
            int itemCount = 3;
            if (modelAdditional == null) itemCount = 5;
            var groupSize = measureTxt.Width * itemCount;
            // Widens the group by 0.15 of its size on each side, the same 0.15 used as GapWidth by
            // CreateDateCategoryAxis. For example, a 30-unit label gives 3 × 30 = 90, plus 2 ×
            // 13.5 = 117.
            groupSize = groupSize + (groupSize * 0.15) * 2;

            // Continuing the example, a 400-wide view with a 60-unit value-axis allowance gives
            // 340 / 117 ≈ 2.9 groups. That value becomes the axis maximum, so a range of about 3.4
            // category slots is shown from -0.5.
            var itemsToShow = (plotView.Width - labelWidth) / groupSize;

            // The additional model is zoomed here as well as through the sync handlers, so it
            // still matches even if Zoom does not raise AxisChanged.
            modelMain.Axes[0].Zoom(-0.5, itemsToShow);
            if (modelAdditional != null)
            {
                modelAdditional.Axes[0].Zoom(-0.5, itemsToShow);
            }
        }
        /// <summary>
        /// Same structure as BuildYearCharts, but with Consts.StatsDayCount daily columns and day
        /// labels.
        /// </summary>
        void BuildMonthCharts()
        {
            PrepareGrid(2);

            PlotView plotView = new PlotView();
            PlotView plotViewCons = new PlotView();
            GridMain.Children.Add(plotView, 0, 0);
            GridMain.Children.Add(plotViewCons, 0, 1);

            var chartModel = new CustomPlotModel(false)
            {
                Title = Loc.stat_prod,
            };
            var chartModelCons = new CustomPlotModel(true)
            {
                Title = Loc.stat_cons,
            };

            List<ColumnItem>[] listData = new List<ColumnItem>[PhaseStatPropCount];
            for (int phaseIdx = 0; phaseIdx < PhaseStatPropCount; phaseIdx++)
            {
                listData[phaseIdx] = new List<ColumnItem>();
                for (int item = 0; item < Consts.StatsDayCount; item++)
                {
                    // The second index, Consts.PhaseCount, selects the entry that BuildDayCharts
                    // treats as the L1+L2+L3 total, so every column is the sum over all phases.
                    listData[phaseIdx].Add(new ColumnItem() { Value = dataItems.StatDaysPhase[item, Consts.PhaseCount].GetFinalValue(phaseIdx) });
                }
            }

            ColumnSeries[] columnSeries = new ColumnSeries[PhaseStatPropCount];
            for (int phaseIdx = 0; phaseIdx < PhaseStatPropCount; phaseIdx++)
            {
                columnSeries[phaseIdx] = new ColumnSeries()
                {
                    Title = phaseStatPropTitles[phaseIdx],
                    StrokeThickness = 0,
                    LabelFormatString = "{0}",
                    TrackerFormatString = "{0}: {2} " + Loc.kwh,
                    FillColor = phaseStatPropColors[phaseIdx].ToOxyColor(),
                    ItemsSource = listData[phaseIdx]
                };

                if (phaseIdx < PhaseStatPropCount - 3)
                {
                    chartModel.Series.Add(columnSeries[phaseIdx]);

                    chartModelCons.Series.Add(new ColumnSeries()
                    {
                        Title = columnSeries[phaseIdx].Title,
                        FillColor = columnSeries[phaseIdx].FillColor,
                    });
                }
                else
                {
                    chartModelCons.Series.Add(columnSeries[phaseIdx]);
                }
            }

            chartModel.Axes.Add(CreateDateCategoryAxis(Consts.StatsDayCount, DateTimeAxisFormatter, 1));
            chartModel.Axes.Add(CreateDefaultValueAxis());

            chartModelCons.Axes.Add(CreateDateCategoryAxis(Consts.StatsDayCount, DateTimeAxisFormatter, 1));
            chartModelCons.Axes.Add(CreateDefaultValueAxis());

            chartModel.Axes[0].Zoom(-0.5, 5);
            chartModelCons.Axes[0].Zoom(-0.5, 5);

            SetupAxisSync(chartModel, chartModelCons);

            plotView.Model = chartModel;
            plotViewCons.Model = chartModelCons;

            plotView.SizeChanged += (s, e) =>
            {
                FitChartColumns(plotView, "44.44", chartModel, chartModelCons);
            };
        }
        /// <summary>
        /// Builds one chart holding all five kinds side by side for the first Consts.StatsWeekCount
        /// days. The days come from the same StatDaysPhase table used by month mode, so there is no
        /// second chart to sync.
        /// </summary>
        void BuildWeekCharts()
        {
            PrepareGrid(1);

            PlotView plotView = new PlotView();
            GridMain.Children.Add(plotView, 0, 0);

            var chartModel = new CustomPlotModel(true)
            {
                Title = Loc.stat_week_chart,
            };

            List<ColumnItem>[] listData = new List<ColumnItem>[PhaseStatPropCount];
            for (int phaseIdx = 0; phaseIdx < PhaseStatPropCount; phaseIdx++)
            {
                listData[phaseIdx] = new List<ColumnItem>();
                for (int item = 0; item < Consts.StatsWeekCount; item++)
                {
                    listData[phaseIdx].Add(new ColumnItem() { Value = dataItems.StatDaysPhase[item, Consts.PhaseCount].GetFinalValue(phaseIdx) });
                }
            }
            ColumnSeries[] columnSeries = new ColumnSeries[PhaseStatPropCount];
            for (int phaseIdx = 0; phaseIdx < PhaseStatPropCount; phaseIdx++)
            {
                columnSeries[phaseIdx] = new ColumnSeries()
                {
                    Title = phaseStatPropTitles[phaseIdx],
                    StrokeThickness = 0,
                    LabelFormatString = "{0}",
                    TrackerFormatString = "{0}: {2} " + Loc.kwh,
                    FillColor = phaseStatPropColors[phaseIdx].ToOxyColor(),
                    ItemsSource = listData[phaseIdx]
                };
                chartModel.Series.Add(columnSeries[phaseIdx]);
            }

            var dateAxis = CreateDateCategoryAxis(Consts.StatsWeekCount, DateTimeAxisFormatter, 1);
            var valueAxis = CreateDefaultValueAxis();

            chartModel.Axes.Add(dateAxis);
            chartModel.Axes.Add(valueAxis);

            dateAxis.Zoom(-0.5, 3);

            plotView.Model = chartModel;
            plotView.SizeChanged += (s, e) =>
            {
                // Passing null selects the five-label group width and skips the second zoom.
                FitChartColumns(plotView, "144.44", chartModel, null);
            };
        }
        /// <summary>
        /// Set while SyncChartAxes is zooming the other chart, so that an AxisChanged raised by
        /// that zoom does not sync back into the chart that started it.
        /// </summary>
        bool isInternalChange;

        /// <summary>
        /// Links the two charts in both directions, so panning or zooming either date axis moves
        /// the other one.
        /// </summary>
        void SetupAxisSync(PlotModel modelProd, PlotModel modelCons)
        {
            modelProd.Axes[0].AxisChanged += (s, e) => { SyncChartAxes(modelProd, modelCons); };
            modelCons.Axes[0].AxisChanged += (s, e) => { SyncChartAxes(modelCons, modelProd); };
        }
        void SyncChartAxes(PlotModel modelChanged, PlotModel modelToSync)
        {
            if (isInternalChange) return;
            isInternalChange = true;
            // Copies the actual visible range rather than the configured Minimum and Maximum, so
            // the target shows exactly what the user sees.
            modelToSync.Axes[0].Zoom(modelChanged.Axes[0].ActualMinimum, modelChanged.Axes[0].ActualMaximum);
            // Redraws with the new range without re-reading the series data.
            modelToSync.InvalidatePlot(updateData: false);
            isInternalChange = false;
        }
        /// <summary>
        /// Category index k is labelled with the day k + 1 days before now, in day.month. form;
        /// index 0 is yesterday and index 2 is three days back. Math.Ceiling maps any fractional
        /// value up to the next whole index.
        /// </summary>
        string DateTimeAxisFormatter(double arg)
        {
            return now.AddDays(-1 - Math.Ceiling(arg)).ToString("d.M.");
        }
        /// <summary>
        /// Steps back from yesterday rather than from now, so on the first day of a month index 0
        /// already labels the previous month. Index 2 is the month two months before that one.
        /// </summary>
        string YearDateTimeAxisFormatter(double arg)
        {
            int monthsBack = (int)Math.Ceiling(arg);
            DateTime month = now.AddDays(-1);
            month = month.AddMonths(-monthsBack);
            return month.ToString("MM-yyyy");
        }
        /// <summary>
        /// Replaces the grid with a single star column and rowCount equal star rows; charts are
        /// then placed at column 0 and rows 0 to rowCount - 1.
        /// </summary>
        void PrepareGrid(int rowCount)
        {
            GridMain.RowDefinitions.Clear();
            GridMain.ColumnDefinitions.Clear();
            GridMain.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Star });
            for (int x = 0; x < rowCount; x++)
            {
                GridMain.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Star });
            }
        }
        /// <summary>
        /// Centres category i on the integer i by spanning from -0.5 to count - 0.5. The absolute
        /// limits stop panning past the first or last category. Every caller passes 1 for
        /// majorStep, so each category gets a gridline.
        /// </summary>
        CategoryAxis CreateDateCategoryAxis(int count, Func<double, string> labelFormatter, int majorStep = 1)
        {
            var dateAxis = new CategoryAxis()
            {
                Position = AxisPosition.Bottom,
                Minimum = -0.5,
                Maximum = count - 0.5,
                AbsoluteMinimum = -0.5,
                AbsoluteMaximum = count - 0.5,
                IsAxisVisible = true,

                GapWidth = 0.15,
                LabelFormatter = labelFormatter,

                TickStyle = TickStyle.None,
                MajorTickSize = 1,
                MajorStep = majorStep,
                MajorGridlineStyle = LineStyle.Dash,
                MinorGridlineStyle = LineStyle.None,
            };
            return dateAxis;
        }
        /// <summary>
        /// Values start at zero and keep 20% headroom above the tallest column. Zoom and pan are
        /// disabled, so user gestures only move the date axis.
        /// </summary>
        LinearAxis CreateDefaultValueAxis()
        {
            var axis = new LinearAxis()
            {
                Position = AxisPosition.Left,
                Minimum = 0,
                AbsoluteMinimum = 0,
                MaximumPadding = .2,
                Unit = Loc.kwh,
                IsAxisVisible = true,
                MajorTickSize = 5,
                MajorGridlineStyle = LineStyle.Dash,
                IsZoomEnabled = false,
                IsPanEnabled = false,
            };
            return axis;
        }
        /// <summary>
        /// Lays out a 2×2 block of pie and bar pairs, with each pie in a star column and its bar
        /// chart in the auto column to its right, and places a shared legend below them.
        /// </summary>
        void BuildDayCharts()
        {
            GridMain.RowDefinitions.Clear();
            GridMain.ColumnDefinitions.Clear();

            GridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            GridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            GridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            GridMain.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            // The auto-height third row holds only the legend, so the two star rows split the
            // remaining height between the chart pairs.
            GridMain.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var phases = TabStats.Phases;
            // TabStats.Phases holds L1 to L3 at indices 0 to 2, and the total at index
            // Consts.PhaseCount.
            var totalPhase = phases[Consts.PhaseCount];

            // The total chart passes null as totalPhase, while each single-phase chart passes the
            // total so ChartHelpers can relate the phase to it.
            InitDayChart(0, 0, $"{Loc.stat_cons} L1+L2+L3", totalPhase, null, phases);
            InitDayChart(0, 2, $"{Loc.stat_cons} L1", phases[0], totalPhase, phases);
            InitDayChart(1, 0, $"{Loc.stat_cons} L2", phases[1], totalPhase, phases);
            InitDayChart(1, 2, $"{Loc.stat_cons} L3", phases[2], totalPhase, phases);

            // Shows a legend only: the series below carry titles and colours but no data, and both
            // axes are hidden so only the legend is drawn.
            var modelLegend = new PlotModel()
            {
                IsLegendVisible = true,
                LegendPlacement = LegendPlacement.Outside,
                LegendPosition = LegendPosition.TopCenter,
                LegendOrientation = LegendOrientation.Horizontal,
                Padding = new OxyThickness(4),
                LegendPadding = 0,
                PlotAreaBorderColor = OxyColors.Transparent,
            };
            for (int phaseIdx = 0; phaseIdx < PhaseStatPropCount; phaseIdx++)
            {
                modelLegend.Series.Add(new ColumnSeries
                {
                    Title = phaseStatPropTitles[phaseIdx],
                    FillColor = phaseStatPropColors[phaseIdx].ToOxyColor()
                });
            }
            CategoryAxis catAxisLegend = new CategoryAxis()
            {
                IsAxisVisible = false
            };
            LinearAxis linAxisLegend = new LinearAxis()
            {
                IsAxisVisible = false
            };
            modelLegend.Axes.Add(catAxisLegend);
            modelLegend.Axes.Add(linAxisLegend);
            PlotView plotLegend = new PlotView();

            plotLegend.Model = modelLegend;
            // Four legend-font lines of height leave room for the single horizontal legend row
            // plus padding.
            plotLegend.HeightRequest = modelLegend.LegendFontSize * 4;

            // Spans columns 0 to 3 of row 2, so the legend sits across both pie and bar pairs.
            GridMain.Children.Add(plotLegend, 0, 4, 2, 3);
        }

        /// <summary>
        /// Adds one pie chart at (column, row) and its bar chart at (column + 1, row), filling both
        /// through ChartHelpers.
        /// </summary>
        void InitDayChart(int row, int column, string pieTitle, DataItems.PhaseStat currentPhase, DataItems.PhaseStat? totalPhase, DataItems.PhaseStat[] phases)
        {
            var model = new PlotModel()
            {
                Title = pieTitle,
                IsLegendVisible = false,
                PlotAreaBorderColor = OxyColors.Transparent,
                Padding = new OxyThickness(4),
            };
            // An empty TrackerFormatString disables the touch tracker and an empty
            // OutsideLabelFormat hides outside labels. In an OxyPlot PieSeries, {1} in the inside
            // format is the slice's label, so each slice shows its name.
            var pieSeries = new PieSeries()
            {
                StrokeThickness = 0.25,
                InsideLabelPosition = 0.7,
                AngleSpan = 360,
                StartAngle = 0,
                TrackerFormatString = "",
                OutsideLabelFormat = "",
                InsideLabelFormat = "{1}",
                TickHorizontalLength = 0.0,
                TickRadialLength = 0.0
            };

            pieSeries.AddPieChartSlices();

            model.Series.Add(pieSeries);
            // The series must be in the model before it is filled with the phase values.
            ChartHelpers.UpdateDayPieChart(pieSeries, currentPhase, totalPhase);

            var plot = new PlotView();
            plot.Model = model;
            GridMain.Children.Add(plot, column, row);

            var barModel = new PlotModel()
            {
                Title = Loc.stat_prod,
                PlotAreaBorderColor = OxyColors.Transparent,
                Padding = new OxyThickness(4),
            };
            var barSeries = new CustomColumnSeries()
            {
                StrokeThickness = 0,
                LabelFormatString = "{0:0.00}",
                TrackerFormatString = "",
                ItemsSource = ChartHelpers.CreateDayBarItems(),
            };
            // Smaller fonts are set on iOS and Android so titles and labels fit the narrow grid
            // cells; other platforms keep OxyPlot's defaults.
            if (Device.RuntimePlatform == "iOS")
            {
                model.TitleFontSize = barModel.TitleFontSize = 9;
                model.DefaultFontSize = barModel.DefaultFontSize = pieSeries.FontSize = 8;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                model.TitleFontSize = barModel.TitleFontSize = 12;
                model.DefaultFontSize = barModel.DefaultFontSize = pieSeries.FontSize = 10;
            }
            CategoryAxis cat = new CategoryAxis()
            {
                Position = AxisPosition.Bottom,
                GapWidth = 0.4,
                IsAxisVisible = false,
            };
            LinearAxis lin = new LinearAxis
            {
                Position = AxisPosition.Left,
                IsAxisVisible = false,
            };

            barModel.Axes.Add(cat);
            barModel.Axes.Add(lin);
            barModel.Series.Add(barSeries);
            // The cast requires CreateDayBarItems to return a List<ColumnItem>; if it returned
            // another type, this call would throw an InvalidCastException.
            ChartHelpers.UpdateDayBarChart(barModel, (List<ColumnItem>)barSeries.ItemsSource, currentPhase, phases);

            var plotBar = new PlotView
            {
                Model = barModel,
                InputTransparent = true,
            };
            GridMain.Children.Add(plotBar, column + 1, row);

            // Subscribes to the page's SizeChanged once per InitDayChart call, so four handlers
            // are attached. For example, a 360-wide page gives a bar view 60 wide with 15-wide
            // columns, and the plot is re-evaluated with its data.
            SizeChanged += (s, e) =>
            {
                plotBar.WidthRequest = Width / 6;
                barSeries.ColumnWidth = plotBar.WidthRequest / 4;
                plotBar.Model.InvalidatePlot(true);
            };
        }
    }
}
