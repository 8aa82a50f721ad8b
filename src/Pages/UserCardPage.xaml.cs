/*
 * Shows the logged-in user's card code, barcode and localized expiration date, and lets the user
 * toggle a verification result on and off. The constructor reads the card data from LoggedUser
 * once. Each press of the verify button switches Status between None and a computed result.
 * Setting Status raises change notifications for StatusMessage and StatusColor, so bound views
 * rebuild the message and color from it.
 */
using System;
using System.Globalization;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ZalraVex.Languages;
using ZalraVex.Model;
using static ZalraVex.Model.User;
using ZalraVex.Preferences;

namespace ZalraVex.Pages;

public partial class UserCardPage : BasePage
{
    private static double RegularFontSize = 16;
    private static double DateFontSize = 18;

    /// <summary>
    /// Backing field for Status. Assign through the property so the notifications fire.
    /// </summary>
    private VerifyCardStatus status;
    public BrireliaCard UserCard { get; }

    public string CardCode { get; }

    public string CardExpirationDate { get; }

    public string CardBarcode { get; }

    public VerifyCardStatus Status
    {
        get { return status; }
        set
        {
            status = value;
            OnPropertyChanged(nameof(Status));
            // StatusMessage and StatusColor are computed from Status and have no setters, so
            // without these calls bound labels would keep stale text and color.
            OnPropertyChanged(nameof(StatusMessage));
            OnPropertyChanged(nameof(StatusColor));
        }
    }

    public FormattedString StatusMessage => GetMessage(Status);

    public Color StatusColor => Status.ToColor();

    public UserCardPage()
    {
        UserCard = LoggedUser.GetCard();
        // The barcode and the visible code carry the same string.
        CardBarcode = CardCode = LoggedUser.Info.Card.Code;
        // Formatted with the app's chosen language rather than the device culture, e.g. "05 Mar
        // 2025" under an English tag.
        CardExpirationDate = LoggedUser.Info.Card.ExpirationDate.ToString("dd MMM yyyy", CultureInfo.GetCultureInfoByIetfLanguageTag(PreferencesManager.Instance.AppLanguage.Code));
        BindingContext = this;
        InitializeComponent();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        lblStatus.HorizontalTextAlignment = TextAlignment.Center;
        // Every time the page appears it returns to the centered prompt state.
        Status = VerifyCardStatus.None;
    }

    private void btnVerify_Clicked(object sender, EventArgs e)
    {
        // The button works as a toggle: a press while a result is shown hides it.
        if (Status != VerifyCardStatus.None)
        {
            lblStatus.HorizontalTextAlignment = TextAlignment.Center;
            Status = VerifyCardStatus.None;
        }
        else
        {
            lblStatus.HorizontalTextAlignment = TextAlignment.Start;
            if (LoggedUser.Info.IsBlocked)
            {
                Status = VerifyCardStatus.Blocked;
            }
            else
            {
                // A date equal to midnight today counts as expired. A date of tomorrow gives
                // Success.
                if (LoggedUser.Info.Card.ExpirationDate.CompareTo(DateTime.Today) <= 0)
                {
                    Status = VerifyCardStatus.Expired;
                }
                else
                {
                    Status = VerifyCardStatus.Success;
                }
            }
        }
    }

    private FormattedString GetMessage(VerifyCardStatus status)
    {
        FormattedString message = new FormattedString();
        if (status is VerifyCardStatus.None)
        {
            message.Spans.Add(new Span { Text = Lang.VerifyCardValidation ?? "", FontSize = RegularFontSize, TextTransform = TextTransform.Uppercase, TextColor = Colors.White, FontAttributes = FontAttributes.Bold });
        }
        else
        {
            // Blocked is read from LoggedUser here, not from the status value.
            if (!LoggedUser.Info.IsBlocked)
            {
                message.Spans.Add(new Span { Text = Lang.VerifyCardExpirationMessage + ": ", FontSize = RegularFontSize, TextColor = Colors.White, LineHeight = 1.5 });
                message.Spans.Add(new Span { Text = CardExpirationDate, FontSize = DateFontSize, TextTransform = TextTransform.Uppercase, TextColor = Colors.White, FontAttributes = FontAttributes.Bold, LineHeight = 1.5 });
                message.Spans.Add(new Span { Text = "\n" + status.ToMessage(), FontSize = DateFontSize, TextTransform = TextTransform.Uppercase, TextColor = Colors.White, FontAttributes = FontAttributes.Bold, LineHeight = 1.5 });
            }
            else
            {
                // Blocked users see only the status text, without the expiration date.
                message.Spans.Add(new Span { Text = status.ToMessage(), FontSize = RegularFontSize, TextColor = Colors.White, LineHeight = 1.1 });
            }
        }
        return message;
    }
}
