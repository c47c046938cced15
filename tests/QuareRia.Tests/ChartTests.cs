/*
 * Checks ChartHelpers.UpdateDayPieChart on a series prepared by AddPieChartSlices. The day
 * statistics are written straight into the items of a manager from
 * CommManagerTests.CreateCommManager, with no device.
 */
using System.Linq;
using OxyPlot.Series;
using QuareRia.Views;
using Xunit;

namespace QuareRia.Tests
{
    public class ChartTests
    {
        [Fact]
        public void DayPieShowsConsumptionSlicesAndGrayRemainderOfTheTotal()
        {
            var commManager = CommManagerTests.CreateCommManager();
            var phase = commManager.Items.StatDayPhase[0];
            var total = commManager.Items.StatDayPhase[3];
            // raw day energies are 0.01 W·s: 360000 is 1 kWh
            phase.ConsumptionLT.ValueAsInt = 360000;
            phase.ConsumptionHT.ValueAsInt = 720000;
            total.ConsumptionLT.ValueAsInt = 1800000;

            var series = new PieSeries();
            series.AddPieChartSlices();
            var fills = series.Slices.Select(s => s.Fill).ToList();
            ChartHelpers.UpdateDayPieChart(series, phase, total);

            // Phase low tariff 360000 is 1 kWh and high tariff 720000 is 2 kWh. The total's
            // 1800000 is 5 kWh, so the last slice holds 5 - 1 - 2 = 2, and only the phase slices
            // get labels.
            Assert.Equal(new[] { 1.0, 2.0, 0.0, 2.0 }, series.Slices.Select(s => System.Math.Round(s.Value, 6)).ToList());
            Assert.Equal(new[] { "1.00kWh", "2.00kWh", "", "" }, series.Slices.Select(s => s.Label).ToList());
            Assert.Equal(fills, series.Slices.Select(s => s.Fill).ToList());
        }
    }
}
