/*
 * Drives the login screen, using itself as the binding context so the XAML binds straight to its
 * credential properties and commands. Each time the page appears it refills the fields from
 * credentials saved after an earlier successful login. A login checks the fields locally first,
 * then calls the server. On success it saves the credentials, records the user, tells the shell
 * and goes to the dashboard. Guest login follows the same path but saves nothing. Password
 * recovery asks for an e-mail, requests a code, then either opens the recovery page or shows an
 * error picked from the server's message.
 */
using Microsoft.Extensions.DependencyInjection;
using ZalraVex.Helpers;
using ZalraVex.Languages;
using static ZalraVex.Model.User;
using ZalraVex.Preferences;
using ZalraVex.Server;
using ZalraVex.Views;
using System.Net;
using System.Net.Mail;
using System.Windows.Input;

namespace ZalraVex.Pages;

public partial class LoginPage : BasePage
{
    /// <summary>
    /// Server message values checked during password recovery; either one produces an error that
    /// offers to open registration.
    /// </summary>
    private const string USER_NOT_FOUND = "NOT_FOUND";
    private const string USER_NOT_REGISTER = "NOT_REGISTER";
    public string Email { get; set; }
    public string Password { get; set; }

    public ICommand LoginClick { get; }
    public ICommand RegisterCommand { get; }
    public ICommand RecoveryPasswordCommand { get; }
    public ICommand LoginGuestCommand { get; }

    /// <summary>
    /// Looked up from the shell's service provider on every access, so Shell.Current must already
    /// have a handler when the constructor reads it.
    /// </summary>
    private IVersionService versionService => Shell.Current.Handler.MauiContext.Services.GetService<IVersionService>();

    public LoginPage()
    {
        LoginClick = new Command(TryLogin);
        RegisterCommand = new Command(OpenRegistrationPage);
        RecoveryPasswordCommand = new Command(OpenRecoveryPasswordPage);
        LoginGuestCommand = new Command(LoginAsGuest);
        // The commands are created before the binding context is set because these get-only
        // properties raise no change notification.
        BindingContext = this;


        InitializeComponent();
        string version = versionService.GetVersionName();
        // For example, version "1.2" shows as "ver. 1.2-DEMO" in a demo build and "ver. 1.2"
        // otherwise.
        string versionApp = version + (AppConfig.DEMO_VERSION ? "-DEMO" : "");
        lblVersion.Text = "ver. " + versionApp;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        // When nothing is saved, loginData is null and both fields become null.
        var loginData = PreferencesManager.Instance.GetLoginData();
        Email = loginData?.Item1;
        Password = loginData?.Item2;

        // Email and Password are plain auto-properties, so the UI only shows the refilled values
        // after these manual notifications.
        OnPropertyChanged(nameof(Email));
        OnPropertyChanged(nameof(Password));
    }

    private async void TryLogin()
    {
        // Item1 says whether the input is usable and Item2 holds the localized message to show
        // when it is not.
        var check = CheckFields();
        if (!check.Item1)
        {
            ShowErrorAlert(check.Item2);
            return;
        }

        ShowLoading(Lang.LoadingLoginMessage);
        ServerResponse<LoginResponseModel> loginResponse = await ZalraVexServerRequests.Login(Email, Password);
        HideLoading();

        if (loginResponse.risultato)
        {
            // Credentials are saved only after the server accepts them, so OnAppearing never
            // refills rejected ones.
            PreferencesManager.Instance.SetLoginData(Email, Password);
            LoggedUser.Login(loginResponse.dati);
            (Shell.Current as AppShell).OnLogin();
            await Shell.Current.GoToAsync("//DashboardPage");
        }
        else
        {
            ShowErrorAlert(loginResponse.messaggio);
        }
    }

    private (bool, string) CheckFields()
    {
        if (string.IsNullOrEmpty(Email) || string.IsNullOrWhiteSpace(Email))
        {
            return (false, string.Format(Lang.EmptyField, Lang.Email));
        }

        try
        {
            // The MailAddress constructor throws on a malformed address; the instance is only a
            // format check and is discarded.
            MailAddress mailAddress = new MailAddress(Email);
        } catch
        {
            return (false, String.Format(Lang.ErrorNotValidEmail));
        }

        if (string.IsNullOrEmpty(Password) || string.IsNullOrWhiteSpace(Password))
        {
            return (false, string.Format(Lang.EmptyField, Lang.CardNumber));
        }

        return (true, null);
    }

    private async void OpenRegistrationPage()
    {
        await Shell.Current.GoToAsync("//LoginPage/registration");
    }

    private async void OpenRecoveryPasswordPage()
    {
        // The prompt returns null on Cancel, so the later empty check only catches a confirmed but
        // blank entry.
        string confirmResponse = await DisplayPromptAsync(Lang.AppName, Lang.AreYouSureRecover, Lang.Confirm, Lang.Cancel, Lang.Email);

        if (confirmResponse == null)
            return;

        if (String.IsNullOrEmpty(confirmResponse))
        {
            ShowErrorAlert(String.Format(Lang.EmptyField, Lang.Email));
            return;
        }

        if (!IsEmailValid(confirmResponse))
        {
            ShowErrorAlert(Lang.ErrorNotValidEmail);
            return;
        }
        

        ShowLoading();
        ServerResponse<object> serverResponse = await ZalraVexServerRequests.SendRecoverCode(confirmResponse);
        HideLoading();

        if (serverResponse.risultato)
        {
            // Shell URL-decodes the string it hands to the page, so the e-mail goes encoded.
            await Shell.Current.GoToAsync("//LoginPage/recoverPassword", new Dictionary<string, object> { ["email"] = WebUtility.UrlEncode(confirmResponse) });
        }
        else
        {
            string? customError = null;
            if(serverResponse.messaggio == USER_NOT_FOUND)
            {
                customError = Lang.ErrorUserNotFound;
            }
            if (serverResponse.messaggio == USER_NOT_REGISTER)
            {
                customError = Lang.ErrorUserNotRegister;
            }
            // Known codes pass OpenRegistrationPage as the alert's callback; any other failure
            // shows the generic recovery error.
            if (customError != null)
            {
                ShowErrorAlert(customError, null, OpenRegistrationPage);
            } else
            {
                ShowErrorAlert(Lang.ErrorCodeRecover);
            }
            
        }
    }

    private async void LoginAsGuest()
    {
        ShowLoading(Lang.LoadingLoginMessage);
        ServerResponse<LoginResponseModel> loginResponse = await ZalraVexServerRequests.LoginGuest();
        HideLoading();

        if (loginResponse.risultato)
        {
            // Guest login stores no credentials, so any previously saved login stays in the
            // fields.
            LoggedUser.LoginAsGuest(loginResponse.dati);
            (Shell.Current as AppShell).OnLogin();
            await Shell.Current.GoToAsync("//DashboardPage");
        }
        else
        {
            ShowErrorAlert(loginResponse.messaggio);
        }
    }

    private bool IsEmailValid(String email)
    {
        try
        {
            MailAddress mailAddress = new MailAddress(email);
            return true;
        } catch
        {
            return false;
        }
    }
}
