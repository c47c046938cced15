/*
 * Shows energy statistics for today or for one of the previous days chosen in a date picker. The
 * constructor builds the output rows, binds the input and output titles, colours the rows and
 * fills the picker. It also adds week, month and year links that open a modal chart page, and
 * tapping any phase grid opens the day chart. Each picker change rebinds every value label and
 * phase grid. Index 0 binds the live current-day data, and any other index binds entry index-1 of
 * the per-day arrays.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ResourceLib;
using Plugin.Settings;
using OxyPlot.Xamarin.Forms;
using QuareRia.Runtime;

namespace QuareRia.Views
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class TabStats : CarouselFixup.TabBaseClass
  {
    const int MaxMonthCount = 24;
    const int MaxMonthCountDisp = 12;
    const int MaxWeekCount = 7;

    /// <summary>
    /// A label that acts as a link: tapping it runs the given action.
    /// </summary>
    class SimpleLinkLabel : Label
    {
      public SimpleLinkLabel(string labelText, Action onTapped)
      {
        Text = labelText;
        this.TextColor = Color.Black;
        this.VerticalOptions = LayoutOptions.Center;
        this.VerticalTextAlignment = TextAlignment.Center;
        this.LineBreakMode = LineBreakMode.NoWrap;
        // Uses the midpoint of the small and medium named sizes, for example 14 and 17 give 15.5.
        this.FontSize = (TabStats.fontSizeSmall + TabStats.fontSizeMedium) / 2;

        this.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => onTapped()) });
      }
    }

    DataItems DI;

    /// <summary>
    /// Replaced on every rebind with the phase set now on screen; the entry at Consts.PhaseCount is
    /// treated as the total.
    /// </summary>
    public static DataItems.PhaseStat[] Phases { get; private set; }
    Label[] labOutputTitles = new Label[Consts.OutputCount];
    Label[] labOutputValues = new Label[Consts.OutputCount];

    public TabStats()
    {
      InitializeComponent();
      DI = App.DataItems;

      // compose the rows of the "Outputs" grid: two outputs per row

      for (int i = 0; i < Consts.OutputCount; ++i)
      {
        string outputName = Utils.GetOutputName(i);
        // A row is added only for even outputs, so outputs 0 and 1 share one row, 2 and 3 the
        // next, and so on; gridListRow is always the newest row.
        if (i % 2 == 0)
        {
          GridOutputs.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }
        int gridListRow = GridOutputs.RowDefinitions.Count - 1;

        labOutputTitles[i] = Utils.CreateDataViewTitleLabel(outputName);
        Binding.BindAsNamedItem(DI.OutputName[i], labOutputTitles[i], outputName);

        labOutputValues[i] = Utils.CreateDataViewValueLabel();

        // Outputs past the internal count stay hidden until HandleEncPresentChanged reports them
        // present.
        if (i >= Consts.IntOutputCount)
        {
          labOutputTitles[i].IsVisible = false;
          labOutputValues[i].IsVisible = false;
        }

        // Even outputs go in columns 0 and 1, odd outputs in columns 2 and 3, each as a title and
        // value pair.
        int col = (i % 2) * 2;
        GridOutputs.Children.Add(labOutputTitles[i], col, gridListRow);
        GridOutputs.Children.Add(labOutputValues[i], col + 1, gridListRow);
      }

      for (int i = Consts.Andi1Index; i < Consts.InputCount; ++i)
      {
        // XAML labels are numbered from 1 relative to Andi1Index, so input Andi1Index maps to
        // LabInput1Label.
        var labTitle = GridInputs.FindByName<Label>(string.Format("LabInput{0}Label", i - Consts.Andi1Index + 1));
        Binding.BindAsNamedItem(DI.InputName[i], labTitle, Utils.GetInputName(i));
      }

      Utils.ApplyAlternatingRowColors(GridPhaseTotal, 1, 2);
      Utils.ApplyAlternatingRowColors(GridPhaseL1, 1, 2);
      Utils.ApplyAlternatingRowColors(GridPhaseL2, 1, 2);
      Utils.ApplyAlternatingRowColors(GridPhaseL3, 1, 2);

      Utils.ApplyAlternatingRowColors(GridOutputs, 1, 4);
      Utils.ApplyAlternatingRowColors(GridInputs, 1, 4);

      // Subscribed before FillDates, so the SelectedIndex = 0 set there triggers the first binding
      // of current values.
      PickerStatsDay.SelectedIndexChanged += PickerStatsDay_SelectedIndexChanged;
      FillDates();

      StackDates.Children.Add(new Label { Text = "|", FontSize = fontSizeMedium, Margin = new Thickness(5, 0), VerticalOptions = LayoutOptions.Center});
      StackDates.Children.Add(new SimpleLinkLabel(Loc.stat_week, () => ShowChartsScreen(PageStatCharts.Mode.ChartsWeek)));
      StackDates.Children.Add(new Label { Text = "|", FontSize = fontSizeMedium, Margin = new Thickness(5, 0), VerticalOptions = LayoutOptions.Center });
      StackDates.Children.Add(new SimpleLinkLabel(Loc.stat_month, () => ShowChartsScreen(PageStatCharts.Mode.ChartsMonth)));
      StackDates.Children.Add(new Label { Text = "|", FontSize = fontSizeMedium, Margin = new Thickness(5, 0), VerticalOptions = LayoutOptions.Center });
      StackDates.Children.Add(new SimpleLinkLabel(Loc.stat_year, () => ShowChartsScreen(PageStatCharts.Mode.ChartsYear)));

      Action goDayProgression = () => ShowChartsScreen(PageStatCharts.Mode.ChartsDay);
      GridPhaseL1.Tapped += goDayProgression;
      GridPhaseL2.Tapped += goDayProgression;
      GridPhaseL3.Tapped += goDayProgression;
      GridPhaseTotal.Tapped += goDayProgression;

      // Each size change sends the picker back to today; the handler rebinds only when the index
      // really changes.
      this.SizeChanged += (object s, EventArgs e) => PickerStatsDay.SelectedIndex = 0;
    }

    private void ShowChartsScreen(PageStatCharts.Mode mode)
    {
      Navigation.PushModalAsync(new PageStatCharts(mode, App.DataItems));
    }

    static double fontSizeSmall = Device.GetNamedSize(NamedSize.Small, typeof(Label));
    static double fontSizeMedium = Device.GetNamedSize(NamedSize.Medium, typeof(Label));

    public static string TitlePhasesTotal = $"{Loc.stat_total} L1+L2+L3";
    public static string TitlePhasesL1 = $"{Loc.stat_phase} L1";
    public static string TitlePhasesL2 = $"{Loc.stat_phase} L2";
    public static string TitlePhasesL3 = $"{Loc.stat_phase} L3";

    public void HandleEncPresentChanged(bool present)
    {
      // Each odd index closes a row of two outputs, and that row is i/2+1 because the rows start
      // one below the grid's first row. For example, i = 5 sets row 3, and height 0 collapses the
      // row when absent.
      for (int i = Consts.IntOutputCount; i < Consts.OutputCount; ++i)
      {
        labOutputTitles[i].IsVisible = present;
        labOutputValues[i].IsVisible = present;
        if (i % 2 == 1)
          GridOutputs.RowDefinitions[i/2+1].Height = present ? GridLength.Auto : 0;
      }
    }

    private void PickerStatsDay_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (PickerStatsDay.SelectedIndex == 0)
      {
        BindCurrentValues();
      }
      else
      {
        BindDayValues(PickerStatsDay.SelectedIndex - 1);
      }
    }

    /// <summary>
    /// Binds each label to the live StatDay items, then applies the two-colour rule to the
    /// resulting binding.
    /// </summary>
    void BindCurrentValues()
    {
      for (int i = 0; i < Consts.OutputCount; ++i)
      {
        var p = labOutputValues[i];
        Binding.BindValueTo2Colors(Binding.BindToLabel(App.DataItems.StatDayOutputEnergy[i], p, BindingType.AsTextWithUnit));
      }

      for (int i = 0; i < Consts.AndiCount; ++i)
      {
        var p = GridInputs.FindByName<Label>($"LabInput{i + 1}");
        Binding.BindValueTo2Colors(Binding.BindToLabel(App.DataItems.StatDayAndiInputEnergy[i], p, BindingType.AsTextWithUnit));
      }

      Phases = App.DataItems.StatDayPhase;
      var total = Phases[Consts.PhaseCount];

      GridPhaseL1.BindToPhase(Phases[0], total, Phases);
      GridPhaseL2.BindToPhase(Phases[1], total, Phases);
      GridPhaseL3.BindToPhase(Phases[2], total, Phases);
      // The total grid gets null as its reference because it is itself the sum the phase grids
      // compare against.
      GridPhaseTotal.BindToPhase(total, null, Phases);
    }

    void BindDayValues(int dayIdx)
    {
      for (int i = 0; i < Consts.OutputCount; ++i)
      {
        var p = labOutputValues[i];
        Binding.BindValueTo2Colors(Binding.BindToLabel(App.DataItems.StatDaysOutputEnergy[dayIdx, i], p, BindingType.AsTextWithUnit));
      }

      for (int i = 0; i < Consts.AndiCount; ++i)
      {
        var p = GridInputs.FindByName<Label>($"LabInput{i+1}");
        Binding.BindValueTo2Colors(Binding.BindToLabel(App.DataItems.StatDaysAndiInputEnergy[dayIdx, i], p, BindingType.AsTextWithUnit));
      }

      // Copies row dayIdx of the two-dimensional array into a flat array, so Phases has the same
      // layout as in BindCurrentValues.
      Phases = new DataItems.PhaseStat[] {
        App.DataItems.StatDaysPhase[dayIdx, 0],
        App.DataItems.StatDaysPhase[dayIdx, 1],
        App.DataItems.StatDaysPhase[dayIdx, 2],
        App.DataItems.StatDaysPhase[dayIdx, 3]
      };
      var total = Phases[Consts.PhaseCount];

      GridPhaseL1.BindToPhase(Phases[0], total, Phases);
      GridPhaseL2.BindToPhase(Phases[1], total, Phases);
      GridPhaseL3.BindToPhase(Phases[2], total, Phases);
      GridPhaseTotal.BindToPhase(total, null, Phases);
    }


    void FillDates()
    {
      var now = DateTime.Now.Date;
      // Adds today plus the 31 days before it, as short dates in the current culture. Picker index
      // n is n days ago and maps to day index n-1; for example, index 1 (yesterday) binds entry 0.
      for (int i = 0; i < 32; ++i)
      {
        var date = now.AddDays(-i);
        PickerStatsDay.Items.Add($"{date:d}");
      }

      PickerStatsDay.SelectedIndex = 0;
    }
  }
}
