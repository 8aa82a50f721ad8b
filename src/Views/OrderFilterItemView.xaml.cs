/*
 * One column of a sort bar, with a title, an arrow icon size and a status. Setting CurrentStatus
 * runs OnStatusChanged, which restyles the title label and the arrow label in the markup.
 */
namespace ZalraVex.Views;

public partial class OrderFilterItemView : ContentView
{
    public static BindableProperty ItemTitleProperty = BindableProperty.Create(nameof(ItemTitle), typeof(string), typeof(OrderFilterItemView));
    public string ItemTitle
    {
        get => (string)GetValue(ItemTitleProperty);
        set => SetValue(ItemTitleProperty, value);
    }
    public static BindableProperty IconSizeProperty = BindableProperty.Create(nameof(IconSize), typeof(double), typeof(OrderFilterItemView), 10d);
    public double IconSize
    {
        get => (double)GetValue(IconSizeProperty);
        set => SetValue(IconSizeProperty, value);
    }
    /// <summary>
    /// The callback runs only when the value changes, so a new view left at None keeps the labels
    /// as its markup gives them.
    /// </summary>
    public static BindableProperty CurrentStatusProperty = BindableProperty.Create(nameof(CurrentStatus), typeof(FilterItemStatus), typeof(OrderFilterItemView), FilterItemStatus.None, propertyChanged: OnStatusChanged);
    public FilterItemStatus CurrentStatus
    {
        get => (FilterItemStatus)GetValue(CurrentStatusProperty);
        set => SetValue(CurrentStatusProperty, value);
    }

    public OrderFilterItemView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The active item is bold and shows its direction with an arrow.
    /// </summary>
    public static void OnStatusChanged(BindableObject bindable, object oldValue, object newValue)
    {
        // The callback is static and shared by every instance, so the view to change comes from
        // the bindable argument.
        var view = (OrderFilterItemView)bindable;
        var status = (FilterItemStatus)newValue;
        view.lblTitle.FontAttributes = status == FilterItemStatus.None ? FontAttributes.None : FontAttributes.Bold;
        // Asc gives ▲, Desc gives ▼, and None clears the text so no arrow shows.
        view.lblDirection.Text = status == FilterItemStatus.Asc ? "▲" : status == FilterItemStatus.Desc ? "▼" : "";
    }
}
