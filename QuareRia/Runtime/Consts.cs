namespace QuareRia.Runtime
{
    public static class Consts
    {
        /// <summary>
        /// The %d in each path is replaced with an item index.
        /// </summary>
        public const string OutputItemsBasePath = "../src/control.c@s.auOutput[%d].";
        public const string InputItemBasePath = "../src/control.c@s.auInput[%d].";
        public const string StatsWeekBasePath = "../src/control.c@s.sStat.asDay[%d].";
        public const string StatsMonthBasePath = "../src/control.c@s.sStat.asMonth[%d].";

        public const int IntOutputCount = 8; // internal output count
        public const int ExtOutputCount = 6; // external output count
        /// <summary>
        /// Must equal IntOutputCount plus ExtOutputCount, 8 + 6.
        /// </summary>
        public const int OutputCount = 14; // total output count

        public const int InputCount = 7; // all inputs count (sensors)

        public const int IntSSRCount = 6; // internal-SSR output count
        public const int AndiCount = 4; // all analog counts (sensors)
        public const int Andi1Index = 3; // analog index
        
        /// <summary>
        /// Three physical phases; phase statistics hold one more entry, see StatsPhaseCount.
        /// </summary>
        public const int PhaseCount = 3; // phase count

        public const int DQCount = 4; // DQ count

        public const int StatsDayCount = 31; // day count in month
        public const int StatsWeekCount = 7; // day count in week
        public const int StatsMonthCount = 24; // month count in year
        /// <summary>
        /// Three phases plus one total entry at index PhaseCount.
        /// </summary>
        public const int StatsPhaseCount = 4; // phase count
        public const int StatsCount = 4; // measured categories

        /// <summary>
        /// Seconds per hour: kW·s over 3600 gives kWh, e.g. 7200 becomes 2.
        /// </summary>
        public const int EnergyDivider = 3600; // divider for converting AS to kWh

        public const int InputFuncIMeas = 0; // analogue measurement
        public const int InputFuncDigital = 1; // digital input
        public const int InputFuncNTC = 2; // NTC sensor
        public const int InputFuncPT1000 = 3; // PT1000 sensor

        /// <summary>
        /// Used when no device address has been set.
        /// </summary>
        public const string DefaultIpAddress = "192.168.2.200";
        public const string cSELVETROApp = "WATTrouter Mx application";
        public const string cSELVETROBoot = "SELVETRO bootloader";
    }
}
