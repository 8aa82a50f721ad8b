/*
 * Lets a user set a new password with a recovery code, taking the email from the "email"
 * navigation query parameter. The reset command checks the bound fields and asks for confirmation.
 * It then sends password, code and email to the server behind a loading indicator. Success shows a
 * message and navigates back; failure shows the server's message.
 */
using ZalraVex.Languages;
using ZalraVex.Server;
using System.Windows.Input;

namespace ZalraVex.Pages.Login;

[QueryProperty("Email", "email")]
public partial class RecoveryPasswordPage : BasePage
{
    public string Code { get; set; }
    public string Password { get; set; }
    public string ConfirmPassword { get; set; }
    public ICommand ResetCommand { get; }
    public string Email { get; set; }

    public RecoveryPasswordPage()
	{
        ResetCommand = new Command(ResetPassword);
        // The page is its own binding context, so the XAML binds directly to these properties and
        // the command.
        BindingContext = this;
        InitializeComponent();
	}

    private async void ResetPassword()
    {
        (bool allFieldsFilled, string message) = CheckFields();
        if (!allFieldsFilled)
        {
            ShowErrorAlert(message);
            return;
        }
        
        bool resetConfirmed = await ConfirmDialog(Lang.AreYouSureConfirmRecover, Lang.AppName, Lang.Yes, Lang.No);
        if(resetConfirmed)
        {
            ShowLoading();
            ServerResponse<object> response = await ZalraVexServerRequests.ResetPassword(Password, Code, Email);
            HideLoading();
            if (response.risultato)
            {
                await DisplayAlert(Lang.AppName, Lang.RecoverOkMessage, Lang.Ok);
                await Shell.Current.GoToAsync("..");
            }
            else
            {
                ShowErrorAlert(response.messaggio);
            }
        }
    }

    private (bool, string) CheckFields()
    {
        // Checks run in order and the first failure wins; an empty code is reported even if the
        // passwords also differ.
        if (string.IsNullOrEmpty(Code)) return (false, string.Format(Lang.EmptyField, Lang.RecoverCode));
        if (string.IsNullOrEmpty(Password)) return (false, string.Format(Lang.EmptyField, Lang.Password));
        if (Password != ConfirmPassword) return (false, Lang.ErrorConfirmPassword);
        return (true, null);
    }
}
