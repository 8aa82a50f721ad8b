/*
 * A row with a label and a value for the view's markup. All three properties are bindable and keep
 * their values through GetValue and SetValue, so bindings and code set them the same way.
 */
namespace ZalraVex.Views;

public partial class AnagraficItemView : ContentView
{
    public static BindableProperty ItemLabelProperty = BindableProperty.Create(nameof(ItemLabel), typeof(string), typeof(AnagraficItemView));
    public string ItemLabel
    {
        get => (string)GetValue(ItemLabelProperty);
        set => SetValue(ItemLabelProperty, value);
    }
    public static BindableProperty ItemValueProperty = BindableProperty.Create(nameof(ItemValue), typeof(string), typeof(AnagraficItemView));
    public string ItemValue
    {
        get => (string)GetValue(ItemValueProperty);
        set => SetValue(ItemValueProperty, value);
    }
    /// <summary>
    /// Without a setting, the value is drawn in white.
    /// </summary>
    public static BindableProperty ItemValueColorProperty = BindableProperty.Create(nameof(ItemValueColor), typeof(Color), typeof(AnagraficItemView), Colors.White);
    public Color ItemValueColor
    {
        get => (Color)GetValue(ItemValueColorProperty);
        set => SetValue(ItemValueColorProperty, value);
    }

    public AnagraficItemView()
    {
        InitializeComponent();
    }
}
