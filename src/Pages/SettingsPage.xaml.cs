/*
 * Binds language and measurement-system pickers to stored preferences. The constructor fills both
 * option lists, selects the stored or current entries, and only then sets the binding context and
 * builds the UI. Each setter writes the choice straight to PreferencesManager. Picking a language
 * whose code differs from the one loaded at startup shows an alert whose callback rebuilds the app
 * shell.
 */
using ZalraVex.Languages;
using ZalraVex.Model;
using ZalraVex.Preferences;
using System.Collections.ObjectModel;

namespace ZalraVex.Pages;

public partial class SettingsPage : BasePage
{
    public ObservableCollection<BrireliaLanguage> AvailableLanguages { get; set; }
    public ObservableCollection<BrireliaMetricSystem> AvailableSystems { get; set; }

    private BrireliaLanguage selectedLanguage;
    public BrireliaLanguage SelectedLanguage 
    {
        get { return selectedLanguage; }
        set {
            selectedLanguage = value;
            OnPropertyChanged(nameof(SelectedLanguage));
            OnLanguageChanged(value);
        }
    }

    private BrireliaMetricSystem selectedSystem;
    public BrireliaMetricSystem SelectedSystem 
    {
        get { return selectedSystem; }
        set { 
            selectedSystem = value;
            OnPropertyChanged(nameof(SelectedSystem));
            OnSystemChanged(value);
        }
    }
    /// <summary>
    /// Still null during the constructor's first SelectedLanguage assignment, so that initial set
    /// stores the preference without an alert; afterwards it keeps the startup language.
    /// </summary>
    private BrireliaLanguage oldLanguage;

    public SettingsPage()
    {
        AvailableLanguages = new ObservableCollection<BrireliaLanguage>(BrireliaLanguage.AvailableLanguages);
        // AvailableLanguages must be filled first, because GetActualLanguage searches it.
        SelectedLanguage = GetActualLanguage();
        oldLanguage = SelectedLanguage;
        AvailableSystems = new ObservableCollection<BrireliaMetricSystem>(BrireliaMetricSystem.AvailableSystems);
        SelectedSystem = GetActualSystem();

        BindingContext = this;
        InitializeComponent();
    }
   

    private BrireliaLanguage GetActualLanguage() 
    {
        // Uses the saved language code, falling back to the current code from Lang; no matching
        // entry yields null.
        string code = PreferencesManager.Instance.AppLanguage?.Code ?? Lang.CurrentLanguage;
        for (int i = 0; i < AvailableLanguages.Count; i++)
        {
            if (AvailableLanguages[i].Code == code) 
            {
                return AvailableLanguages[i];
            }
        }
        return null;
    }

    private BrireliaMetricSystem GetActualSystem()
    {
        // With no saved system, the decimal code is looked up. If that code is not in the list, the
        // first entry is used.
        int code = PreferencesManager.Instance.MetricSystem?.Code ?? BrireliaMetricSystem.CODE_DECIMAL;
        for (int i = 0; i < AvailableSystems.Count; i++)
        {
            if (AvailableSystems[i].Code == code)
            {
                return AvailableSystems[i];
            }
        }
        return AvailableSystems[0];
    }

    private void OnLanguageChanged(BrireliaLanguage language) 
    {
        PreferencesManager.Instance.AppLanguage = language;

        // Returns when oldLanguage is still null or the code matches startup's. For example,
        // switching away and back to the startup language raises no second alert.
        if (oldLanguage == null || oldLanguage.Code == language.Code) 
        {
            return;
        }
        ShowLanguageAlert();
    }

    private void OnSystemChanged(BrireliaMetricSystem system)
    {
        PreferencesManager.Instance.MetricSystem = system;
    }

    private void ShowLanguageAlert() 
    {
        // RestartApp is passed as the alert's callback.
        ShowErrorAlert(Lang.LanguageChangeAlert, Lang.AppName, () =>
        {
            RestartApp();
        });
    }

    /// <summary>
    /// Replaces MainPage with a new AppShell on the main page's dispatcher, rebuilding the shell's
    /// pages.
    /// </summary>
    private void RestartApp() 
    {
        (Application.Current as App).MainPage.Dispatcher.Dispatch(() =>
        {
            (Application.Current as App).MainPage = new AppShell();
        });
    }

    private void Picker_HandlerChanged(object sender, EventArgs e)
    {
        var picker = sender as Picker;
        // On Android the picker's native view is an AppCompatEditText; if the cast fails, the
        // null-conditional skips the call.
        AndroidX.AppCompat.Widget.AppCompatEditText nativePicker = picker?.Handler?.PlatformView as AndroidX.AppCompat.Widget.AppCompatEditText;
        nativePicker?.SetBackgroundResource(Android.Resource.Color.Transparent);
    }

    private void PickerLanguage_Unfocused(object sender, FocusEventArgs e)
    {

    }
}
