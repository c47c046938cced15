/*
 * Connects OIDataItem values to Xamarin.Forms labels. Each bind method wraps the item and label in
 * a BindableDataItem, registers an update handler for the item with App.DataItems, and makes the
 * wrapper the label's BindingContext, so the binding paths set later resolve against the wrapper's
 * properties. Text bindings pick a property name from BindingType. Color bindings bind ValueAsInt
 * through converters that map a 64-bit value to a palette color. The extension methods return the
 * same wrapper, so color bindings can be chained after BindToLabel.
 */
using OI_Runtime;
using System;
using System.Globalization;
using Xamarin.Forms;

namespace QuareRia.Views
{
    static class Binding
    {
        // --- Colors ---

        public static Color ColorBlue = Color.FromUint(0xFF0F5BBD);
        public static Color ColorRed = Color.FromUint(0xFFDA294F);
        public static Color ColorGreen = Color.FromUint(0xFF279D5D);
        public static Color ColorPurple = Color.FromUint(0xFFE841C7);
        public static Color ColorBrightBlue = Color.DeepSkyBlue;
        /// <summary>
        /// Static field initializers run in textual order, so these aliases must stay below
        /// ColorBlue and ColorRed, which they copy.
        /// </summary>
        public static Color ColorValueDefault = ColorBlue;
        public static Color ColorValueActive = ColorRed;
        public static Color ColorOff = Color.Silver;

        // --- Converters ---

        static IValueConverter valueTo3ColorsConverter = new ValueTo3ColorsConverter();
        static IValueConverter valueTo2ColorsConverter = new ValueTo2ColorsConverter();
        static IValueConverter stateToColorConverter = new StateToColorConverter();

        public static BindableDataItem BindToLabel(OIDataItem item, Label label, BindingType type = BindingType.AsTextWithUnit)
        {
            var bindableItem = new BindableDataItem(item, label);
            App.DataItems.SetItemUpdateTarget(item, bindableItem.OnUpdateHandler);
            label.BindingContext = bindableItem;
            label.TextColor = ColorValueDefault;

            // A BindingType outside the three cases below leaves this path empty.
            var sourceType = "";
            switch (type)
            {
                case BindingType.AsText:
                    sourceType = "ValueAsText";
                    break;
                case BindingType.AllValuesAsText:
                    sourceType = "AllValuesAsText";
                    break;
                case BindingType.AsTextWithUnit:
                    sourceType = "ValueAsTextWithUnit";
                    break;
            }

            label.SetBinding(Label.TextProperty, sourceType, mode: BindingMode.OneWay);
            return bindableItem;
        }

        /// <summary>
        /// This overload sets no text binding: the custom handler is expected to write to the label
        /// itself, and triggerUpdate runs it once at once with the item as it is now.
        /// </summary>
        public static BindableDataItem BindToLabel(OIDataItem item, Label label, Action<OIDataItem> customUpdateHandler,
            bool triggerUpdate = false, bool addHandler = false)
        {
            var bindableItem = new BindableDataItem(item, label);
            // addHandler chooses AddItemUpdateTarget over SetItemUpdateTarget for registering the
            // handler.
            if (!addHandler)
            {
                App.DataItems.SetItemUpdateTarget(item, customUpdateHandler);
            }
            else
            {
                App.DataItems.AddItemUpdateTarget(item, customUpdateHandler);
            }
            label.BindingContext = bindableItem;
            if (triggerUpdate)
            {
                customUpdateHandler(item);
            }

            return bindableItem;
        }

        public static BindableDataItem BindAsStateIcon(OIDataItem item, Label label)
        {
            return BindAsStateIcon(item, label, stateToColorConverter);
        }

        public static BindableDataItem BindAsStateIcon(OIDataItem item, Label label, IValueConverter converter)
        {
            var bindableItem = new BindableDataItem(item, label);
            App.DataItems.SetItemUpdateTarget(item, bindableItem.OnUpdateHandler);
            label.BindingContext = bindableItem;
            // The converter receives ValueAsInt and unboxes it as Int64, so that property must
            // yield a boxed long.
            label.SetBinding(Label.TextColorProperty, "ValueAsInt", mode: BindingMode.OneWay, converter: converter);

            return bindableItem;
        }

        public static BindableDataItem BindAsNamedItem(OIDataItem item, Label label, string baseTitle)
        {
            Action<OIDataItem> updateHandler = updatedItem =>
            {
                // Whitespace is trimmed first, then NUL and double-quote characters, so a value
                // such as "\"\0\"" counts as empty and gives "Title:". The label itself shows the
                // untrimmed text.
                if (updatedItem.AllValuesAsText.Trim().Trim(new char[] { '\0', '\"' }) != "")
                {
                    label.Text = $"{baseTitle} ({updatedItem.AllValuesAsText}):";
                }
                else
                {
                    label.Text = $"{baseTitle}:";
                }
            };

            // triggerUpdate is true so the title is filled in before the first update arrives.
            return BindToLabel(item, label, updateHandler, true, true);
        }

        public static BindableDataItem BindTextColor(this BindableDataItem bindableItem, IValueConverter converter)
        {
            // View is the label passed to the constructor, and its BindingContext is already this
            // wrapper.
            bindableItem.View.SetBinding(Label.TextColorProperty, "ValueAsInt", mode: BindingMode.OneWay, converter: converter);
            return bindableItem;

        }

        public static BindableDataItem BindValueTo3Colors(this BindableDataItem bindableItem)
        {
            return bindableItem.BindTextColor(valueTo3ColorsConverter);
        }

        public static BindableDataItem BindValueTo2Colors(this BindableDataItem bindableItem)
        {
            return bindableItem.BindTextColor(valueTo2ColorsConverter);
        }
    }

    class ValueTo3ColorsConverter : BaseOneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Zero gives the default blue, positive values green and negative values the active
            // red: 5 → green, -3 → red.
            var val = (Int64)value;
            if (val == 0)
                return Binding.ColorValueDefault;
            else if (val > 0)
                return Binding.ColorGreen;
            else
                return Binding.ColorValueActive;
        }
    }

    class ValueTo2ColorsConverter : BaseOneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any nonzero value, positive or negative, gives the active color.
            return 0 == (Int64)value ? Binding.ColorValueDefault : Binding.ColorValueActive;
        }
    }

    class StateToColorConverter : BaseOneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 0 → silver (off), any other value → red.
            return 0 == (Int64)value ? Binding.ColorOff : Binding.ColorRed;
        }
    }
}
