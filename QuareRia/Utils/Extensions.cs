/*
 * Extension helpers for strings, reflection and layout: replacing the first match of a substring,
 * fetching one custom attribute of a property, and summing the space taken by a StackLayout's
 * children.
 */
using System;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace QuareRia.Utils
{
    public static class Extensions
    {
        public static string ReplaceFirst(this string text, string search, string replace)
        {
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            // Example: "abcabc" with search "bc" and replace "X" finds pos 1 and returns "a" + "X"
            // + "abc" = "aXabc".
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }

        public static T GetAttribute<T>(this PropertyInfo propInfo) where T : System.Attribute
        {
            var attributes = propInfo.GetCustomAttributes(typeof(T), false);
            // Returns on the first match, so only one attribute comes back; inherited attributes
            // are not searched, and with no match the result is null.
            foreach (T attribute in attributes)
            {
                return attribute;
            }
            return default(T);
        }

        /// <summary>
        /// Berechnet die belegte Höhe aller Kinder.
        /// </summary>
        /// <param name="stack"></param>
        /// <param name="ignoredViews">Auszulassende Kindobjekte</param>
        /// <returns></returns>
        public static double MeasureChildrenHeight(this StackLayout stack, params View[] ignoredViews)
        {
            double height = 0;
            foreach (var child in stack.Children)
            {
                if (ignoredViews.Length > 0 && ignoredViews.Contains(child))
                {
                    continue;
                }

                // Hidden children and those whose Height is not above zero add nothing, not even
                // their margins.
                if (child.IsVisible && child.Height > 0)
                {
                    height += child.Height;
                    height += child.Margin.Top + child.Margin.Bottom;
                }
            }
            return height;
        }
    }
}
