/*
 * Registration screen that validates its entered fields, asks for confirmation, then sends a
 * registration request to the server. On success it saves the email and password as login data and
 * navigates back one level; on failure it shows the server's message.
 */
using ZalraVex.Helpers;
using ZalraVex.Languages;
using ZalraVex.Preferences;
using ZalraVex.Server;
using System.Net.Mail;
using System.Windows.Input;
using static ZalraVex.Pages.BasePage;

namespace ZalraVex.Pages.Login;

public partial class RegistrationPage : BasePage
{
	public string CardNumber { get; set; }
	public string Email { get; set; }
	public DateTime BirthDate { get; set; }
	public string Password { get; set; }
	public string ConfirmPassword { get; set; }
	public bool PrivacyChecked { get; set; }
	public string Version { get; }

	public ICommand RegisterCommand { get; }

	public RegistrationPage()
	{
		var versionService = Shell.Current.Handler.MauiContext.Services.GetService<IVersionService>();

		string appVersion = versionService.GetVersionName();
		Version = "ver. " + appVersion;

		RegisterCommand = new Command(Register);

		// XAML bindings resolve against this page's own properties.
		BindingContext = this;

		InitializeComponent();
	}

	private async void Register()
	{
		(bool inputOk, string error) = CheckFields();
		if (!inputOk)
		{
			ShowErrorAlert(error);
			return;
		}

		// Nothing is sent unless the user confirms.
		bool start = await ConfirmDialog(Lang.AreYouSureRegister);

		if (start)
		{
			ShowLoading(Lang.LoadingSignInMessage);

			var response = await ZalraVexServerRequests.Register(CardNumber, Email, BirthDate, Password);

			HideLoading();

			if (response.risultato)
			{
				await DisplayAlert(Lang.AppName, Lang.RegistrationOkMessage, Lang.Ok);
				
				// Credentials are stored only after the server reports success.
				PreferencesManager.Instance.SetLoginData(Email, Password);
				await Shell.Current.GoToAsync("..");
			}
			else
			{
				ShowErrorAlert(response.messaggio);
			}
		}

	}

	/// <summary>
	/// Returns the first failing check's localized message, checking card, email, birth date,
	/// password, confirmation, then privacy; a null error means every check passed.
	/// </summary>
	private (bool inputOk, string error) CheckFields()
	{
		if (string.IsNullOrEmpty(CardNumber))
			return (false, string.Format(Lang.EmptyField, Lang.CardNumber));

		if (string.IsNullOrEmpty(Email))
			return (false, string.Format(Lang.EmptyField, Lang.Email));

        try
        {
			// The object is discarded: only whether the constructor throws for a malformed address
			// matters.
			var emailAddress = new MailAddress(Email);
        }
        catch
        {
			return (false, Lang.ErrorNotValidEmail);
        }

		// Rejects anyone under 18: the birth date must fall on or before the same calendar day
		// eighteen years ago.
		if (BirthDate > DateTime.Today.AddYears(-18))
			return (false, Lang.ErrorBirthDateNotValid);

		if (string.IsNullOrEmpty(Password))
			return (false, string.Format(Lang.EmptyField, Lang.Password));

		if (Password != ConfirmPassword)
			return (false, Lang.ErrorConfirmPassword);

		if (!PrivacyChecked)
			return (false, Lang.ErrorPrivacyPolicy);


		return (true, null);
	}

	private async void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
	{
		string route = "//LoginPage/registration/privacypolicy?show=false";

		await Shell.Current.GoToAsync(route);
	}
}
