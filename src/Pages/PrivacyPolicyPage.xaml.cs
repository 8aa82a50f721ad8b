/*
 * Shell navigation's "show" query value sets ShowAcceptButtons, whose setter raises change
 * notification so bindings on the page update.
 */
using ZalraVex.Languages;

namespace ZalraVex.Pages;

[QueryProperty(nameof(ShowBtn), "show")]
public partial class PrivacyPolicyPage : BasePage
{
	public string ShowBtn
	{
		set => LoadShowBtn(value);
	}

    bool showAcceptButtons;
    public bool ShowAcceptButtons
    {
        get => showAcceptButtons;
        set
        {
            showAcceptButtons = value;
			OnPropertyChanged(nameof(ShowAcceptButtons));
        }
	}	

	public PrivacyPolicyPage()
	{
		InitializeComponent();
	}

	void LoadShowBtn(string showValue)
	{
		// Only the exact lowercase string "true" enables it, while "True", null or any other value
		// disables it.
		ShowAcceptButtons = (showValue == "true");
	}
}
