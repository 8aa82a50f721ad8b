/*
 * Applies the saved or current app language, then fades in the background and logo and navigates
 * to the login route about 3.5 seconds later.
 */
using Microsoft.Maui.Layouts;
using ZalraVex.Languages;
using ZalraVex.Model;
using ZalraVex.Preferences;
using System.Globalization;

namespace ZalraVex.Pages;
public partial class LaunchPage : BasePage
{

    public LaunchPage()
    {
        SetAppLanguage();
        InitializeComponent();
        // Not awaited, so the background fade runs alongside the logo sequence.
        _ = imgBackground.FadeTo(1, 1500);
        LaunchLogoAnimation();
    }

    private async void LaunchLogoAnimation()
    {
        await Task.Delay(TimeSpan.FromMilliseconds(500));
        await logoContainer.FadeTo(1, 1500);
        await Task.Delay(TimeSpan.FromMilliseconds(1500));

        // Reached after 500 + 1500 + 1500 ms of waits and fades.
        await Shell.Current.GoToAsync("//LoginPage");
    }

    /// <summary>
    /// Apply app language.
    /// </summary>
    private void SetAppLanguage()
    {
        var preferredLanguage = PreferencesManager.Instance.AppLanguage;
        // With no saved language, falls back to the current one and stores it.
        var language = preferredLanguage?.Code ?? Lang.CurrentLanguage;       
        if (preferredLanguage == null)
            PreferencesManager.Instance.AppLanguage = new BrireliaLanguage(language);
        Lang.Culture = new CultureInfo(language);
        ((AppShell)Shell.Current).TranslateFields();
    }
}
