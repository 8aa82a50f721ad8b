/*
 * A text entry with bindable text, placeholder, keyboard type and password masking for the view's
 * markup.
 */
namespace ZalraVex.Views;

public partial class EditTextView : ContentView
{
    /// <summary>
    /// Two-way by default, so typed text goes back to the bound source with no Mode needed.
    /// </summary>
    public static BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(EditTextView), defaultBindingMode: BindingMode.TwoWay);
    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }
    public static BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(EditTextView));
    public string Placeholder
    {
        get => (string)GetValue(PlaceholderProperty);
        set => SetValue(PlaceholderProperty, value);
    }
    /// <summary>
    /// Keyboard.Default unless set, for example Keyboard.Email for an e-mail field.
    /// </summary>
    public static BindableProperty KeyboardTypeProperty = BindableProperty.Create(nameof(KeyboardType), typeof(Keyboard), typeof(EditTextView), Keyboard.Default);
    public Keyboard KeyboardType
    {
        get => (Keyboard)GetValue(KeyboardTypeProperty);
        set => SetValue(KeyboardTypeProperty, value);
    }
    /// <summary>
    /// False by default, so text shows unless a caller asks for masking.
    /// </summary>
    public static BindableProperty IsPasswordProperty = BindableProperty.Create(nameof(IsPassword), typeof(bool), typeof(EditTextView), false);
    public bool IsPassword
    {
        get => (bool)GetValue(IsPasswordProperty);
        set => SetValue(IsPasswordProperty, value);
    }

    public EditTextView()
    {
        InitializeComponent();
    }
}
