/*
 * Fills an overview page with live device data. The constructor binds data items to labels for
 * phase power, voltage, state icons, device details and D/Q values. It then builds one grid row
 * per output and one per input, starting at Consts.Andi1Index. Later changes arrive through
 * callbacks registered with DI.SetItemUpdateTarget, and each handler finds its labels by the array
 * index read from the item's title. A one-second timer reruns the output power handler so that
 * flagged outputs blink, and outputs from IntOutputCount upward stay hidden until
 * HandleEncPresentChanged shows them.
 */
using OI_Runtime;
using ResourceLib;
using System;
using System.Collections.Generic;
using QuareRia.Runtime;
using QuareRia.Views.CarouselFixup;
using Xamarin.Forms;

namespace QuareRia.Views
{
	public partial class TabOverview : TabBaseClass
	{
		/// <summary>
		/// Keeps the bindings made in the constructor referenced by the page.
		/// </summary>
		private IList<BindableDataItem> items;
		private DataItems DI;

		/// <summary>
		/// One entry per output, indexed from 0 to OutputCount-1; the handlers pick entries by the
		/// index parsed from the changed item's title.
		/// </summary>
		private CtrlTitleWithStates[] labOutputTitles = new CtrlTitleWithStates[Consts.OutputCount];
		private Label[] labOutputPowerValues = new Label[Consts.OutputCount];
		private Label[] labOutputPowerTypes = new Label[Consts.OutputCount];
		private Label[] labOutputEnergyValues = new Label[Consts.OutputCount];
		/// <summary>
		/// Sized AndiCount and indexed by input number minus Consts.Andi1Index, so input Andi1Index
		/// uses slot 0.
		/// </summary>
		private Label[] labInputEnergyValues = new Label[Consts.AndiCount];

		public TabOverview() // konstruktor
		{
			InitializeComponent();

			DI = App.DataItems;

			// set items
			items = new List<BindableDataItem>()
			{
				// power labels
				Binding.BindValueTo3Colors(Binding.BindToLabel(DI.PowerL1, LabPowerL1, BindingType.AsTextWithUnit)),
				Binding.BindValueTo3Colors(Binding.BindToLabel(DI.PowerL2, LabPowerL2, BindingType.AsTextWithUnit)),
				Binding.BindValueTo3Colors(Binding.BindToLabel(DI.PowerL3, LabPowerL3, BindingType.AsTextWithUnit)),
				Binding.BindValueTo3Colors(Binding.BindToLabel(DI.PowerSum, LabPowerSum, BindingType.AsTextWithUnit)),

				// voltage values
				Binding.BindToLabel(DI.VAC, LabVoltageL1, BindingType.AsTextWithUnit),

				// state labels
				Binding.BindAsStateIcon(DI.ErrorImpulsesL1, LabIconErrVoltage),
				Binding.BindAsStateIcon(DI.ErrorVoltageValueL1, LabIconErrVoltageValueL1),
				Binding.BindAsStateIcon(DI.ErrorTempSensors, LabIconErrTemp),
				Binding.BindAsStateIcon(DI.ErrorDCOverload, LabIconErrDCOverload),
				Binding.BindAsStateIcon(DI.InfLowTarif, LabIconInfoLowTariff),
				Binding.BindAsStateIcon(DI.InfIsDST, LabIconInfoSummerTime),
				Binding.BindAsStateIcon(DI.InfCombiWatt, LabIconInfoCombi),
				Binding.BindAsStateIcon(DI.InfTestActive, LabIconInfoOutTest),
				Binding.BindAsStateIcon(DI.EncPresent, LabIconInfoGateway),

				// other labels
				Binding.BindToLabel(DI.Description, LabObjectName, BindingType.AllValuesAsText),
				Binding.BindToLabel(DI.SerialNumber, LabSerial, SerialNumberUpdateHandler, true, false),
				Binding.BindToLabel(DI.FirmwareVersion, LabFirmware, FirmwareVersionUpdateHandler, true, false),
				Binding.BindToLabel(DI.SunriseHour, LabSunrise, SunriseUpdateHandler, false, false),
				Binding.BindToLabel(DI.SunriseMinute, LabSunrise, SunriseUpdateHandler, false, false),
				Binding.BindToLabel(DI.TimeDay, LabDateTime, DateTimeUpdateHandler, false, false),
				Binding.BindToLabel(DI.TimeHour, LabDateTime, DateTimeUpdateHandler, false, false),
				Binding.BindToLabel(DI.TimeMinute, LabDateTime, DateTimeUpdateHandler, false, false),
				Binding.BindToLabel(DI.TimeSecond, LabDateTime, DateTimeUpdateHandler, false, false),
				Binding.BindToLabel(DI.TimeMonth, LabDateTime, DateTimeUpdateHandler, false, false),
				Binding.BindToLabel(DI.TimeYear, LabDateTime, DateTimeUpdateHandler, false, false),

				// DI/Q
				Binding.BindAsNamedItem(DI.DQLabel[0], LabDQ1Title, "D/Q1"),
				Binding.BindAsNamedItem(DI.DQLabel[1], LabDQ2Title, "D/Q2"),
				Binding.BindAsNamedItem(DI.DQLabel[2], LabDQ3Title, "D/Q3"),
				Binding.BindAsNamedItem(DI.DQLabel[3], LabDQ4Title, "D/Q4"),
				Binding.BindValueTo2Colors(Binding.BindToLabel(DI.DQ[0], LabDQ1, BindingType.AsTextWithUnit)),
				Binding.BindValueTo2Colors(Binding.BindToLabel(DI.DQ[1], LabDQ2, BindingType.AsTextWithUnit)),
				Binding.BindValueTo2Colors(Binding.BindToLabel(DI.DQ[2], LabDQ3, BindingType.AsTextWithUnit)),
				Binding.BindValueTo2Colors(Binding.BindToLabel(DI.DQ[3], LabDQ4, BindingType.AsTextWithUnit))
			};

			// input function handlers
			for (var i = Consts.Andi1Index; i < DI.InputFunction.Length; i++)
			{
				// Each input function change switches its energy label's visibility and the
				// scaling of its power item.
				DI.SetItemUpdateTarget(DI.InputFunction[i], HandleInputFunctionChanged);
			}

			// updates views at initalize
			SunriseUpdateHandler(null);
			// Both handlers ignore their argument and read DI directly, so calling them with null
			// shows the clamped defaults before any data arrive.
			DateTimeUpdateHandler(null);

			// create output title CtrlTitleWithStates as well as all relevant labels
			for (int i = 0; i < Consts.OutputCount; i++)
			{
				var outputTitle = Utils.GetOutputName(i);

				GridOutputs.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				// Each output adds one Auto row and takes its index; HandleEncPresentChanged
				// expects output i in row i+2.
				var row = GridOutputs.RowDefinitions.Count - 1;

				labOutputTitles[i] = new CtrlTitleWithStates() { BaseTitle = outputTitle };
				labOutputPowerValues[i] = Utils.CreateDataViewValueLabel();
				// This text stays until HandleOutputAndiMeasuredChanged reports a measuring input
				// for this output.
				labOutputPowerTypes[i] = Utils.CreateDataViewDetailLabel(Loc.assumed_power); // "assumed"
				labOutputEnergyValues[i] = Utils.CreateDataViewValueLabel();

				// for output power label
				labOutputPowerValues[i].Margin = new Thickness(0, 0, 0, -2);
				// The value label is anchored to the bottom and the type label to the top, with
				// small negative margins, so the two read as one block.
				labOutputPowerValues[i].VerticalOptions = LayoutOptions.End;
				labOutputPowerValues[i].VerticalTextAlignment = TextAlignment.End;

				// for output power-type label
				labOutputPowerTypes[i].Margin = new Thickness(0, -2, 0, 0);
				labOutputPowerTypes[i].VerticalOptions = LayoutOptions.Start;
				labOutputPowerTypes[i].VerticalTextAlignment = TextAlignment.Start;
				labOutputPowerTypes[i].HorizontalOptions = LayoutOptions.End;

				// set output-9 to 14 invisible
				if (i >= Consts.IntOutputCount)
				{
					// Outputs at or above IntOutputCount start hidden, but their rows keep Auto
					// height until HandleEncPresentChanged sets them.
					labOutputTitles[i].IsVisible = false;
					labOutputPowerValues[i].IsVisible = false;
					labOutputPowerTypes[i].IsVisible = false;
					labOutputEnergyValues[i].IsVisible = false;
				}

				// bind values for labels
				labOutputTitles[i].BindToItems(DI.OutputName[i], DI.OutputActive[i], DI.OutputCW[i], DI.OutputEnforced[i], DI.OutputRestricted[i]);

				// bind OutputEnergy (data) to its label (view) with color converter
				Binding.BindTextColor(
					Binding.BindToLabel(DI.OutputEnergy[i], labOutputEnergyValues[i], BindingType.AsTextWithUnit),
					outputEnergyTo2ColorsConverter);

				// layout setup
				var stackPower = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.Center };
				stackPower.Children.Add(labOutputPowerValues[i]);
				stackPower.Children.Add(labOutputPowerTypes[i]);
				GridOutputs.Children.Add(labOutputTitles[i], 0, row);
				GridOutputs.Children.Add(stackPower, 1, row);
				GridOutputs.Children.Add(labOutputEnergyValues[i], 2, row);

				// The power type text changes only when this item updates; the actual power is
				// applied once at once so text and color show before the first update.
				DI.SetItemUpdateTarget(DI.OutputAndiMeasured[i], HandleOutputAndiMeasuredChanged);
				DI.SetItemUpdateTarget(DI.OutputActPower[i], HandleOutputActPowerChanged);
				HandleOutputActPowerChanged(DI.OutputActPower[i]);
			}

			// for single input energy value labels
			for (var i = Consts.Andi1Index; i < Consts.InputCount; i++)
			{
				GridAndi.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				var row = GridAndi.RowDefinitions.Count - 1;
				// Starts empty; BindAsNamedItem fills it from the input's name item, with
				// Utils.GetInputName(i) as the fallback.
				var title = Utils.CreateDataViewTitleLabel("");
				var powerL = Utils.CreateDataViewValueLabel();
				var energyL = labInputEnergyValues[i - Consts.Andi1Index] = Utils.CreateDataViewValueLabel();

				Binding.BindAsNamedItem(DI.InputName[i], title, Utils.GetInputName(i));
				Binding.BindValueTo2Colors(Binding.BindToLabel(DI.InputPower[i], powerL, BindingType.AsTextWithUnit));
				Binding.BindValueTo2Colors(Binding.BindToLabel(DI.InputEnergy[i], energyL, BindingType.AsTextWithUnit));

				GridAndi.Children.Add(powerL, 1, row);
				GridAndi.Children.Add(energyL, 2, row);
				GridAndi.Children.Add(title, 0, row);
			}

			// alternating row colors
			Utils.ApplyAlternatingRowColors(GridPhases, 1, 2);
			Utils.ApplyAlternatingRowColors(GridOutputs, 2, 3);
			Utils.ApplyAlternatingRowColors(GridAndi, 2, 3);
			Utils.ApplyAlternatingRowColors(GridOther, 1, 2);
			Utils.ApplyAlternatingRowColors(GridDQ, 1, 2);

			// colors
			LabDateTime.TextColor = Binding.ColorValueDefault;
			LabSunrise.TextColor = Binding.ColorValueDefault;
			LabFirmware.TextColor = Binding.ColorValueDefault;
			LabSerial.TextColor = Binding.ColorValueDefault;

			// timer for output power label blinking
			Device.StartTimer(TimeSpan.FromSeconds(1), () =>
			{
				// Reapplies every output's color each second, which makes the alternating blue and
				// red of flagged outputs visible as blinking.
				for (int i = 0; i < Consts.OutputCount; i++)
				{
					HandleOutputActPowerChanged(DI.OutputActPower[i]);
				}
				// Returning true keeps the timer repeating.
				return true;
			});
		}

		// when out actual power changed
		private void HandleOutputActPowerChanged(OIDataItem item)
		{
			// The index from the item's title selects both this output's label and its status
			// items in DI.
			var index = item.GetArrayItemIndexFromTitle();
			var valueLabel = labOutputPowerValues[index];
			var valBlink = item.IsIntValueNotNull();
			var valActive = DI.OutputActive[index].IsIntValueNotNull();
			var valCw = DI.OutputCW[index].IsIntValueNotNull();
			var valEnf = DI.OutputEnforced[index].IsIntValueNotNull();

			// Color rules: a power value that passes IsIntValueNotNull gives steady red.
			// Otherwise, if the output is active, CW or enforced, the color follows the clock,
			// blue on even seconds and red on odd ones, so 12:00:07 (43207 s) gives red. Otherwise
			// the color is blue.
			if (valBlink)
				valueLabel.TextColor = Binding.ColorRed;
			else
				if ((valActive || valCw || valEnf) && !valBlink)
			{
				if ((int)DateTime.Now.TimeOfDay.TotalSeconds % 2 == 0)
				{
					valueLabel.TextColor = Binding.ColorBlue;
				}
				else
				{
					valueLabel.TextColor = Binding.ColorRed;
				}
			}
			else
			{
				valueLabel.TextColor = Binding.ColorBlue;
			}

			// The text is set after the color on every call, including the timer calls.
			valueLabel.Text = item.GetValueAsTextWithUnit();
		}

		// when out power measured changed
		private void HandleOutputAndiMeasuredChanged(OIDataItem item)
		{
			var index = item.GetArrayItemIndexFromTitle();

			// A nonzero value names the measuring input, shown as a position counted from
			// Andi1Index; for example, if Andi1Index were 2, a value of 3 would show "ANDI2".
			if (item.ValueAsInt != 0) // measured power (via andi)
				labOutputPowerTypes[index].Text = $"ANDI{item.ValueAsInt - Consts.Andi1Index + 1}";
			else // calculated power
				labOutputPowerTypes[index].Text = Loc.assumed_power;
		}

		// when input function is changed
		private void HandleInputFunctionChanged(OIDataItem item)
		{
			var index = item.GetArrayItemIndexFromTitle();
			// Only the IMeas and Digital functions count as energy; every other function is
			// treated as a temperature input.
			var itemIsEnergy = (item.ValueAsInt == Consts.InputFuncIMeas) || (item.ValueAsInt == Consts.InputFuncDigital);

			labInputEnergyValues[index - Consts.Andi1Index].IsVisible = itemIsEnergy;
			// For energy the scaling is kW, ×0.01 and 2 digits, so a raw 1234 shows 12.34; for
			// temperature it is °C, ×0.1 and 1 digit, so 215 shows 21.5. ForceUpdate redraws the
			// label with the new scaling.
			DI.InputPower[index].Units = itemIsEnergy ? Loc.kw : Loc.deg_celsius;
			DI.InputPower[index].Multiplier = itemIsEnergy ? 0.01 : 0.1;
			DI.InputPower[index].Digits = itemIsEnergy ? 2 : 1;
			DI.InputPower[index].ForceUpdate();
		}

		// when encweb data are aviable or not: show outputs 9 - 14
		public void HandleEncPresentChanged(bool present)
		{
			// Output i sits in grid row i+2; a height of 0 collapses hidden rows so they leave no
			// gap.
			for (var i = Consts.IntOutputCount; i < Consts.OutputCount; i++)
			{
				labOutputTitles[i].IsVisible = present;
				labOutputPowerValues[i].IsVisible = present;
				labOutputPowerTypes[i].IsVisible = present;
				labOutputEnergyValues[i].IsVisible = present;
				GridOutputs.RowDefinitions[i + 2].Height = present ? GridLength.Auto : 0;
			}
		}

		// update for FirmwareVersion label
		void FirmwareVersionUpdateHandler(OIDataItem item)
		{
			// Needs at least 10 characters and joins the first four characters, a space, then
			// characters 8 and 9 with a dot, so "ABCD1234XY" becomes "ABCD X.Y"; shorter text
			// shows the placeholder.
			var itemAsText = DI.FirmwareVersion.AllValuesAsText;

			if (itemAsText.Length >= 10)
				LabFirmware.Text = $"{itemAsText.Substring(0, 4)} {itemAsText[8]}.{itemAsText[9]}";
			else
				LabFirmware.Text = "---- -.-";
		}

		// update for SerialNumber label
		void SerialNumberUpdateHandler(OIDataItem item)
		{
			// Drops the first two characters, so the text must be at least two characters long.
			LabSerial.Text = DI.SerialNumber.ValueAsText.Substring(2);
		}

		// update for Sunrise label
		void SunriseUpdateHandler(OIDataItem item)
		{
			// The minute is padded to two digits, so hour 6 and minute 5 show "6:05".
			LabSunrise.Text = $"{DI.SunriseHour.ValueAsInt}:{DI.SunriseMinute.ValueAsInt:D2}";
		}

		// update for DateTime label
		void DateTimeUpdateHandler(OIDataItem item)
		{
			// Unread fields are 0. Clamping year, month and day gives 1/1/2000 instead of an
			// exception, and a day past the month's end (the month updated before the day) gives
			// the month's last day; hour, minute and second are not clamped and must be in range.
			var year = Math.Max(2000, (int)DI.TimeYear.ValueAsInt);
			var month = Math.Max(1, (int)DI.TimeMonth.ValueAsInt);
			// For example, year 0, month 2 and day 31 clamp to 2000, 2 and 29, because 2000 is a
			// leap year.
			var dateTime = new DateTime(year, month, Math.Min(DateTime.DaysInMonth(year, month), Math.Max(1, (int)DI.TimeDay.ValueAsInt)), (int)DI.TimeHour.ValueAsInt, (int)DI.TimeMinute.ValueAsInt, (int)DI.TimeSecond.ValueAsInt);
			// "G" formats with the current culture's short date and long time.
			LabDateTime.Text = dateTime.ToString("G");
		}
	}
}
