/*
 * Builds the overview tab's layout in code as a vertical stack of grouped grids, each with a title
 * in row 0 and label rows below. InitializeComponent creates each group through small helpers that
 * look up styles, size rows and columns, and place views by row and column. Value and icon labels
 * are kept in fields. The stack is wrapped in a TabContainer and set as the page content.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ResourceLib;
using QuareRia.Views.CarouselFixup;

namespace QuareRia.Views
{
    public partial class TabOverview : CarouselFixup.TabBaseClass
    {
        private Grid GridPhases, GridOutputs, GridAndi, GridStates, GridDQ, GridOther;
        private Label LabPowerL1, LabPowerL2, LabPowerL3, LabPowerSum, LabVoltageL1;
        private Label LabIconErrVoltage, LabIconErrVoltageValueL1, LabIconErrTemp, LabIconErrDCOverload;
        private Label LabIconInfoLowTariff, LabIconInfoSummerTime, LabIconInfoCombi, LabIconInfoOutTest, LabIconInfoGateway;
        private Label LabDQ1Title, LabDQ2Title, LabDQ3Title, LabDQ4Title, LabDQ1, LabDQ2, LabDQ3, LabDQ4;
        private Label LabObjectName, LabDateTime, LabSunrise, LabSerial, LabFirmware;
        private readonly IValueConverter outputEnergyTo2ColorsConverter = new ValueTo2ColorsConverter();

        /// <summary>
        /// Row numbers passed to the helpers start at 1 because CreateGroupTitle places every group
        /// title in row 0. Each grid's row count is its data rows plus one; for example, GridPhases
        /// has 6 rows for five measurements. GridStates puts a ruler spanning both columns in row
        /// 5, between error rows 1–4 and info rows 6–10. The DQ title labels get a style but no
        /// text here.
        /// </summary>
        private void InitializeComponent()
        {
            GridLength star = new GridLength(1, GridUnitType.Star);

            var mainStack = new StackLayout { Style = FindStyle("pageMainStackStyle") };

            GridPhases = CreateGroupGrid(6, star, GridLength.Auto);
            GridPhases.Children.Add(CreateGroupTitle(Loc.meas));
            LabPowerL1 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridPhases, 1, CreateTitleLabel(TabStats.TitlePhasesL1), LabPowerL1);
            LabPowerL2 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridPhases, 2, CreateTitleLabel(TabStats.TitlePhasesL2), LabPowerL2);
            LabPowerL3 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridPhases, 3, CreateTitleLabel(TabStats.TitlePhasesL3), LabPowerL3);
            LabPowerSum = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridPhases, 4, CreateTitleLabel(Loc.power_sum), LabPowerSum);
            LabVoltageL1 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridPhases, 5, CreateTitleLabel(Loc.voltage), LabVoltageL1);
            mainStack.Children.Add(GridPhases);

            GridOutputs = CreateGroupGrid(2, star, GridLength.Auto, GridLength.Auto);
            GridOutputs.ColumnSpacing = 14;
            GridOutputs.Children.Add(CreateGroupTitle(Loc.out_stats));
            AddToGrid(GridOutputs, CreateStatLabel(Loc.load_power, true), 1, 1);
            AddToGrid(GridOutputs, CreateStatLabel(Loc.load_energy, true), 1, 2);
            mainStack.Children.Add(GridOutputs);

            GridAndi = CreateGroupGrid(2, star, GridLength.Auto, GridLength.Auto);
            GridAndi.ColumnSpacing = 14;
            GridAndi.Children.Add(CreateGroupTitle(Loc.andi_stats));
            AddToGrid(GridAndi, CreateStatLabel(Loc.andi_power, false), 1, 1);
            AddToGrid(GridAndi, CreateStatLabel(Loc.andi_energy, false), 1, 2);
            mainStack.Children.Add(GridAndi);

            GridStates = CreateGroupGrid(11, GridLength.Auto, star);
            GridStates.Children.Add(CreateGroupTitle(Loc.errors));
            LabIconErrVoltage = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 1, LabIconErrVoltage, Loc.err_l1);
            LabIconErrVoltageValueL1 = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 2, LabIconErrVoltageValueL1, Loc.err_l1_meas);
            LabIconErrTemp = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 3, LabIconErrTemp, Loc.err_sensors);
            LabIconErrDCOverload = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 4, LabIconErrDCOverload, Loc.err_dc_overload);
            var ruler = new BoxView { Style = FindStyle("rulerStyle") };
            Grid.SetColumnSpan(ruler, 2);
            AddToGrid(GridStates, ruler, 5, 0);
            LabIconInfoLowTariff = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 6, LabIconInfoLowTariff, Loc.inf_lowtariff);
            LabIconInfoSummerTime = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 7, LabIconInfoSummerTime, Loc.inf_dst);
            LabIconInfoCombi = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 8, LabIconInfoCombi, Loc.inf_cw);
            LabIconInfoOutTest = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 9, LabIconInfoOutTest, Loc.inf_test);
            LabIconInfoGateway = CreateStyledLabel("stateIconStyle");
            AddStateRow(GridStates, 10, LabIconInfoGateway, Loc.inf_gtw);
            mainStack.Children.Add(GridStates);

            GridDQ = CreateGroupGrid(5, star, GridLength.Auto);
            GridDQ.ColumnSpacing = 14;
            GridDQ.Children.Add(CreateGroupTitle(Loc.dq_stats));
            LabDQ1Title = CreateStyledLabel("dataViewTitleStyle");
            LabDQ1 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridDQ, 1, LabDQ1Title, LabDQ1);
            LabDQ2Title = CreateStyledLabel("dataViewTitleStyle");
            LabDQ2 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridDQ, 2, LabDQ2Title, LabDQ2);
            LabDQ3Title = CreateStyledLabel("dataViewTitleStyle");
            LabDQ3 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridDQ, 3, LabDQ3Title, LabDQ3);
            LabDQ4Title = CreateStyledLabel("dataViewTitleStyle");
            LabDQ4 = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridDQ, 4, LabDQ4Title, LabDQ4);
            mainStack.Children.Add(GridDQ);

            GridOther = CreateGroupGrid(6, star, GridLength.Auto);
            GridOther.Children.Add(CreateGroupTitle(Loc.other_stats));
            LabObjectName = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridOther, 1, CreateTitleLabel(Loc.config_name), LabObjectName);
            LabDateTime = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridOther, 2, CreateTitleLabel(Strings.LabelDateAndTime), LabDateTime);
            LabSunrise = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridOther, 3, CreateTitleLabel(Loc.os_sunrise), LabSunrise);
            LabSerial = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridOther, 4, CreateTitleLabel(Loc.os_serial), LabSerial);
            LabFirmware = CreateStyledLabel("dataViewValueStyle");
            AddTitleRow(GridOther, 5, CreateTitleLabel(Loc.os_version), LabFirmware);
            mainStack.Children.Add(GridOther);

            var container = new TabContainer();
            container.Content = mainStack;
            Content = container;
        }

        /// <summary>
        /// Checks the page's own resources first, then the application's. Returns null when the key
        /// is in neither, or when the value found is not a Style.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }

        private Grid CreateGroupGrid(int rowCount, params GridLength[] columnWidths)
        {
            var grid = new Grid { Style = FindStyle("dataViewGroupStyle") };
            for (int i = 0; i < rowCount; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            foreach (GridLength width in columnWidths)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = width });
            return grid;
        }

        private Label CreateGroupTitle(string text)
        {
            var label = new Label { Style = FindStyle("dataViewGroupTitleStyle") };
            // Binds to the fixed string itself (path ".") so the text passes through
            // TrimColonConverter instead of being set directly.
            label.SetBinding(Label.TextProperty, new Xamarin.Forms.Binding(".", converter: new TrimColonConverter(), source: text));
            Grid.SetRow(label, 0);
            Grid.SetColumnSpan(label, 2);
            return label;
        }

        private Label CreateStyledLabel(string styleKey)
        {
            return new Label { Style = FindStyle(styleKey) };
        }

        private Label CreateTitleLabel(string text)
        {
            var label = CreateStyledLabel("dataViewTitleStyle");
            label.Text = text;
            return label;
        }

        private static Label CreateStatLabel(string text, bool wordWrap)
        {
            // The label is unstyled and end-aligned, and its text goes through AddColonConverter.
            // Word wrap is set only when asked for.
            var label = new Label
            {
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End
            };
            if (wordWrap)
                label.LineBreakMode = LineBreakMode.WordWrap;
            label.SetBinding(Label.TextProperty, new Xamarin.Forms.Binding(".", converter: new AddColonConverter(), source: text));
            return label;
        }

        private static void AddToGrid(Grid grid, View view, int row, int column)
        {
            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            grid.Children.Add(view);
        }

        private static void AddTitleRow(Grid grid, int row, View title, View value)
        {
            AddToGrid(grid, title, row, 0);
            AddToGrid(grid, value, row, 1);
        }

        private static void AddStateRow(Grid grid, int row, View icon, string text)
        {
            AddToGrid(grid, icon, row, 0);
            // The state text is a plain unstyled Label in column 1, beside the icon in column 0.
            AddToGrid(grid, new Label { Text = text }, row, 1);
        }
    }
}
