/*
 * Reads the logged user's starred club and event once at construction, binds the page to itself,
 * and exposes two commands that navigate through Shell to the matching details route with the
 * item's id in the query.
 */
namespace ZalraVex.Pages;

using ZalraVex.Languages;
using ZalraVex.Model;
using System.Windows.Input;

public partial class HomePage : BasePage
{
	public bool UpcomingEventExists { get; set; }
	public bool UpcomingEventNotExists { get; set; }
	public Club WeeklyClub { get; private set; }
	public ClubEvent UpcomingEvent { get; private set; }

	public HomePage()
	{
		BindingContext = this;
		WeeklyClub = User.LoggedUser.GetStarredClub();
		var upcomingEvent = User.LoggedUser.GetStarredEvent();
		UpcomingEvent = upcomingEvent;
		// Set as opposites from the same null check, one flag for each alternative the layout can
		// show.
		UpcomingEventExists = upcomingEvent != null;
		UpcomingEventNotExists = upcomingEvent == null;
		OpenClubDetails = new Command(OpenClub);
		OpenEventDetails = new Command(OpenEvent);

		// Runs last so the bindings find the context, the data and the commands already set.
		InitializeComponent();
	}

	private async void OpenClub()
	{
		await Shell.Current.GoToAsync($"//ClubsPage/details?id={WeeklyClub.Id}");
	}

	private async void OpenEvent()
	{
		string path = $"//EventsPage/details?id={UpcomingEvent.Id}";
		await Shell.Current.GoToAsync(path);
	}

	public ICommand OpenClubDetails { get; private set; }

	public ICommand OpenEventDetails { get; private set; }
}
