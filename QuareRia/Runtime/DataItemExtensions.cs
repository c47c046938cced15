using System;
using OI_Runtime;

namespace QuareRia.Runtime
{
    /// <summary>
    /// Helpers that read values from OIDataItem using the multiplier, offset and title conventions
    /// set up in DataItems.
    /// </summary>
    public static class DataItemExtensions
    {
        /// <summary>Return formated value with units string</summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static string GetValueAsTextWithUnit(this OIDataItem item)
        {
            // Trim removes the trailing space when Units is empty, so an item without units gives
            // just the value.
            return string.Format("{0} {1}", item.ValueAsText, item.Units).Trim();
        }

        /// <summary>Returns final value</summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static double GetValueFinal(this OIDataItem item)
        {
            // For example, a raw power of 153 with a multiplier of 0.01 and an offset of 0 gives
            // 1.53.
            return item.Value * item.Multiplier + item.Offset;
        }

        /// <summary>Return if item's int value is not 0</summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool IsIntValueNotNull(this OIDataItem item)
        {
            return item.ValueAsInt != 0;
        }

        /// <summary>Returns array item index from the title (i.e. Inputs_1)</summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int GetArrayItemIndexFromTitle(this OIDataItem item)
        {
            int i = item.Title.LastIndexOf('_');

            // This relies on labels from GetBaseAttributeForIndex, such as "InputPower_3", which
            // gives 3. A title with no '_' makes i equal -1, so the whole title is parsed and
            // int.Parse throws if it is not numeric. Two-dimensional labels such as
            // "StatDaysOutputEnergy2_5" give only the sub index.
            return int.Parse(item.Title.Substring(i + 1));
        }
    }
}
