/*
 * Two empty subclasses of ScrollView and ContentView that add no members or behavior of their own.
 */
using Xamarin.Forms;

namespace QuareRia.Views.CarouselFixup
{
    public class TabBaseClass : ScrollView
    {
        public TabBaseClass()
        {
        }
    }

    public class TabContainer : ContentView
    {
        public TabContainer()
        {
        }
    }
}
