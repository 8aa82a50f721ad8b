/*
 * A list row with an icon, a title, a subtitle, an info line and an optional distance, all as
 * bindable properties for the view's markup. The distance text and whether it shows are separate
 * properties, so a row can hold a distance yet keep it hidden.
 */
namespace ZalraVex.Views;

public partial class BaseListItemView : ContentView
{
    /// <summary>
    /// The icon size defaults to 50 when nothing sets it.
    /// </summary>
    public static BindableProperty ImageSizeProperty = BindableProperty.Create(nameof(ImageSize), typeof(double), typeof(BaseListItemView), 50d);
    public double ImageSize
    {
        get => (double)GetValue(ImageSizeProperty);
        set => SetValue(ImageSizeProperty, value);
    }
    /// <summary>
    /// Takes an ImageSource, so a file, a stream or a URI can be bound.
    /// </summary>
    public static BindableProperty ItemIconProperty = BindableProperty.Create(nameof(ItemIcon), typeof(ImageSource), typeof(BaseListItemView));
    public ImageSource ItemIcon
    {
        get => (ImageSource)GetValue(ItemIconProperty);
        set => SetValue(ItemIconProperty, value);
    }
    public static BindableProperty ItemTitleProperty = BindableProperty.Create(nameof(ItemTitle), typeof(string), typeof(BaseListItemView));
    public string ItemTitle
    {
        get => (string)GetValue(ItemTitleProperty);
        set => SetValue(ItemTitleProperty, value);
    }
    public static BindableProperty ItemSubtitleProperty = BindableProperty.Create(nameof(ItemSubtitle), typeof(string), typeof(BaseListItemView));
    public string ItemSubtitle
    {
        get => (string)GetValue(ItemSubtitleProperty);
        set => SetValue(ItemSubtitleProperty, value);
    }
    public static BindableProperty ItemInfoProperty = BindableProperty.Create(nameof(ItemInfo), typeof(string), typeof(BaseListItemView));
    public string ItemInfo
    {
        get => (string)GetValue(ItemInfoProperty);
        set => SetValue(ItemInfoProperty, value);
    }
    /// <summary>
    /// Kept as ready text, not as a number, so formatting and units are the setter's work.
    /// </summary>
    public static BindableProperty ItemDistanceProperty = BindableProperty.Create(nameof(ItemDistance), typeof(string), typeof(BaseListItemView));
    public string ItemDistance
    {
        get => (string)GetValue(ItemDistanceProperty);
        set => SetValue(ItemDistanceProperty, value);
    }
    /// <summary>
    /// False by default, so rows show no distance unless a caller turns it on.
    /// </summary>
    public static BindableProperty ItemDistanceVisibleProperty = BindableProperty.Create(nameof(ItemDistanceVisible), typeof(bool), typeof(BaseListItemView), false);
    public bool ItemDistanceVisible
    {
        get => (bool)GetValue(ItemDistanceVisibleProperty);
        set => SetValue(ItemDistanceVisibleProperty, value);
    }

    public BaseListItemView()
    {
        InitializeComponent();
    }
}
