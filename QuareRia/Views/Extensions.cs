/*
 * Helpers that fill and restyle OxyPlot charts of per-phase energy statistics. Pie charts are set
 * up once by AddPieChartSlices, and UpdateDayPieChart then replaces the four slices in place
 * through SetSlice. Bar charts take their two columns from CreateDayBarItems, and
 * UpdateDayBarChart rescales the value axis and sets the column values. CustomPlotModel keeps the
 * render context from its latest render. CustomColumnSeries draws each column's value with the
 * unit on a second line above the bar.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Xamarin.Forms;
using ResourceLib;
using System;
using System.Collections.Generic;
using System.Linq;
using static QuareRia.Runtime.DataItems;
using Xamarin.Forms;
using QuareRia.Runtime;

namespace QuareRia.Views
{
    static class ChartHelpers
    {
        /// <summary>
        /// Index 0 is produced and index 1 is surplus, and UpdateDayBarChart writes to them by
        /// these positions.
        /// </summary>
        public static List<ColumnItem> CreateDayBarItems()
        {
            return new List<ColumnItem>()
            {
                new ColumnItem() { Value = 0, Color = Utils.ColorStatsProduced.ToOxyColor() },
                new ColumnItem() { Value = 0, Color = Utils.ColorStatsSurplus.ToOxyColor() },
            };
        }

        /// <summary>
        /// Slice indices follow the order made by AddPieChartSlices, so that must run first. The
        /// gray rest slice is the total minus ConsumptionSum, clamped at zero: a total of 10 and a
        /// sum of 4 give 6. Without totalPhase the total equals the sum, so the rest is 0.
        /// </summary>
        public static void UpdateDayPieChart(PieSeries series, PhaseStat currentPhase, PhaseStat? totalPhase)
        {
            double sum = currentPhase.ConsumptionSum;
            double total = double.NaN;
            if (totalPhase.HasValue)
            {
                total = totalPhase.Value.ConsumptionSum;
            }
            else
            {
                total = sum;
            }
            double totalLeft = Math.Max(total - sum, 0.0);
            // If either value is near zero, the rest is forced to 1.0 so that the pie still draws
            // a full gray circle.
            if (total < 0.001 || sum < 0.001)
            {
                totalLeft = 1.0;
            }
            var FmtString = "{0:0.00}" + Loc.kwh;
            // Values at or below 0.001 get an empty label, so tiny slices stay unlabelled.
            Func<double, string> CreateValueStr = (value) => { return value > 0.001 ? string.Format(FmtString, value) : ""; };
            series.SetSlice(3, totalLeft, "");
            series.SetSlice(2, currentPhase.SelfConsumption, CreateValueStr(currentPhase.SelfConsumption)); // Selbstverbrauch
            series.SetSlice(1, currentPhase.ConsumptionHT.GetValueFinal(), CreateValueStr(currentPhase.ConsumptionHT.GetValueFinal())); // NS
            series.SetSlice(0, currentPhase.ConsumptionLT.GetValueFinal(), CreateValueStr(currentPhase.ConsumptionLT.GetValueFinal())); // NSR
        }

        /// <summary>
        /// The value axis is scaled over every phase, not just the current one, so the scale does
        /// not change when the user switches phases. A largest value of 20 gives a maximum of 22.
        /// If phases is empty or all zero, the maximum is 0.
        /// </summary>
        public static void UpdateDayBarChart(PlotModel model, List<ColumnItem> items, PhaseStat currentPhase, PhaseStat[] phases)
        {
            double maxValue = 0.0;
            foreach (var phase in phases)
            {
                maxValue = Math.Max(maxValue, phase.Produced.GetValueFinal());
                maxValue = Math.Max(maxValue, phase.Surplus.GetValueFinal());
            }

            // This needs at least two axes on the model, and items needs the two entries from
            // CreateDayBarItems.
            model.Axes[1].Maximum = maxValue * 1.1;
            model.Axes[1].AbsoluteMaximum = maxValue * 1.1;
            items[0].Value = currentPhase.Produced.GetValueFinal();
            items[1].Value = currentPhase.Surplus.GetValueFinal();
        }
    }

    static class Extensions
    {
        /// <summary>
        /// Maps an index to one statistic: 0 is produced, 1 is surplus, 2 is self consumption, 3 is
        /// HT and 4 is LT. Any other index gives 0.0. This order differs from the pie slice order.
        /// </summary>
        public static double GetFinalValue(this PhaseStat stat, int propIndex)
        {
            switch (propIndex)
            {
                case 0:
                    return stat.Produced.GetValueFinal();

                case 1:
                    return stat.Surplus.GetValueFinal();

                case 2:
                    return stat.SelfConsumption;

                case 3:
                    return stat.ConsumptionHT.GetValueFinal();

                case 4:
                    return stat.ConsumptionLT.GetValueFinal();

                default:
                    return 0.0;
            }
        }


        /// <summary>
        /// Adds four slices in a fixed order. SetSlice can only replace existing slices, so this
        /// must be called first. The rest slice starts at 1.0 so that an empty pie shows as gray.
        /// </summary>
        public static void AddPieChartSlices(this PieSeries series)
        {
            series.Slices.Add(new PieSlice("", 0.0) { Fill = Utils.ColorStatsConsLT.ToOxyColor() });
            series.Slices.Add(new PieSlice("", 0.0) { Fill = Utils.ColorStatsConsHT.ToOxyColor() });
            series.Slices.Add(new PieSlice("", 0.0) { Fill = Utils.ColorStatsConsSelf.ToOxyColor() }); // Self consumption
            series.Slices.Add(new PieSlice("", 1.0) { Fill = Xamarin.Forms.Color.LightGray.ToOxyColor() }); // Rest: Gray
        }

        /// <summary>
        /// A slice's value and label are fixed when it is made, so the slice at the index is
        /// replaced by one with the same fill.
        /// </summary>
        internal static void SetSlice(this PieSeries series, int index, double value, string label)
        {
            series.Slices[index] = new PieSlice(label, value) { Fill = series.Slices[index].Fill };
        }

        public static void DrawLabel(this IRenderContext rc, ScreenPoint pt, string text, double fontSize, string font, double weight)
        {
            // The text is black, not rotated, and its bottom edge is centred on pt.
            rc.DrawText(pt, text, Xamarin.Forms.Color.Black.ToOxyColor(), font, fontSize, weight, 0, HorizontalAlignment.Center, VerticalAlignment.Bottom);
        }
    }
    class CustomPlotModel : PlotModel
    {
        /// <summary>
        /// Holds the context of the most recent render. It is null until the model has been drawn
        /// once.
        /// </summary>
        internal IRenderContext rc;

        public CustomPlotModel(bool legendVisible)
        {
            IsLegendVisible = legendVisible;
            // Legend layout is set only when the legend is shown. The font size is changed only on
            // iOS and Android, and other platforms keep the default.
            if (legendVisible)
            {
                LegendPlacement = LegendPlacement.Outside;
                LegendPosition = LegendPosition.BottomCenter;
                LegendOrientation = LegendOrientation.Horizontal;
            }
            Padding = new OxyThickness(4.0);

            if (Device.RuntimePlatform == Device.iOS)
            {
                base.DefaultFontSize = 9.0;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                base.DefaultFontSize = 10.0;
            }
        }

        protected override void RenderOverride(IRenderContext rc, double width, double height)
        {
            // The context is stored before the base render runs, so it is already set while the
            // series render.
            this.rc = rc;
            base.RenderOverride(rc, width, height);
        }
    }


    class CustomColumnSeries : ColumnSeries
    {
        protected override void RenderLabel(IRenderContext rc, OxyRect clippingRect, OxyRect rect, double value, int i)
        {
            // Values whose absolute size is below 0.001 get no label.
            if (Math.Abs(value) < 0.001)
                return; // do not show too small numbers
            string label = StringHelper.Format(this.ActualCulture, this.LabelFormatString, this.GetItem(this.ValidItemsIndexInversion[i]), new object[]
            {
                value
            });

            OxySize unitTextSize = rc.MeasureText(Loc.kwh, this.ActualFont, this.ActualFontSize, this.ActualFontWeight);
            // The value is drawn one unit-text height above the column top. The unit is then drawn
            // right at the column top, so the two lines stack just above the bar.
            ScreenPoint valuePosition = new ScreenPoint((rect.Left + rect.Right) / 2.0, rect.Top - unitTextSize.Height);
            rc.DrawLabel(valuePosition, label, this.ActualFontSize, this.ActualFont, this.ActualFontWeight);
            valuePosition = new ScreenPoint(valuePosition.X, valuePosition.Y + unitTextSize.Height);
            rc.DrawLabel(valuePosition, Loc.kwh, this.ActualFontSize, this.ActualFont, this.ActualFontWeight);
        }
    }
}
