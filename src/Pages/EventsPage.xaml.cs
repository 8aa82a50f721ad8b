/*
 * Shows the logged user's events, filtered by location and ordered by a chosen sort, as a bindable
 * list. The location and order commands store their new value and call UpdateFilter. UpdateFilter
 * filters, sorts and hands the events to CreateNewList, which replaces ClubEvents. Region orders
 * split events into sections, each preceded by a header item, while other orders give one flat
 * list. Tapping an event (not a header) navigates to its details route.
 */
using ZalraVex.Languages;
using ZalraVex.Model;
using ZalraVex.Views;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ZalraVex.Pages;

public partial class EventsPage : BasePage
{
	private ObservableCollection<ClubEventListItem> clubEvents;
	/// <summary>
	/// The setter raises change notification, so assigning a whole new collection, as CreateNewList
	/// does, refreshes the bound list.
	/// </summary>
	public ObservableCollection<ClubEventListItem> ClubEvents {
		get => clubEvents;
		set
		{
			clubEvents = value;
			OnPropertyChanged();
		}
	}

    /// <summary>
    /// UpdateFilter rewrites this from the location: Italy gives Region, Europe gives Country,
    /// anything else gives State.
    /// </summary>
    private string regionFilterLabel = Lang.Region;
    public string RegionFilterLabel {
        get => regionFilterLabel;
		set
		{
			regionFilterLabel = value;
			OnPropertyChanged();
		}
	}

    /// <summary>
    /// The initial order SecondAsc maps to RegionAsc, so the starting sort is region-grouped and
    /// ascending.
    /// </summary>
    private WorldLocation locationFilter = WorldLocation.Italy;
	private FilterStatus orderFilter = FilterStatus.SecondAsc;

	public ICommand OnFilterItemChangedCommand { get; }
	public ICommand OnFilterStatusChangedCommand { get; }

	public EventsPage()
    {
		// The binding context is set before InitializeComponent so that the XAML bindings resolve
		// against this page and its commands.
		BindingContext = this;

		// The parameter is cast straight to WorldLocation, so a value of any other type throws
		// InvalidCastException.
		OnFilterItemChangedCommand = new Command(item => OnFilterChanged((WorldLocation)item));
        OnFilterStatusChangedCommand = new Command<FilterStatus>(OnFilterStatusChanged);

		InitializeComponent();

		// This must follow InitializeComponent, because FilterView is only created there.
		FilterView.ItemChangedCmd = OnFilterItemChangedCommand;
    }

    async void listEvents_ItemTapped(System.Object sender, Microsoft.Maui.Controls.ItemTappedEventArgs e)
	{
		var item = (ClubEventListItem)e.Item;
		// Header rows are region titles rather than events, so they are not navigable.
		if (item.IsHeader)
			return;

		// For example, an event with Id 42 gives the route "//EventsPage/details?id=42".
		var route = $"//{nameof(EventsPage)}/details?id={item.Item.Id}";
		await Shell.Current.GoToAsync(route);
	}

    async void filterBtn_Clicked(System.Object sender, System.EventArgs e)
    {
		await orderFilterView.ToggleAsync();
    }

    void OnFilterChanged(WorldLocation newFilter)
	{
		locationFilter = newFilter;
		UpdateFilter();
	}

    void OnFilterStatusChanged(FilterStatus newStatus)
    {
        orderFilter = newStatus;
		UpdateFilter();
    }

    void UpdateFilter()
    {
        RegionFilterLabel = locationFilter == WorldLocation.Italy ? Lang.Region : locationFilter == WorldLocation.Europe ? Lang.Country : Lang.State;

        // Events outside the location are dropped before sorting and grouping.
        var events = User.LoggedUser.Events
         .Where(ce => ce.IsInLocation(locationFilter))
         .ToList();

		// FilterStatus maps positionally to the three order columns: First is date (the name
		// filters, which sort events by date), Second is region, Third is proximity. Any status
		// not listed falls back to RegionAsc.
		var listFilter = orderFilter switch
		{
			FilterStatus.FirstAsc => ListItemsFilter.NameAsc,
			FilterStatus.FirstDesc => ListItemsFilter.NameDesc,
            FilterStatus.SecondDesc => ListItemsFilter.RegionDesc,
            FilterStatus.ThirdAsc => ListItemsFilter.ProximityAsc,
            FilterStatus.ThirdDesc => ListItemsFilter.ProximityDesc,
            _ => ListItemsFilter.RegionAsc
        };

		var comparer = new ClubEventFilterComparer(listFilter);
		events.Sort(comparer);

        CreateNewList(listFilter, events);
    }

    void CreateNewList(ListItemsFilter filterMode, List<ClubEvent> orderList)
	{
		var isFilteringForRegions = filterMode == ListItemsFilter.RegionAsc ||
            filterMode == ListItemsFilter.RegionDesc;
   
        var allEventsList = new List<ClubEventList>();
        if (isFilteringForRegions)
        {
			// INSERT ALL BORDER EVENTS IN SECTION FOR THEIR REGIONS
            var allRegions = orderList.GetAllRegions();
            allRegions.ForEach(r =>
            {
                // An event joins a section when its upper-cased region equals r exactly.
                var filteredList = orderList.Where(it => it.EventRegion.ToUpper() == r).ToList();
                // Regions with no matching event produce no section.
                if (filteredList.Count > 0)
                {
                    if (filteredList.Count > 1)
                    {
                        // Inside a region section events are always sorted by date ascending (the
                        // name filter), whatever direction was chosen for the regions themselves.
                        var innerListComparer = new ClubEventFilterComparer(ListItemsFilter.NameAsc);
                        filteredList.Sort(innerListComparer);
                    }

                    allEventsList.Add(new ClubEventList(true, r, filteredList));
                }
            });

			// Only RegionAsc sorts the sections ascending; RegionDesc reverses them.
			var regionSortAsc = filterMode == ListItemsFilter.RegionAsc;
			var regionComparer = new ClubEventRegionComparer(regionSortAsc);
			allEventsList.Sort(regionComparer);
		}
		else
		{
            // Other modes use a single section with a null region, so no header is emitted and the
            // comparer's order is kept.
            allEventsList.Add(new ClubEventList(false, null, orderList));
        }

        // Distance is shown only in proximity modes, and the flag is passed to every item, headers
        // included.
        var distanceVisible = filterMode == ListItemsFilter.ProximityAsc ||
            filterMode == ListItemsFilter.ProximityDesc;

		// CREATE LIST OF BASE ITEM
        var eventItemsList = new List<ClubEventListItem>();
        allEventsList.ForEach(el =>
        {
            // Each header item is added before the events of its section.
            if (el.Region != null)
                eventItemsList.Add(new ClubEventListItem(el.Region, distanceVisible));

            el.ForEach(e =>
            {
                eventItemsList.Add(new ClubEventListItem(e, distanceVisible));
            });
        });

        ClubEvents = new ObservableCollection<ClubEventListItem>(eventItemsList);
    }
}
