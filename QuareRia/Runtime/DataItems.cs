using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using QuareRia.Utils;

namespace QuareRia.Runtime
{
    /// <summary>
    /// Data items definition
    /// </summary>
    public class DataItems
    {
        #region Items

        /// <summary>Unit description</summary>
        [DataItem("Description", "../src/control.c@s.aDesc", OI_Runtime.TOIItemFormat.oidfAscii, OI_Runtime.TOIItemDataType.oidtU8, 16)]
        public OI_Runtime.OIDataItem Description { get; private set; }

        /// <summary>UTC time in secs from 1.1.1970</summary>
        [DataItem("FRC", "../src/control.c@s.lCurrentTime")]
        public OI_Runtime.OIDataItem FRC { get; private set; }

        /// <summary>Serial number</summary>
        [DataItem("SerialNumber", "../src/control.c@s.lFullSN", OI_Runtime.TOIItemFormat.oidfHex, OI_Runtime.TOIItemDataType.oidtI32)]
        public OI_Runtime.OIDataItem SerialNumber { get; private set; }

        /// <summary>Firmware version</summary>
        [DataItem("FirmwareVersion", "../src/control.c@s.ayVersion", OI_Runtime.TOIItemFormat.oidfAscii, 1)]
        public OI_Runtime.OIDataItem FirmwareVersion { get; private set; }

        /// <summary>AC phase L1 power</summary>
        [DataItem("PowerL1", "../src/control.c@s.auInput[0].lPower", 0.01, 2, "kW")]
        public OI_Runtime.OIDataItem PowerL1 { get; private set; }

        /// <summary>AC phase L2 power</summary>
        [DataItem("PowerL2", "../src/control.c@s.auInput[1].lPower", 0.01, 2, "kW")]
        public OI_Runtime.OIDataItem PowerL2 { get; private set; }

        /// <summary>AC phase L3 power</summary>
        [DataItem("PowerL3", "../src/control.c@s.auInput[2].lPower", 0.01, 2, "kW")]
        public OI_Runtime.OIDataItem PowerL3 { get; private set; }

        /// <summary>Sum of AC phase powers </summary>
        [DataItem("PowerSum", "../src/control.c@s.lPowerSum", 0.01, 2, "kW")]
        public OI_Runtime.OIDataItem PowerSum { get; private set; }

        /// <summary>AC phase L1 voltage</summary>
        [DataItem("VAC", "../src/control.c@s.lVAC1", 1.0, 1, "V")]
        public OI_Runtime.OIDataItem VAC { get; private set; }

        /// <summary>Current day of month in device time zone</summary>
        [DataItem("Day", "../src/control.c@s.yDay")]
        public OI_Runtime.OIDataItem TimeDay { get; private set; }

        /// <summary>Current month in device time zone</summary>
        [DataItem("Month", "../src/control.c@s.yMonth")]
        public OI_Runtime.OIDataItem TimeMonth { get; private set; }

        /// <summary>Current year in device time zone</summary>
        [DataItem("Year", "../src/control.c@s.wYear")]
        public OI_Runtime.OIDataItem TimeYear { get; private set; }

        /// <summary>Current hour in device time zone</summary>
        [DataItem("Hour", "../src/control.c@s.yHour")]
        public OI_Runtime.OIDataItem TimeHour { get; private set; }

        /// <summary>Current minute in device time zone</summary>
        [DataItem("Min", "../src/control.c@s.yMinute")]
        public OI_Runtime.OIDataItem TimeMinute { get; private set; }

        /// <summary>Current second in device time zone</summary>
        [DataItem("Sec", "../src/control.c@s.ySecond")]
        public OI_Runtime.OIDataItem TimeSecond { get; private set; }

        /// <summary>Sunrise hour calculate for current date</summary>
        [DataItem("SunriseHour", "../src/control.c@s.ySunriseHour")]
        public OI_Runtime.OIDataItem SunriseHour { get; private set; }

        /// <summary>Sunrise minute calculate for current date</summary>
        [DataItem("SunriseMin", "../src/control.c@s.ySunriseMin")]
        public OI_Runtime.OIDataItem SunriseMinute { get; private set; }

        /// <summary>Error AD impulses L1 (abs(errorimpulses) > MAXERRIMP)</summary>
        [DataItem("ErrorImpulsesL1", "../src/control.c@s.uErrors.b.bImpulsesL1:1")]
        public OI_Runtime.OIDataItem ErrorImpulsesL1 { get; private set; }

        /// <summary>Error mismatch between measured voltage and measured current</summary>
        [DataItem("ErrorVoltageValueL1", "../src/control.c@s.uErrors.b.bVoltageMeas:1")]
        public OI_Runtime.OIDataItem ErrorVoltageValueL1 { get; private set; }

        /// <summary>Error no temperature sensors</summary>
        [DataItem("ErrorTempSensors", "../src/control.c@s.uErrors.b.bTempSensors:1")]
        public OI_Runtime.OIDataItem ErrorTempSensors { get; private set; }

        /// <summary>Error DC overload</summary>
        [DataItem("ErrorDCOverload", "../src/control.c@s.uErrors.b.bDC_Overload:1")]
        public OI_Runtime.OIDataItem ErrorDCOverload { get; private set; }

        /// <summary>Info low tariff in grid (HDO, no surplus)</summary>
        [DataItem("InfLowTarif", "../src/control.c@s.uErrors.b.bLowTariff:1")]
        public OI_Runtime.OIDataItem InfLowTarif { get; private set; }

        /// <summary>Info CombiWatt connected (combiwatt control is made by other regulator than SelveTro)</summary>
        [DataItem("InfCombiWatt", "../src/control.c@s.uErrors.b.bCombiWatt:1")]
        public OI_Runtime.OIDataItem InfCombiWatt { get; private set; }

        /// <summary>Info test is running (test instead of normal function)</summary>
        [DataItem("InfTestActive", "../src/control.c@s.uErrors.b.bTestActive:1")]
        public OI_Runtime.OIDataItem InfTestActive { get; private set; }

        /// <summary>Info is DST (Daylight saving time) in device (false winter am, true summer pm)</summary>
        [DataItem("InfIsDST", "../src/control.c@s.uErrors.b.bIsDST:1")]
        public OI_Runtime.OIDataItem InfIsDST { get; private set; }

        /// <summary>Mobile ENC is physically connected</summary>
        [DataItem("ENCpresent", "../src/control.c@s.bENCpresent:1")]
        public OI_Runtime.OIDataItem EncPresent { get; private set; }

        /// <summary>Output actual power (Reading from SelveTro display)</summary>
        [DataItemArray(Consts.OutputCount, "OutputActPower", "../src/control.c@s.auOutput[%d].lActPower", 0.01, 2, "kW")]
        public OI_Runtime.OIDataItem[] OutputActPower { get; private set; }

        /// <summary>Output actual energy (Reading from SelveTro display)</summary>
        [DataItemArray(Consts.OutputCount, "OutputEnergy", "../src/control.c@s.auOutput[%d].lActEnergy", 0.01 / Consts.EnergyDivider, 2, "kWh")]
        public OI_Runtime.OIDataItem[] OutputEnergy { get; private set; }

        /// <summary>Output user defined name</summary>
        [DataItemArray(Consts.OutputCount, "OutputName", "../src/control.c@s.auOutput[%d].aDesc", OI_Runtime.TOIItemFormat.oidfAscii, OI_Runtime.TOIItemDataType.oidtU8, 16)]
        public OI_Runtime.OIDataItem[] OutputName { get; private set; }

        /// <summary>Output is active (true)</summary>
        [DataItemArray(Consts.OutputCount, "OutputActive", "../src/control.c@s.auOutput[%d].yActive")]
        public OI_Runtime.OIDataItem[] OutputActive { get; private set; }

        /// <summary>Output controlled by CW device (true)</summary>
        [DataItemArray(Consts.OutputCount, "OutputCW", "../src/control.c@s.auOutput[%d].yCW")]
        public OI_Runtime.OIDataItem[] OutputCW { get; private set; }

        /// <summary>Output forced (true)</summary>
        [DataItemArray(Consts.OutputCount, "OutputEnforced", "../src/control.c@s.auOutput[%d].yEnforced")]
        public OI_Runtime.OIDataItem[] OutputEnforced { get; private set; }

        /// <summary>Output is restricted (limited percentage from nominal) (true)</summary>
        [DataItemArray(Consts.OutputCount, "OutputRestricted", "../src/control.c@s.auOutput[%d].yRestricted")]
        public OI_Runtime.OIDataItem[] OutputRestricted { get; private set; }

        /// <summary>Output is measured by ANDI device (true)</summary>
        [DataItemArray(Consts.OutputCount, "OutputAndiMeasured", "../src/control.c@s.auOutput[%d].yANDIMeasured")]
        public OI_Runtime.OIDataItem[] OutputAndiMeasured { get; private set; }

        /// <summary>Input AC phases power</summary>
        [DataItemArray(Consts.InputCount, "InputPower", "../src/control.c@s.auInput[%d].lPower", 0.01, 2, "kW")]
        public OI_Runtime.OIDataItem[] InputPower { get; private set; }

        /// <summary>Input AC phases energy</summary>
        [DataItemArray(Consts.InputCount, "InputEnergy", "../src/control.c@s.auInput[%d].lEnergy", 0.01, 2, "kWh")]
        public OI_Runtime.OIDataItem[] InputEnergy { get; private set; }

        /// <summary>Input AC phases user defined name</summary>
        [DataItemArray(Consts.InputCount, "InputName", "../src/control.c@s.auInput[%d].aDesc", OI_Runtime.TOIItemFormat.oidfAscii, OI_Runtime.TOIItemDataType.oidtU8, 16)]
        public OI_Runtime.OIDataItem[] InputName { get; private set; }

        /// <summary>Input AC phases function / type</summary>
        [DataItemArray(Consts.InputCount, "InputFunction", "../src/control.c@s.auInput[%d].yFunc")]
        public OI_Runtime.OIDataItem[] InputFunction { get; private set; }

        /// <summary>DQ1-4 temperature array</summary>
        [DataItemArray(Consts.DQCount, "DQ", "../src/ds18b20.c@alTemps[%d]", 0.1, 1, "°C")]
        public OI_Runtime.OIDataItem[] DQ { get; private set; }

        /// <summary>DQ1-4 user defined name array</summary>
        [DataItemArray(Consts.DQCount, "DQName", "../src/control.c@s.auDQ[%d].aDesc", OI_Runtime.TOIItemFormat.oidfAscii, OI_Runtime.TOIItemDataType.oidtU8, 16)]
        public OI_Runtime.OIDataItem[] DQLabel { get; private set; }

        /// <summary>Day statistic values - output energy</summary>
        [DataItemArray(Consts.OutputCount, "StatDayOutputEnergy", "../src/control.c@s.sStat.sDay.alOutEnergy[%d]", 0.01 / Consts.EnergyDivider, 2, "kWh")]
        public OI_Runtime.OIDataItem[] StatDayOutputEnergy { get; private set; }

        /// <summary>Day statistic values - ANDI Inputr energy</summary>
        [DataItemArray(Consts.AndiCount, "StatDayAndiInputEnergy", "../src/control.c@s.sStat.sDay.alInEnergy[%d]", 0.01 / Consts.EnergyDivider, 2, "kWh")]
        public OI_Runtime.OIDataItem[] StatDayAndiInputEnergy { get; private set; }

        /// <summary>31 day statistic values - output energy</summary>
        [DataItemArrayDim2(Consts.StatsDayCount, Consts.OutputCount, "StatDaysOutputEnergy", "../src/control.c@s.sStat.asDay[%d].alOutEnergy[%d]", 0.01, 2, "kWh")]
        public OI_Runtime.OIDataItem[,] StatDaysOutputEnergy { get; private set; }

        /// <summary>31 day statistic values - ANDI Inputr energy</summary>
        [DataItemArrayDim2(Consts.StatsDayCount, Consts.AndiCount, "StatDaysAndiInputEnergy", "../src/control.c@s.sStat.asDay[%d].alInEnergy[%d]", 0.01, 2, "kWh")]
        public OI_Runtime.OIDataItem[,] StatDaysAndiInputEnergy { get; private set; }

        /// <summary>Day statistic values - phase surplus</summary>
        [PhaseStatAttribute(Consts.StatsPhaseCount, "StatDayPhase", "../src/control.c@s.sStat.sDay.", 0.01 / Consts.EnergyDivider, 2, "kWh")]
        public PhaseStat[] StatDayPhase { get; private set; }

        /// <summary>31 day statistic values - phase surplus</summary>
        [PhaseStatAttribute(Consts.StatsDayCount, Consts.StatsPhaseCount, "StatDaysPhase", "../src/control.c@s.sStat.asDay[%d].", 0.01, 2, "kWh")]
        public PhaseStat[,] StatDaysPhase { get; private set; }

        /// <summary>12 month statistic values - phase surplus</summary>
        [PhaseStatAttribute(Consts.StatsMonthCount, "StatMonthPhase", "../src/control.c@s.sStat.asMonth[%d].", 0.01, 2, "kWh")]
        public PhaseStat[] StatMonthPhase { get; private set; }

        #endregion

        #region Properties and variables

        /// <summary>
        /// Holds current PhaseStat item values
        /// </summary>
        public struct PhaseStat
        {
            /// <summary>Surplus energy</summary>
            public OI_Runtime.OIDataItem Surplus { get; internal set; }
            /// <summary>Consumption in high tariff</summary>
            public OI_Runtime.OIDataItem ConsumptionHT { get; internal set; }
            /// <summary>Consumption in low tariff</summary>
            public OI_Runtime.OIDataItem ConsumptionLT { get; internal set; }
            /// <summary>Produced energy</summary>
            public OI_Runtime.OIDataItem Produced { get; internal set; }
            /// <summary>Produced energy minus surplus (not below zero)</summary>
            public double SelfConsumption => Math.Max(0.0f, Produced.GetValueFinal() - Surplus.GetValueFinal());
            /// <summary>Self consumption plus high and low tariff consumption</summary>
            public double ConsumptionSum => SelfConsumption + ConsumptionHT.GetValueFinal() + ConsumptionLT.GetValueFinal();
        }

        /// <summary>Data item list the items are created in</summary>
        private OI_Runtime.OIDataItemList dataItemList;

        /// <summary>Mapping data items by their handle (used in events)</summary>
        private Dictionary<long, OI_Runtime.OIDataItem> itemsByHandle = new Dictionary<long, OI_Runtime.OIDataItem>();

        /// <summary>Contains dispatchers for each data item update</summary>
        private Dictionary<OI_Runtime.OIDataItem, Action<OI_Runtime.OIDataItem>> itemUpdateTargets = new Dictionary<OI_Runtime.OIDataItem, Action<OI_Runtime.OIDataItem>>();

        #endregion

        #region Public methods

        /// <summary>
        /// Constructor for DataItems class
        /// </summary>
        /// <param name="dataItemList"></param>
        /// <param name="fullItems"></param>
        internal DataItems(OI_Runtime.OIDataItemList dataItemList, bool fullItems)
        {
            // The list must be set first: every item is created through dataItemList.AddItem(),
            // including the phase stats built at the end of this constructor.
            this.dataItemList = dataItemList;

            // Without fullItems, only the phase stat items are created, and every plain, array and
            // two-dimensional item property stays null.
            if (fullItems)
            {
                // initialize data items
                foreach (var item in GetType().GetProperties()
                    .Select(p => new { p, attr = p.GetCustomAttributes(typeof(DataItemAttribute), false).ToList() })
                    .Where(e => e.attr.Count == 1)
                    .Select(e => new { e.p, Attribute = e.attr.First() as DataItemAttribute }))
                {
                    // Only properties with exactly one DataItemAttribute are picked up here.
                    // Array, two-dimensional array and phase stat properties carry other attribute
                    // types and are skipped by this filter.
                    var di = CreateItemFromAttribute(item.Attribute);
                    item.p.SetValue(this, di);
                }

                // initialize data item arrays
                foreach (var item in GetType().GetProperties()
                    .Select(p => new { p, attr = p.GetCustomAttributes(typeof(DataItemArrayAttribute), false).ToList() })
                    .Where(e => e.attr.Count == 1)
                    .Select(e => new { e.p, Attribute = e.attr.First() as DataItemArrayAttribute }))
                {
                    // One item per index. The symbol template's "%d" is replaced with the index,
                    // so OutputActPower gets 14 items, from auOutput[0] to auOutput[13].
                    var dis = new OI_Runtime.OIDataItem[item.Attribute.ItemCount];

                    // create individual array items
                    for (var i = 0; i < item.Attribute.ItemCount; i++)
                    {
                        dis[i] = CreateItemFromAttribute(item.Attribute.GetBaseAttributeForIndex(i));
                    }

                    item.p.SetValue(this, dis);
                }

                // initialize dimension 2 data item arrays
                foreach (var item in GetType().GetProperties()
                    .Select(p => new { p, attr = p.GetCustomAttributes(typeof(DataItemArrayDim2Attribute), false).ToList() })
                    .Where(e => e.attr.Count == 1)
                    .Select(e => new { e.p, Attribute = e.attr.First() as DataItemArrayDim2Attribute }))
                {
                    // The array is sized [ItemCount, ItemSubCount], and the first "%d" in the
                    // symbol takes i. StatDaysOutputEnergy becomes 31 by 14, which is 434 items,
                    // each with its own handle.
                    var dis = new OI_Runtime.OIDataItem[item.Attribute.ItemCount, item.Attribute.ItemSubCount];

                    // create individual array items
                    for (var i = 0; i < item.Attribute.ItemCount; i++)
                    {
                        for (var j = 0; j < item.Attribute.ItemSubCount; j++)
                        {
                            // The first "%d" takes the day index i and the second takes the output
                            // index j. For example, i=2 and j=5 gives asDay[2].alOutEnergy[5].
                            dis[i, j] = CreateItemFromAttribute(item.Attribute.GetBaseAttributeForIndex(i, j));
                        }
                    }

                    item.p.SetValue(this, dis);
                }

                // set defaults
                SetDefaults();
            }

            // create phase stats items
            CreatePhaseStats();
        }

        /// <summary>
        /// Frees all items
        /// </summary>
        public void FreeItems()
        {
            // Disposes every item that CreateItemFromAttribute registered. The handle map is not
            // cleared, so calling this twice disposes the same items again.
            itemsByHandle.Keys.ToList().ForEach(handle => itemsByHandle[handle].Dispose());
        }

        /// <summary>
        /// Invokes item update for given handle
        /// </summary>
        /// <param name="handle"></param>
        public void ItemUpdated(long handle)
        {
            // An unknown handle throws KeyNotFoundException. Only handles of items created by this
            // instance are present.
            var di = itemsByHandle[handle];
            // Every created item has at least the empty dispatcher, so this Invoke never meets a
            // null delegate for a registered item.
            itemUpdateTargets[di].Invoke(di);
        }

        /// <summary>
        /// Sets item update target
        /// </summary>
        /// <param name="item"></param>
        /// <param name="target"></param>
        public void SetItemUpdateTarget(OI_Runtime.OIDataItem item, Action<OI_Runtime.OIDataItem> target)
        {
            // This replaces all listeners of the item, including any added through
            // AddItemUpdateTarget.
            itemUpdateTargets[item] = target;
        }

        /// <summary>
        /// Adds item update callback
        /// </summary>
        /// <param name="item"></param>
        /// <param name="target"></param>
        public void AddItemUpdateTarget(OI_Runtime.OIDataItem item, Action<OI_Runtime.OIDataItem> target)
        {
            // This combines the target with the existing delegate. The item must already have been
            // created here, or the indexer read throws. Adding the same target twice makes it fire
            // twice.
            itemUpdateTargets[item] += target;
        }

        /// <summary>
        /// Creates data item from given data item attribute
        /// </summary>
        /// <param name="attrib"></param>
        /// <returns></returns>
        private OI_Runtime.OIDataItem CreateItemFromAttribute(BaseDataItemAttribute attrib)
        {
            // Each call takes a new slot from the list, so every call makes a new item with its
            // own handle, even for a symbol already seen.
            var di = new OI_Runtime.OIDataItem(dataItemList.AddItem())
            {
                Title = attrib.Label, FullSymbol = attrib.Symbol, Usage = attrib.Usage, Format = attrib.Format,
                DataType = attrib.DataType, Count = attrib.Count, Multiplier = attrib.Multiplier, Digits = attrib.Digits,
                Units = attrib.Units
            };
            // Registered by handle so that ItemUpdated can find the item for an event that carries
            // only a handle.
            itemsByHandle[di.Handle] = di;
            // A no-op dispatcher is set so that ItemUpdated and AddItemUpdateTarget work before
            // any listener is attached.
            itemUpdateTargets[di] = target => { };
            return di;
        }

        /// <summary>
        /// Creates PhaseStat data item from given base data item attribute
        /// </summary>
        /// <param name="dataItemAttribute"></param>
        /// <param name="baseSymbol"></param>
        /// <returns></returns>
        private PhaseStat CreatePhaseStatFromAttribute(BaseDataItemAttribute dataItemAttribute, string baseSymbol)
        {
            // The same attribute instance is changed in place for each of the four parts. Callers
            // pass a ShallowCopy so that the symbol on the shared property attribute is not
            // overwritten.
            PhaseStat item = new PhaseStat();

            // The result is the prefix plus the field name, for example
            // "...sStat.sDay.asPhases[0].lSurplus". The four parts share the label, multiplier,
            // digits and units.
            dataItemAttribute.Symbol = baseSymbol + "lSurplus";
            item.Surplus = CreateItemFromAttribute(dataItemAttribute);

            dataItemAttribute.Symbol = baseSymbol + "lConsHT";
            item.ConsumptionHT = CreateItemFromAttribute(dataItemAttribute);

            dataItemAttribute.Symbol = baseSymbol + "lConsLT";
            item.ConsumptionLT = CreateItemFromAttribute(dataItemAttribute);

            dataItemAttribute.Symbol = baseSymbol + "lProd";
            item.Produced = CreateItemFromAttribute(dataItemAttribute);

            return item;
        }

        /// <summary>
        /// Create phase stats
        /// </summary>
        private void CreatePhaseStats()
        {
            // day statistics
            var baseAttrib = GetType().GetProperty("StatDayPhase").GetAttribute<PhaseStatAttribute>();
            StatDayPhase = new PhaseStat[baseAttrib.ItemCount];
            for (int i = 0; i < baseAttrib.ItemCount; i++)
            {
                // Indexes 0 to 2 are the three phases, and index 3 and above map to the sTotal
                // block. With ItemCount 4, this gives three phase entries and one total.
                string symbol = baseAttrib.Symbol + (i < Consts.PhaseCount ? $"asPhases[{i}]." : "sTotal.");
                StatDayPhase[i] = CreatePhaseStatFromAttribute(baseAttrib.ShallowCopy(), symbol);
            }

            // days statistics
            var baseAttrib2 = GetType().GetProperty("StatDaysPhase").GetAttribute<PhaseStatAttribute>();
            StatDaysPhase = new PhaseStat[baseAttrib2.ItemCount, baseAttrib2.ItemSubCount];
            for (int i = 0; i < baseAttrib2.ItemCount; i++)
            {
                for (int j = 0; j < baseAttrib2.ItemSubCount; j++)
                {
                    // Only the day index is put into the template here. The phase or total suffix
                    // is added after it, so the template must contain exactly one "%d".
                    string symbol1 = baseAttrib2.Symbol.ReplaceFirst("%d", i.ToString());
                    string symbol2 = j < Consts.PhaseCount ? $"asPhases[{j}]." : "sTotal.";
                    StatDaysPhase[i, j] = CreatePhaseStatFromAttribute(baseAttrib2.ShallowCopy(), symbol1 + symbol2);
                }
            }

            // month statistics
            var baseAttrib3 = GetType().GetProperty("StatMonthPhase").GetAttribute<PhaseStatAttribute>();
            // The month array length comes from the attribute's ItemCount, which is 24. Each entry
            // maps straight to asMonth[i] with no phase split.
            StatMonthPhase = new PhaseStat[baseAttrib3.ItemCount];
            for (int i = 0; i < baseAttrib3.ItemCount; i++)
            {
                string symbol = baseAttrib3.Symbol.ReplaceFirst("%d", i.ToString());
                StatMonthPhase[i] = CreatePhaseStatFromAttribute(baseAttrib3.ShallowCopy(), symbol);
            }
        }

        /// <summary>
        /// Set data item default values
        /// </summary>
        private void SetDefaults()
        {
            // This needs fullItems. Without it, Description is null and this line would throw.
            Description.AllValuesAsText = "";

            // OutputName holds Consts.OutputCount items, the count its DataItemArray attribute gives.
            for (int i = 0; i < Consts.OutputCount; i++)
            {
                OutputName[i].AllValuesAsText = "";
            }
        }

        #endregion
    }
}
