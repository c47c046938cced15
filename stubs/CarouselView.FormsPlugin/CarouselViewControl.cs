// Stand-in for the CarouselView.FormsPlugin package (not served here): shows the view that the
// DataTemplate at Position makes and raises PositionSelected when Position changes.
using System;
using System.Collections;
using Xamarin.Forms;

namespace CarouselView.FormsPlugin.Abstractions
{
    public enum CarouselViewOrientation { Horizontal, Vertical }

    public class PositionSelectedEventArgs : EventArgs
    {
        public int NewValue { get; set; }
    }

    public class CarouselViewControl : ContentView
    {
        public static readonly BindableProperty PositionProperty = BindableProperty.Create(nameof(Position), typeof(int), typeof(CarouselViewControl), 0,
            BindingMode.TwoWay, propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition());

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CarouselViewControl), null,
            propertyChanged: (b, o, n) => ((CarouselViewControl)b).ShowPosition());

        public event EventHandler<PositionSelectedEventArgs> PositionSelected;

        public CarouselViewOrientation Orientation { get; set; }
        public bool ShowIndicators { get; set; }
        public bool ShowArrows { get; set; }

        public int Position
        {
            get => (int)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Like the real control once its native pager is laid out, the shown position is
        /// announced again on the first layout, after the page has subscribed.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (!laidOut && width > 0 && ItemsSource != null)
            {
                laidOut = true;
                PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = Position });
            }
        }

        bool laidOut;

        void ShowPosition()
        {
            if (ItemsSource == null || Position < 0 || Position >= ItemsSource.Count)
                return;
            Content = ItemsSource[Position] is DataTemplate template ? (View)template.CreateContent() : ItemsSource[Position] as View;
            PositionSelected?.Invoke(this, new PositionSelectedEventArgs { NewValue = Position });
        }
    }
}
