// Stand-in for the OxyPlot.Xamarin.Forms package (not served here): a view that holds a
// PlotModel, and the colour conversion the app calls.
using Xamarin.Forms;

namespace OxyPlot.Xamarin.Forms
{
    public class PlotView : View
    {
        public static readonly BindableProperty ModelProperty = BindableProperty.Create(nameof(Model), typeof(PlotModel), typeof(PlotView));

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }
    }

    public static class ExtensionMethods
    {
        public static OxyColor ToOxyColor(this Color color) =>
            OxyColor.FromArgb((byte)(color.A * 255), (byte)(color.R * 255), (byte)(color.G * 255), (byte)(color.B * 255));
    }
}
