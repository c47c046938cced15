// Part of the Android stand-in's launcher (stands in for the Android system and the user's
// fingers): starts the package's MainLauncher activity, pumps the main looper, lays the shown page
// out at a phone's size, prints the screen, and taps, types, picks and swipes on it; places the
// home-screen widget and prints it. The console program (Program.cs) and the tests drive it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Android.App;
using Android.Appwidget;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AndroidLauncher
{
    public class Phone
    {
        public static readonly Rectangle Screen = new Rectangle(0, 0, 360, 640);

        public Activity Activity { get; private set; }
        public Assembly Package { get; }
        public int WidgetId { get; private set; }

        /// <summary>The activity class the last start request (e.g. a widget tap) named.</summary>
        public Type Opened { get; private set; }

        public Phone(Assembly package)
        {
            Package = package;
            // A running activity is brought to the front; any other one is created and started.
            Android.App.Application.ActivityStartRequested += intent =>
            {
                Opened = intent.Component;
                if (Activity?.GetType() != intent.Component) Start(intent.Component);
            };
        }

        /// <summary>The assembly in the program's folder with an activity marked MainLauncher.</summary>
        public static Assembly FindPackage()
        {
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                Assembly asm;
                try { asm = Assembly.Load(AssemblyName.GetAssemblyName(file)); } catch (Exception) { continue; }
                if (asm.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android") && MainActivityType(asm) != null)
                    return asm;
            }
            throw new InvalidOperationException("no assembly with a MainLauncher activity");
        }

        static Type MainActivityType(Assembly asm) =>
            asm.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        /// <summary>Creates and starts the MainLauncher activity, as tapping the app's icon does.</summary>
        public void StartActivity() => Start(MainActivityType(Package));

        void Start(Type activity)
        {
            Activity = (Activity)Activator.CreateInstance(activity);
            Activity.PerformCreateAndStart(null);
            Layout();
        }

        public static Looper Loop => Looper.MainLooper;

        /// <summary>Runs the main loop's due work once (waiting up to 20 ms) and lays out the pages.</summary>
        public void PumpOnce()
        {
            Loop.RunOnce(TimeSpan.FromMilliseconds(20));
            Layout();
        }

        public bool PumpUntil(Func<bool> condition, TimeSpan timeout)
        {
            var end = DateTime.UtcNow + timeout;
            while (true)
            {
                Layout();
                if (condition()) return true;
                if (DateTime.UtcNow >= end) return false;
                Loop.RunOnce(TimeSpan.FromMilliseconds(20));
            }
        }

        public void Pump(TimeSpan time) => PumpUntil(() => false, time);

        public static Page MainPage => Xamarin.Forms.Application.Current?.MainPage;

        public static Page TopPage => MainPage?.Navigation.ModalStack.LastOrDefault() ?? MainPage;

        /// <summary>Gives the main page and every modal page the phone's screen.</summary>
        public void Layout()
        {
            if (MainPage == null) return;
            foreach (var page in new[] { MainPage }.Concat(MainPage.Navigation.ModalStack))
            {
                EnablePlatform(page);
                if (page.Bounds != Screen) page.Layout(Screen);
            }
        }

        /// <summary>
        /// Xamarin.Forms lays out and measures only elements that a platform renderer has taken
        /// on; here every element of the page counts as rendered.
        /// </summary>
        static void EnablePlatform(Element root)
        {
            foreach (var element in new[] { root }.Concat(((IElementController)root).Descendants()).OfType<VisualElement>())
                element.IsPlatformEnabled = true;
        }

        //
        // The screen
        //

        /// <summary>The visible elements of the top page in tree order, with their names.</summary>
        public static List<(Element Element, string Name)> Visible()
        {
            var names = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
            var list = new List<(Element, string)>();
            void Walk(Element e)
            {
                if (e is VisualElement ve && !ve.IsVisible) return;
                AddFieldNames(e, names);
                list.Add((e, e.StyleId ?? (names.TryGetValue(e, out var n) ? n : null)));
                foreach (var child in ((IElementController)e).LogicalChildren.ToList())
                    Walk(child);
            }
            if (TopPage != null) Walk(TopPage);
            return list;
        }

        /// <summary>Names elements after the app's fields that hold them (x:Name fields and the
        /// views built in code), e.g. "LabPowerL1" or "labOutputPowerValues[3]".</summary>
        static void AddFieldNames(Element owner, Dictionary<object, string> names)
        {
            for (var type = owner.GetType(); type != null && type.Assembly != typeof(Element).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(owner);
                    if (value is Element e && !names.ContainsKey(e)) names[e] = field.Name;
                    else if (value is Element[] array)
                        for (int i = 0; i < array.Length; i++)
                            if (array[i] != null && !names.ContainsKey(array[i])) names[array[i]] = $"{field.Name}[{i}]";
                }
        }

        public static string Hex(Color c) =>
            c.IsDefault ? "default" : $"#{(int)Math.Round(c.A * 255):X2}{(int)Math.Round(c.R * 255):X2}{(int)Math.Round(c.G * 255):X2}{(int)Math.Round(c.B * 255):X2}";

        static string Line(Element e, string name)
        {
            string n = name == null ? "" : " " + name;
            switch (e)
            {
                case Label l: return $"label{n} \"{l.Text?.Replace("\n", "\\n")}\" {Hex(l.TextColor)}";
                case Button b: return $"button{n} \"{b.Text}\"";
                case Entry en: return $"entry{n} \"{en.Text}\"";
                case Picker p: return $"picker{n} \"{p.SelectedItem}\" [{p.SelectedIndex} of {p.Items.Count}]";
                case ProgressBar pb: return $"progress{n} {pb.Progress:0.00}";
                // a row of boxes only, e.g. a tab indicator
                case BoxView box when e.Parent is Layout<View> row && row.Children.All(c => c is BoxView):
                    return $"box {row.StyleId}[{row.Children.IndexOf(box)}] {Hex(box.Color)}";
                case OxyPlot.Xamarin.Forms.PlotView plot: return $"plot{n} {PlotText(plot.Model)}";
                case CarouselView.FormsPlugin.Abstractions.CarouselViewControl c: return $"carousel{n} position {c.Position}";
                case Page page: return $"page {page.GetType().Name}";
                default: return null;
            }
        }

        /// <summary>A chart's title and, for each series, its title and values.</summary>
        public static string PlotText(OxyPlot.PlotModel model)
        {
            if (model == null) return "(no model)";
            var sb = new StringBuilder($"\"{model.Title}\"");
            foreach (var series in model.Series)
            {
                IEnumerable<double> values = series switch
                {
                    OxyPlot.Series.PieSeries pie => pie.Slices.Select(x => x.Value),
                    OxyPlot.Series.ColumnSeries col => (col.ItemsSource as IEnumerable<OxyPlot.Series.ColumnItem> ?? col.Items).Select(x => x.Value),
                    _ => Enumerable.Empty<double>()
                };
                sb.Append($" | {series.Title}: {string.Join(" ", values.Select(v => v.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture)))}");
            }
            return sb.ToString();
        }

        public static string Show()
        {
            (TopPage as Page)?.ForceLayout();
            var sb = new StringBuilder();
            foreach (var (e, name) in Visible())
            {
                var line = Line(e, name);
                if (line != null) sb.AppendLine(line);
            }
            return sb.ToString();
        }

        /// <summary>A visible element by name, else by its text.</summary>
        public static Element Find(string nameOrText)
        {
            var visible = Visible();
            return visible.FirstOrDefault(v => v.Name == nameOrText).Element
                ?? visible.FirstOrDefault(v => (v.Element as Label)?.Text == nameOrText || (v.Element as Button)?.Text == nameOrText).Element
                ?? throw new ArgumentException($"nothing visible named or reading \"{nameOrText}\"");
        }

        public static T Find<T>(string nameOrText) where T : Element => (T)Find(nameOrText);

        //
        // The user's actions
        //

        /// <summary>Clicks a button, or taps the nearest element (itself or up) with a tap gesture.</summary>
        public static void Tap(string nameOrText)
        {
            var e = Find(nameOrText);
            if (e is Button button) { button.SendClicked(); return; }
            for (; e != null; e = e.Parent)
                if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer tap)
                {
                    tap.SendTapped(view);
                    return;
                }
            throw new ArgumentException($"\"{nameOrText}\" takes no tap");
        }

        public static void Type(string name, string text) => Find<Entry>(name).Text = text;

        public static void Pick(string name, int index) => Find<Picker>(name).SelectedIndex = index;

        public static void Swipe(int position) =>
            Visible().Select(v => v.Element).OfType<CarouselView.FormsPlugin.Abstractions.CarouselViewControl>().First().Position = position;

        public static void Back()
        {
            if (MainPage.Navigation.ModalStack.Count > 0)
                MainPage.Navigation.PopModalAsync();
        }

        //
        // The home-screen widget
        //

        Type WidgetProvider => Package.GetTypes().First(t => typeof(AppWidgetProvider).IsAssignableFrom(t));

        static AppWidgetManager Widgets => AppWidgetManager.GetInstance(Android.App.Application.Context);

        /// <summary>Places one widget of the package's provider.</summary>
        public void WidgetAdd()
        {
            if (WidgetId == 0) WidgetId = Widgets.Place(Android.App.Application.Context, WidgetProvider);
        }

        public void WidgetRemove()
        {
            Widgets.Remove(Android.App.Application.Context, WidgetId);
            WidgetId = 0;
        }

        /// <summary>The widget's views by their resource names, in layout order.</summary>
        public List<(string Name, Android.Widget.RemoteViewState State)> WidgetViews()
        {
            var ids = Package.GetTypes().First(t => t.Name == "Id" && t.DeclaringType?.Name == "Resource")
                .GetFields().ToDictionary(f => (int)f.GetValue(null), f => f.Name);
            var views = Widgets.GetViews(WidgetId);
            return views.Keys.OrderBy(k => k).Select(k => (ids.TryGetValue(k, out var n) ? n : k.ToString(), views[k])).ToList();
        }

        /// <summary>Prints the widget's views; the chart bitmap goes to a PNG in pngFolder.</summary>
        public string WidgetShow(string pngFolder)
        {
            if (WidgetId == 0) return "no widget placed\n";
            var sb = new StringBuilder();
            foreach (var (name, v) in WidgetViews())
            {
                sb.Append(name);
                if (v.Text != null) sb.Append($" \"{v.Text}\"");
                if (v.TextColor != null) sb.Append(" " + v.TextColor);
                if (v.Click != null) sb.Append(" (tap opens " + v.Click.Intent.Component?.Name + ")");
                if (v.Bitmap != null)
                {
                    var path = Path.Combine(pngFolder, $"widget-{name}.png");
                    using (var file = File.Create(path))
                        v.Bitmap.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, file);
                    sb.Append($" bitmap {v.Bitmap.Width}x{v.Bitmap.Height} written to {path}");
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }

        /// <summary>Taps the first widget view that has a click intent.</summary>
        public void WidgetTap() => WidgetViews().First(v => v.State.Click != null).State.Click.Send();

        /// <summary>Changes the default locale and sends the locale-changed broadcast.</summary>
        public void SetLocale(string name)
        {
            Java.Util.Locale.Default = new Java.Util.Locale(name);
            Android.App.Application.Context.SendBroadcast(new Android.Content.Intent("android.intent.action.LOCALE_CHANGED"));
        }
    }
}
