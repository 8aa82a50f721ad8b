/*
 * A popup that shows a bindable message. Shown over a page, it takes that page's BindingContext
 * when it has none of its own.
 */
using CommunityToolkit.Maui.Views;

namespace ZalraVex.Views;

public partial class LoadingPopup : Popup
{
    public static BindableProperty MessageProperty = BindableProperty.Create(nameof(Message), typeof(string), typeof(LoadingPopup));
    public string Message
    {
        get => (string)GetValue(MessageProperty);
        set => SetValue(MessageProperty, value);
    }

    public LoadingPopup()
    {
        InitializeComponent();
    }
}
