using OI_Runtime;
using QuareRia.Runtime;
using System.ComponentModel;
using Xamarin.Forms;

namespace QuareRia.Views
{
    /// <summary>
    /// Binding source for one data item and the view it is shown in; every update of the item
    /// raises a change notification for all bound paths.
    /// </summary>
    public class BindableDataItem : INotifyPropertyChanged
    {
        private readonly OIDataItem item;

        public event PropertyChangedEventHandler PropertyChanged;

        public View View { get; private set; }

        public string ValueAsText => item.ValueAsText;

        public string AllValuesAsText => item.AllValuesAsText;

        public string ValueAsTextWithUnit => item.GetValueAsTextWithUnit();

        /// <summary>
        /// Boxed as a long, which the colour converters expect.
        /// </summary>
        public object ValueAsInt => item.ValueAsInt;

        public BindableDataItem(OIDataItem item, View view)
        {
            this.item = item;
            View = view;
        }

        public void OnUpdateHandler(OIDataItem updatedItem)
        {
            // An empty name tells the binding that every property may have changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty));
        }
    }
}
