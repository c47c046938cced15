// The generated half of Resource (what aapt writes into Resource.Designer.cs from Resources/):
// the ids of the resources the code names and the Styleable field declarations, whose values
// Resource.Designer.cs sets.
namespace QuareRia.Droid
{
    public partial class Resource
    {
        public partial class Drawable
        {
            // aapt resource value: 0x7F020000
            public const int icon = 2130837504;

            private Drawable() { }
        }

        public partial class Layout
        {
            // aapt resource value: 0x7F030000
            public const int Tabbar = 2130903040;
            // aapt resource value: 0x7F030001
            public const int Toolbar = 2130903041;
            // aapt resource value: 0x7F030002
            public const int stats_widget = 2130903042;

            private Layout() { }
        }

        public partial class Xml
        {
            // aapt resource value: 0x7F040000
            public const int stats_widget_info = 2130968576;

            private Xml() { }
        }

        public partial class Style
        {
            // aapt resource value: 0x7F050000
            public const int MainTheme = 2131034112;
            // aapt resource value: 0x7F050001
            public const int SplashScreen = 2131034113;

            private Style() { }
        }

        public partial class Id
        {
            // aapt resource value: 0x7F060000
            public const int widget_title = 2131099648;
            // aapt resource value: 0x7F060001
            public const int stat_update = 2131099649;
            // aapt resource value: 0x7F060002
            public const int stat_surplus_label = 2131099650;
            // aapt resource value: 0x7F060003
            public const int stat_surplus_value = 2131099651;
            // aapt resource value: 0x7F060004
            public const int stat_cons_ht_label = 2131099652;
            // aapt resource value: 0x7F060005
            public const int stat_cons_ht_value = 2131099653;
            // aapt resource value: 0x7F060006
            public const int stat_cons_lt_label = 2131099654;
            // aapt resource value: 0x7F060007
            public const int stat_cons_lt_value = 2131099655;
            // aapt resource value: 0x7F060008
            public const int stat_prod_label = 2131099656;
            // aapt resource value: 0x7F060009
            public const int stat_prod_value = 2131099657;
            // aapt resource value: 0x7F06000A
            public const int stat_cons_self_label = 2131099658;
            // aapt resource value: 0x7F06000B
            public const int stat_cons_self_value = 2131099659;
            // aapt resource value: 0x7F06000C
            public const int stat_graph = 2131099660;

            private Id() { }
        }

        public partial class Styleable
        {
            public static int[] ActionBar;
            public static int[] ActionBarLayout;
            public static int[] ActionMenuItemView;
            public static int[] ActionMode;
            public static int[] ActivityChooserView;
            public static int[] AlertDialog;
            public static int[] AppBarLayout;
            public static int[] AppBarLayoutStates;
            public static int[] AppBarLayout_Layout;
            public static int[] AppCompatImageView;
            public static int[] AppCompatSeekBar;
            public static int[] AppCompatTextHelper;
            public static int[] AppCompatTextView;
            public static int[] AppCompatTheme;
            public static int[] BottomNavigationView;
            public static int[] BottomSheetBehavior_Layout;
            public static int[] ButtonBarLayout;
            public static int[] CardView;
            public static int[] CirclePageIndicator;
            public static int[] CollapsingToolbarLayout;
            public static int[] CollapsingToolbarLayout_Layout;
            public static int[] ColorStateListItem;
            public static int[] CompoundButton;
            public static int[] CoordinatorLayout;
            public static int[] CoordinatorLayout_Layout;
            public static int[] DesignTheme;
            public static int[] DrawerArrowToggle;
            public static int[] FloatingActionButton;
            public static int[] FloatingActionButton_Behavior_Layout;
            public static int[] ForegroundLinearLayout;
            public static int[] LinearLayoutCompat;
            public static int[] LinearLayoutCompat_Layout;
            public static int[] ListPopupWindow;
            public static int[] MediaRouteButton;
            public static int[] MenuGroup;
            public static int[] MenuItem;
            public static int[] MenuView;
            public static int[] NavigationView;
            public static int[] PopupWindow;
            public static int[] PopupWindowBackgroundState;
            public static int[] RecycleListView;
            public static int[] RecyclerView;
            public static int[] ScrimInsetsFrameLayout;
            public static int[] ScrollingViewBehavior_Layout;
            public static int[] SearchView;
            public static int[] SnackbarLayout;
            public static int[] Spinner;
            public static int[] SwitchCompat;
            public static int[] TabItem;
            public static int[] TabLayout;
            public static int[] TextAppearance;
            public static int[] TextInputLayout;
            public static int[] Toolbar;
            public static int[] View;
            public static int[] ViewBackgroundHelper;
            public static int[] ViewPagerIndicator;
            public static int[] ViewStubCompat;
        }
    }
}
