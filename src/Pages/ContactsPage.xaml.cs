/*
 * Handles the two contact taps on this page. The email tap opens the device mail composer with a
 * plain-text message whose recipient and subject come from the localized strings. The WhatsApp tap
 * opens a WhatsApp send link for a fixed phone number in the browser.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace ZalraVex.Pages;

public partial class ContactsPage
{
    public ContactsPage()
    {
        InitializeComponent();
    }

    private async void contactEmail_Tapped(object sender, TappedEventArgs e)
    {
        string addr = Languages.Lang.EmailAddress;
        // When composing is not supported, the tap does nothing.
        if (Microsoft.Maui.ApplicationModel.Communication.Email.Default.IsComposeSupported)
        {
            string subject = Languages.Lang.EmailSubject;
            string[] recipients = new[] { addr };

            var message = new Microsoft.Maui.ApplicationModel.Communication.EmailMessage
            {
                Subject = subject,
                BodyFormat = Microsoft.Maui.ApplicationModel.Communication.EmailBodyFormat.PlainText,
                To = new System.Collections.Generic.List<string>(recipients)
            };

            await Microsoft.Maui.ApplicationModel.Communication.Email.Default.ComposeAsync(message);
        }
    }

    private async void contactWhatsapp_Tapped(object sender, TappedEventArgs e)
    {
        string phone = "+390000000001";
        try
        {
            // The phone number goes into the link's query string as it stands. Any exception from
            // opening the browser is discarded, so a failed launch leaves the page unchanged.
            await Microsoft.Maui.ApplicationModel.Browser.Default.OpenAsync($"https://api.whatsapp.com/send?phone={phone}");
        }
        catch (Exception) { }
    }
}
