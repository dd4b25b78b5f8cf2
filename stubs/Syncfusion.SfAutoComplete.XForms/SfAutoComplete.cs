// Stand-in for Syncfusion's SfAutoComplete: the typed text filters DataSource (StartsWith on
// DisplayMemberPath, from MinimumPrefixCharacters on) into FilteredItems; picking one sets SelectedItem.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfAutoComplete.XForms
{
    /// <summary>
    /// Only StartsWith exists here, and FilteredItems applies it, ignoring case, whatever
    /// SuggestionMode holds; Syncfusion's control also offers other modes, such as Contains.
    /// </summary>
    public enum SuggestionMode
    {
        StartsWith
    }

    public enum AutoCompleteMode
    {
        Suggest
    }

    public enum SuggestionBoxPlacement
    {
        Top,
        Bottom
    }

    public class SfAutoComplete : View
    {
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(nameof(DataSource), typeof(IEnumerable), typeof(SfAutoComplete));

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfAutoComplete), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfAutoComplete), null, BindingMode.TwoWay);

        public IEnumerable DataSource
        {
            get => (IEnumerable)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public IEnumerable<object> FilteredItems
        {
            get
            {
                if (DataSource == null || string.IsNullOrEmpty(Text) || Text.Length < MinimumPrefixCharacters)
                    return Enumerable.Empty<object>();
                return DataSource.Cast<object>()
                    .Where(item => (item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item)?.ToString() ?? "")
                        .StartsWith(Text, StringComparison.CurrentCultureIgnoreCase))
                    .ToList();
            }
        }

        public string DisplayMemberPath { get; set; }

        public SuggestionMode SuggestionMode { get; set; }

        /// <summary>
        /// AutoCompleteMode and the drop-down settings below are only stored, and nothing in this
        /// stub reads them.
        /// </summary>
        public AutoCompleteMode AutoCompleteMode { get; set; }

        public double DropDownItemHeight { get; set; }

        public SuggestionBoxPlacement SuggestionBoxPlacement { get; set; }

        public double MaximumDropDownHeight { get; set; }

        public int MinimumPrefixCharacters { get; set; }

        public string Watermark { get; set; }

        public DataTemplate ItemTemplate { get; set; }
    }
}
