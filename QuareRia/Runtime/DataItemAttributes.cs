using System;
using OI_Runtime;
using QuareRia.Utils;

namespace QuareRia.Runtime
{
    /// <inheritdoc />
    /// <summary>
    /// Base data item attribute
    /// </summary>
    internal class BaseDataItemAttribute : Attribute
    {
        /// <summary>
        /// Data item label
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Full SelveTro data item symbol
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Data item usage flags <see cref="TOIItemUsage"/>
        /// </summary>
        public TOIItemUsage Usage { get; set; }

        /// <summary>
        /// Data item format <see cref="TOIItemFormat"/>
        /// </summary>
        public TOIItemFormat Format { get; set; }

        /// <summary>
        /// Data item data type.
        /// </summary>
        public TOIItemDataType DataType { get; set; } = TOIItemDataType.oidtI16;

        /// <summary>
        /// Count of values (larger that one if array is expected)
        /// </summary>
        public int Count { get; set; } = 1;

        /// <summary>
        /// Multiplier
        /// </summary>
        public double Multiplier { get; set; } = 1.0;

        /// <summary>
        /// Digits to round after multiplication
        /// </summary>
        public int Digits { get; set; } = 1;

        /// <summary>
        /// Value units string
        /// </summary>
        public string Units { get; set; } = "";

        /// <summary>
        /// Protected constructor for inheritance.
        /// </summary>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        protected BaseDataItemAttribute(string label, string symbol)
        {
            // The label becomes the item's Title, and array helpers depend on its "_index" suffix.
            Label = label;
            Symbol = symbol;
        }

        /// <summary>
        /// Full constructor for inheritance.
        /// </summary>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="multiplier"></param>
        /// <param name="digits"></param>
        /// <param name="unit"></param>
        protected BaseDataItemAttribute(string label, string symbol, double multiplier, int digits, string unit = "") : this(label, symbol)
        {
            Multiplier = multiplier;
            Digits = digits;
            Units = unit;
        }

        /// <summary>
        /// Creates shallow copy of self
        /// </summary>
        /// <returns></returns>
        internal BaseDataItemAttribute ShallowCopy()
        {
            // MemberwiseClone gives a separate attribute whose Symbol can be reassigned without
            // changing the original. All the other properties are strings or value types.
            return (BaseDataItemAttribute) MemberwiseClone();
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Data item attribute
    /// </summary>
    internal class DataItemAttribute : BaseDataItemAttribute
    {
        /// <summary>
        /// Constructor for data item attribute
        /// </summary>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        public DataItemAttribute(string label, string symbol) : base(label, symbol)
        {
        }

        /// <summary>
        /// Constructor for data item attribute with multiplier, digits and units
        /// </summary>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="multiplier"></param>
        /// <param name="digits"></param>
        /// <param name="unit"></param>
        public DataItemAttribute(string label, string symbol, double multiplier, int digits, string unit = "") : base(label, symbol, multiplier, digits, unit)
        {
        }

        /// <summary>
        /// Constructor for data item attribute with format and count
        /// </summary>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="format"></param>
        /// <param name="count"></param>
        public DataItemAttribute(string label, string symbol, TOIItemFormat format, int count) : base(label, symbol)
        {
            Format = format;
            Count = count;
        }

        /// <summary>
        /// Constructor for data item attribute with format, data type and count
        /// </summary>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="format"></param>
        /// <param name="datatype"></param>
        /// <param name="count"></param>
        public DataItemAttribute(string label, string symbol, TOIItemFormat format, TOIItemDataType datatype, int count = 1) : this(label, symbol, format, count)
        {
            DataType = datatype;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Data item array attribute
    /// </summary>
    internal class DataItemArrayAttribute : Attribute
    {
        /// <summary>
        /// Data item array item count
        /// </summary>
        public int ItemCount { get; private set; }

        /// <summary>
        /// Data item attribute holding multiplier, digits and formating attributes for the array
        /// </summary>
        private DataItemAttribute baseAttribute;

        /// <summary>
        /// Constructor for data item array attribute
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        public DataItemArrayAttribute(int itemCount, string label, string symbol)
        {
            ItemCount = itemCount;
            // Defaults apply: multiplier 1.0, digits 1, no units, and data type I16.
            baseAttribute = new DataItemAttribute(label, symbol);
        }

        /// <summary>
        /// Constructor for data item array attribute with multiplier, units and digits
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="multiplier"></param>
        /// <param name="digits"></param>
        /// <param name="unit"></param>
        public DataItemArrayAttribute(int itemCount, string label, string symbol, double multiplier, int digits, string unit = "")
        {
            ItemCount = itemCount;
            baseAttribute = new DataItemAttribute(label, symbol, multiplier, digits, unit);
        }

        /// <summary>
        /// Constructor for data item array attribute with format and count
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="format"></param>
        /// <param name="count"></param>
        public DataItemArrayAttribute(int itemCount, string label, string symbol, TOIItemFormat format, int count)
        {
            ItemCount = itemCount;
            baseAttribute = new DataItemAttribute(label, symbol, format, count);
        }

        /// <summary>
        /// Constructor for data item array attribute with format, data type and count
        /// </summary>
        /// <param name="itemCount"></param>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="format"></param>
        /// <param name="datatype"></param>
        /// <param name="count"></param>
        public DataItemArrayAttribute(int itemCount, string label, string symbol, TOIItemFormat format, TOIItemDataType datatype, int count)
        {
            ItemCount = itemCount;
            baseAttribute = new DataItemAttribute(label, symbol, format, datatype, count);
        }

        /// <summary>
        /// Returns individual item from the array
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public DataItemAttribute GetBaseAttributeForIndex(int index)
        {
            string label = baseAttribute.Label + "_" + index.ToString();
            // Replace swaps every "%d" for the same index, so a template with two placeholders
            // would get the same value in both.
            string symbol = baseAttribute.Symbol.Replace("%d", index.ToString());
            var baseItemAttribute = new DataItemAttribute(label, symbol)
            {
                Multiplier = baseAttribute.Multiplier,
                Digits = baseAttribute.Digits,
                Format = baseAttribute.Format,
                DataType = baseAttribute.DataType,
                Count = baseAttribute.Count,
                Units = baseAttribute.Units
            };
            return baseItemAttribute;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Data item array attribute with two dimensions 
    /// </summary>
    internal class DataItemArrayDim2Attribute : Attribute
    {
        /// <summary>
        /// Data item array item count
        /// </summary>
        public int ItemCount { get; private set; }

        /// <summary>Data item array sub item count (dimension two)</summary>
        public int ItemSubCount { get; private set; }

        /// <summary>
        /// Data item attribute holding multiplier, digits and formating attributes for the array
        /// </summary>
        private DataItemAttribute baseAttribute;

        /// <summary>Constructor for data item array attribute with two dimensions</summary>
        /// <param name="itemCount"></param>
        /// <param name="itemSubCount"></param>
        /// <param name="label"></param>
        /// <param name="symbol"></param>
        /// <param name="multiplier"></param>
        /// <param name="digits"></param>
        /// <param name="unit"></param>
        public DataItemArrayDim2Attribute(int itemCount, int itemSubCount, string label, string symbol, double multiplier, int digits, string unit = "")
        {
            ItemCount = itemCount;
            ItemSubCount = itemSubCount;
            baseAttribute = new DataItemAttribute(label, symbol, multiplier, digits, unit);
        }

        /// <summary>Returns individual item from the array</summary>
        /// <param name="index"></param>
        /// <param name="subIndex"></param>
        /// <returns></returns>
        public DataItemAttribute GetBaseAttributeForIndex(int index, int subIndex)
        {
            // The index and sub index are appended straight after the label with no separator
            // before them. For example, label "X" with indexes 3 and 7 gives "X3_7".
            string label = baseAttribute.Label + string.Format("{0}_{1}", index, subIndex);
            // ReplaceFirst is used twice in order, so the first "%d" takes the index and the
            // second takes the sub index.
            string symbol = baseAttribute.Symbol.ReplaceFirst("%d", index.ToString()).ReplaceFirst("%d", subIndex.ToString());
            var baseItemAttribute = new DataItemAttribute(label, symbol)
            {
                Multiplier = baseAttribute.Multiplier,
                Digits = baseAttribute.Digits,
                Format = baseAttribute.Format,
                DataType = baseAttribute.DataType,
                Count = baseAttribute.Count,
                Units = baseAttribute.Units
            };
            return baseItemAttribute;
        }
    }

    /// <inheritdoc />
    /// <summary>
    /// Data item phase stat attribute
    /// </summary>
    internal class PhaseStatAttribute : BaseDataItemAttribute
    {
        public int ItemCount { get; private set; }
        public int ItemSubCount { get; private set; }

        /// <summary>Constructor for one dimensional phase stat attribute</summary>
        public PhaseStatAttribute(int itemCount, string label, string baseSymbol, double multiplier, int digits, string unit) : base(label, baseSymbol, multiplier, digits, unit)
        {
            ItemCount = itemCount;
        }

        /// <summary>Constructor for two dimensional phase stat attribute</summary>
        public PhaseStatAttribute(int itemCount, int itemSubCount, string label, string baseSymbol, double multiplier, int digits, string unit) : this(itemCount, label, baseSymbol, multiplier, digits, unit)
        {
            // For the one-dimensional constructor ItemSubCount stays 0, and only the
            // two-dimensional one sets it.
            ItemSubCount = itemSubCount;
        }
    }
}
