/*
 * Shared view helpers: factories for data-view labels styled from application resources, fixed
 * color values, display names for output and input channels by index, striping of alternate grid
 * rows, and one-way value converters. The striping method builds its stripes with
 * OneWayDelegateConverter, and converters derived from BaseOneWayConverter cannot convert back.
 */
using QuareRia.Runtime;
using ResourceLib;
using System;
using Xamarin.Forms;

namespace QuareRia.Views
{
    class Utils
    {
        /// <summary>
        /// Erstellt ein Label für ein Wert in der Datenansicht zusammen.
        /// </summary>
        internal static Label CreateDataViewValueLabel()
        {
            // The style is looked up by key in the current application's resources; if that entry
            // is not a Style, the label gets no style.
            return new Label()
            {
                Style = (Xamarin.Forms.Application.Current.Resources["dataViewValueStyle"] as Style)
            };
        }

        /// <summary>
        /// Erstellt ein Label für ein Titel in der Datenansicht zusammen.
        /// </summary>
        internal static Label CreateDataViewTitleLabel(string title = "")
        {
            return new Label()
            {
                Style = (Xamarin.Forms.Application.Current.Resources["dataViewTitleStyle"] as Style),
                Text = title
            };
        }

        /// <summary>
        /// Erstellt ein Label für ein Detail in der Datenansicht zusammen.
        /// </summary>
        internal static Label CreateDataViewDetailLabel(string title = "")
        {
            // The locally set FontSize takes precedence over any font size from the style; it is
            // three quarters of the platform's Micro size.
            return new Label()
            {
                Style = (Xamarin.Forms.Application.Current.Resources["dataViewDetailStyle"] as Style),
                Text = title,
                FontSize = Device.GetNamedSize(NamedSize.Micro, typeof(Label)) * 0.75
            };
        }

        /// <summary>
        /// Values are ARGB with alpha 0xFF, so each of these colors is fully opaque.
        /// </summary>
        public static Color ColorDefaultBackground = Color.FromUint(0xFFF3F0F3);
        public static Color ColorAlternateRowBackground = Color.FromUint(0xFFEDEBED);

        public static Color ColorStatsSurplus = Color.FromUint(0xFFFF8000); // Orange

        public static Color ColorStatsProduced = Color.FromUint(0xFF800080); // Violett
        public static Color ColorStatsConsHT = Color.FromUint(0xFFC00000); // Dunkelrot
        public static Color ColorStatsConsLT = Color.FromUint(0xFF0080FF); // Blau
        public static Color ColorStatsConsSelf = Color.FromUint(0xFF008000); // Grün


        public static Color ColorError = Color.FromUint(0xFFDC322F);
        public static Color ColorWarn = Color.FromUint(0xFFB58900);
        public static Color ColorSuccess = Color.SeaGreen;

        public static string GetOutputName(int index)
        {
            // Indices run SSRs first, then relays up to IntOutputCount, then external outputs,
            // each numbered from 1; with IntSSRCount 4, index 5 gives relay number 2.
            if (index < Consts.IntSSRCount)
            {
                return $"{Loc.o_ssr} {index + 1}";
            }
            else if (index < Consts.IntOutputCount)
            {
                return $"{Loc.o_relay} {index - Consts.IntSSRCount + 1}";
            }
            else
            {
                return $"{Loc.o_ext} {index - Consts.IntOutputCount + 1}";
            }
        }

        public static string GetInputName(int index)
        {
            // Example: index 0 gives "IL1", and index Andi1Index gives "ANDI1".
            if (index < Consts.Andi1Index)
            {
                return $"IL{index + 1}";
            }
            else
            {
                return $"ANDI{index - Consts.Andi1Index + 1}";
            }
        }

        /// <summary>
        /// Fügt einem Grid die fromatierten Reihen ein
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="startRow"></param>
        /// <param name="span"></param>
        public static void ApplyAlternatingRowColors(Grid grid, int startRow, int span)
        {
            // Clamps negative heights, such as those of views not yet laid out, to zero so the
            // stripe's HeightRequest is never negative.
            var converter = new OneWayDelegateConverter((value) => {
                double height = (double)value;
                return height <= 0 ? 0d : height;
            });

            // Rows startRow, startRow+2, startRow+4 and so on get a stripe; rows before startRow
            // are left alone.
            for (var i = startRow; i < grid.RowDefinitions.Count; i++)
                if ((i - startRow) % 2 == 0)
                    foreach (var x in grid.Children)
                        if (Grid.GetRow(x) == i)
                        {
                            // Only the first child found in the row is used, and that child's
                            // Height, not the row definition, sets the stripe's height.
                            var box = new BoxView()
                            {
                                Color = ColorAlternateRowBackground,
                                HeightRequest = 0
                            };
                            // With the child as binding context, the stripe follows later changes
                            // of that child's Height.
                            box.SetBinding(VisualElement.HeightRequestProperty, "Height", BindingMode.OneWay, converter);
                            box.BindingContext = x;
                            Grid.SetColumn(box, 0);
                            Grid.SetRow(box, i);
                            Grid.SetColumnSpan(box, span);
                            // Inserting at the index of the child's predecessor places the stripe
                            // earlier in Children, so the child is drawn over it; Math.Max keeps
                            // index 0 when the child is first.
                            grid.Children.Insert(Math.Max(0, grid.Children.IndexOf(x) - 1), box);
                            // Leaving the foreach right after the insert stops enumeration of the
                            // Children collection that was just changed.
                            break;
                        }
        }
    }

    public abstract class BaseOneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture);

        /// <summary>
        /// ConvertBack always throws NotSupportedException, so a binding that writes back through
        /// these converters fails.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class OneWayDelegateConverter : BaseOneWayConverter
    {
        /// <summary>
        /// Convert function
        /// </summary>
        Func<object,object> function;

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="function">Convert function</param>
        public OneWayDelegateConverter(Func<object,object> function)
        {
            this.function = function;
        }
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the value reaches the delegate; targetType, parameter and culture are ignored.
            return function(value);
        }        
    }

    public class TrimColonConverter : BaseOneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-string value throws InvalidCastException, and null throws on EndsWith.
            string text = (string)value;
            // Only one trailing colon is removed: "Name::" becomes "Name:".
            if (text.EndsWith(":"))
            {
                // Chop of colon
                text = text.Substring(0, text.Length - 1);
            }
            return text;
        }
    }

    public class AddColonConverter : BaseOneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string text = (string)value;
            // "Name" becomes "Name:", while "Name:" is returned unchanged, so the colon is never
            // doubled.
            if (text.EndsWith(":"))
            {
                return text;
            }
            return text + ":";
        }
    }
}
