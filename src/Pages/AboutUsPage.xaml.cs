/*
 * Shows an about page bound to itself, where a tap opens a fixed web address in the system's
 * preferred browser.
 */
namespace ZalraVex.Pages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AboutUsPage : BasePage
{
    public string BrireliaUrl { get; } = "https://www.brirelia.example";
    public AboutUsPage()
    {
        // Set before InitializeComponent so the compiled binding to BrireliaUrl resolves on first
        // load.
        BindingContext = this;
        InitializeComponent();
    }
    /// <summary>
    /// Any exception from building the Uri or launching the browser is caught and dropped, so a
    /// failed launch leaves the page as it was.
    /// </summary>
    async void OpenUrl()
    {
        try
        {
            Uri uri = new Uri(BrireliaUrl);
            await Browser.Default.OpenAsync(uri, BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception)
        {
        }
    }

    void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {
        // Not awaited, so the handler returns while the launch continues.
        OpenUrl();
    }
}
