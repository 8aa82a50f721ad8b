/*
 * A date picker with a placeholder, whose picked date flows back to its binding source.
 */
namespace ZalraVex.Views;

public partial class EditDatePicker : ContentView
{
    public static BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EditDatePicker));
    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }
    /// <summary>
    /// Two-way by default, so the bound source gets the picked date without a Mode setting;
    /// DateTime.Today is read once, when the static field is set up, not for each new picker.
    /// </summary>
    public static BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(EditDatePicker), DateTime.Today, defaultBindingMode: BindingMode.TwoWay);
    public DateTime SelectedDate
    {
        get => (DateTime)GetValue(SelectedDateProperty);
        set => SetValue(SelectedDateProperty, value);
    }

    public EditDatePicker()
    {
        InitializeComponent();
    }
}
