/*
 * Shows a title label plus four state icons, each tied to an OIDataItem through the Binding
 * helpers; each icon takes its own colour while its item's value is nonzero and ColorOff while it
 * is zero.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using OI_Runtime;

namespace QuareRia.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CtrlTitleWithStates : StackLayout
    {
        /// <summary>
        /// Read only when BindToItems runs, so set it before that call; later changes do not reach
        /// the title.
        /// </summary>
        public string BaseTitle { get; set; } = "X";
        

        public CtrlTitleWithStates()
        {
            InitializeComponent();
        }

        public void BindToItems(
            OI_Runtime.OIDataItem name,
            OI_Runtime.OIDataItem active,
            OI_Runtime.OIDataItem cw,
            OI_Runtime.OIDataItem enforced,
            OI_Runtime.OIDataItem restricted)
        {
            Binding.BindAsNamedItem(name, LabTitle, BaseTitle);
            Binding.BindAsStateIcon(active, LabStateIcon1, new StateToColorConverter(Binding.ColorBrightBlue));
            Binding.BindAsStateIcon(cw, LabStateIcon2, new StateToColorConverter(Binding.ColorPurple));
            Binding.BindAsStateIcon(enforced, LabStateIcon3, new StateToColorConverter(Binding.ColorGreen));
            Binding.BindAsStateIcon(restricted, LabStateIcon4, new StateToColorConverter(Binding.ColorRed));
        }

        private class StateToColorConverter : BaseOneWayConverter
        {
            private Color activeColor;
            public StateToColorConverter(Color activeColor) { this.activeColor = activeColor; }
            public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Unboxing needs a boxed long, so any other boxed type throws
                // InvalidCastException; for example 0 gives ColorOff and 3 gives activeColor.
                if ((long)value == 0) return Binding.ColorOff;
                return activeColor;
            }
        }
    }
}
