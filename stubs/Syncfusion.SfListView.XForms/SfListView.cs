// Stand-in for Syncfusion's SfListView: its items, selection and templates, with the properties
// that the XAML sets; the platform draws a row from ItemTemplate for each item, then FooterTemplate.
// It is a Grid, since the XAML sets Grid.ColumnSpacing on it.
using System.Collections;
using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public enum AutoFitMode
    {
        None,
        Height
    }

    public class GridLayout
    {
        public int SpanCount { get; set; }
    }

    public class SfListView : Grid
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public DataTemplate ItemTemplate { get; set; }

        public DataTemplate FooterTemplate { get; set; }

        public GridLayout LayoutManager { get; set; }

        public AutoFitMode AutoFitMode { get; set; }

        public Color SelectionBackgroundColor { get; set; }

        public bool IsScrollBarVisible { get; set; }

        public Thickness ItemSpacing { get; set; }
    }
}
