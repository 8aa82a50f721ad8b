/*
 * Base page that gives derived pages a loading popup, error alerts, a yes/no confirmation and a
 * command that opens settings. ShowLoading, HideLoading and ShowErrorAlert queue their work on the
 * page's dispatcher, so callers on any thread reach the UI in call order. ShowLoading and
 * HideLoading share the loadingPopup field, which only tracks the most recent popup.
 */
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Views;
using System.Threading.Tasks;
using System;
using ZalraVex.Views;
using ZalraVex.Model;
using ZalraVex.Languages;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;

namespace ZalraVex.Pages
{
    public class BasePage : ContentPage
    {
        /// <summary>
        /// Set by ShowLoading and cleared by HideLoading; a second ShowLoading before HideLoading
        /// overwrites it, leaving the earlier popup untracked.
        /// </summary>
        protected LoadingPopup loadingPopup = null;

        public ICommand SettingsClick { get; }

        public BasePage()
        {
            SettingsClick = new Command(OpenSettings);
        }

        protected void ShowLoading(string message = null)
        {
            Dispatcher.Dispatch(() =>
            {
                // A null message falls back to the localized default text.
                var showMessage = message ?? Lang.DefaultLoadingMessage;
                loadingPopup = new LoadingPopup
                {
                    Message = showMessage
                };
                this.ShowPopup(loadingPopup);
            });
        }

        protected void HideLoading()
        {
            // The popup is closed and cleared on the dispatcher so it follows any pending
            // ShowLoading, whose field is set only when it runs.
            Dispatcher.Dispatch(() =>
            {
                loadingPopup?.Close();
                loadingPopup = null;
            });
        }

        protected void ShowErrorAlert(string message, string title = null, Action closeAction = null)
        {
            Dispatcher.Dispatch(async () =>
            {
                var attention = title ?? Lang.Attention;
                await DisplayAlert(attention, message, Lang.Ok);
                // Runs only after the user dismisses the alert, because the DisplayAlert call is
                // awaited first.
                closeAction?.Invoke();
            });
        }

        protected async Task<bool> ConfirmDialog(string message, string title = null, string yesText = null, string noText = null)
        {
            var appName = title ?? Lang.AppName;
            var yes = yesText ?? Lang.Yes;
            var no = noText ?? Lang.No;

            // True when the user taps the yes button, false for the no button.
            var confirm = await DisplayAlert(appName, message, yes, no);

            return confirm;
        }

        private async void OpenSettings()
        {
            // The leading "//" makes this an absolute Shell route: it goes to DashboardPage and
            // then pushes the settings route on top of it.
            await Shell.Current.GoToAsync("//DashboardPage/settings");
        }
    }
}
