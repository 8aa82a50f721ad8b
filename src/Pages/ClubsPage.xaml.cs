/*
 * Builds the page's club list from the logged-in user's clubs. Two commands set a location filter
 * and a sort status, and each change calls UpdateFilter. UpdateFilter filters the clubs by
 * location, sorts them with a comparer chosen from the status, and passes them to CreateNewList.
 * CreateNewList groups the clubs under region headers only when sorting by region, flattens the
 * groups into rows and replaces Clubs. Tapping a row that is not a header opens that club's
 * details route.
 */
using ZalraVex.Languages;
using ZalraVex.Model;
using ZalraVex.Views;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ZalraVex.Pages;

public partial class ClubsPage : BasePage {
    private ObservableCollection<ClubListItem> clubs;
    public ObservableCollection<ClubListItem> Clubs {
        get => clubs;
        set {
            clubs = value;
            OnPropertyChanged(nameof(Clubs));
        }
    }

    string regionFilterLabel = Lang.Region;
    public string RegionFilterLabel {
        get => regionFilterLabel;
        set { 
            regionFilterLabel = value;
            OnPropertyChanged(nameof(RegionFilterLabel));
        }
    }

    private WorldLocation locationFilter = WorldLocation.Italy;
    private FilterStatus orderFilter = FilterStatus.SecondAsc;

    public ICommand OnFilterItemChangedCommand { get; }
    public ICommand OnFilterStatusChangedCommand { get; }

    public ClubsPage() {
        BindingContext = this;
        // The commands are created before InitializeComponent, so bindings read while the XAML
        // loads find them non-null.
        OnFilterItemChangedCommand = new Command(item => OnFilterChanged((WorldLocation)item));
        OnFilterStatusChangedCommand = new Command<FilterStatus>(OnFilterStatusChanged);
        InitializeComponent();
        // FilterView exists only after InitializeComponent, so its command is wired here.
        FilterView.ItemChangedCmd = OnFilterItemChangedCommand;
    }

    private async void listClubs_ItemTapped(object sender, ItemTappedEventArgs e) {
        ClubListItem selectedItem = (ClubListItem)e.Item;
        // Header rows stand for a region, not a club, so tapping one does nothing.
        if (selectedItem.IsHeader) return;
        var route = $"//{nameof(ClubsPage)}/details?id={selectedItem.Item.Id}";
        await Shell.Current.GoToAsync(route);
    }

    private async void filterBtn_Clicked(object sender, EventArgs e) {
        await orderFilterView.ToggleAsync();
    }

    private void OnFilterChanged(WorldLocation newFilter) {
        locationFilter = newFilter;
        UpdateFilter();
    }

    private void OnFilterStatusChanged(FilterStatus newStatus) {
        orderFilter = newStatus;
        UpdateFilter();
    }

    private void UpdateFilter() {
        // Italy gives the Region label, Europe gives Country, and any other location gives State.
        RegionFilterLabel = locationFilter == WorldLocation.Italy ? Lang.Region : locationFilter == WorldLocation.Europe ? Lang.Country : Lang.State;
        List<Club> orderList = User.LoggedUser.Clubs.Where(cl => cl.IsInLocation(locationFilter)).ToList();
        // A status not listed falls back to ProximityDesc.
        ListItemsFilter comparerFilterMode = orderFilter switch {
            FilterStatus.FirstAsc => ListItemsFilter.NameAsc,
            FilterStatus.FirstDesc => ListItemsFilter.NameDesc,
            FilterStatus.SecondAsc => ListItemsFilter.RegionAsc,
            FilterStatus.SecondDesc => ListItemsFilter.RegionDesc,
            FilterStatus.ThirdAsc => ListItemsFilter.ProximityAsc,
            FilterStatus.ThirdDesc => ListItemsFilter.ProximityDesc,
            _ => ListItemsFilter.ProximityDesc
        };
        ClubOrderFilterComparer cl = new(comparerFilterMode);
        orderList.Sort(cl);
        CreateNewList(comparerFilterMode, orderList);
    }

    private void CreateNewList(ListItemsFilter comparerFilterMode, List<Club> orderList) {
        bool orderByRegion = comparerFilterMode == ListItemsFilter.RegionAsc || comparerFilterMode == ListItemsFilter.RegionDesc;
        List<ClubList> clubsLists = new();
        if (orderByRegion) {
            // In region mode, a club joins a group only when its upper-cased Region exactly equals
            // the region value, and empty groups are dropped. Clubs inside a group are always
            // sorted by name ascending. The chosen ascending or descending direction is applied
            // afterwards to the order of the groups.
            var regions = orderList.GetAllRegions();
            regions.ForEach(r => {
                List<Club> list = orderList.Where(it => it.Region.ToUpper() == r).ToList();
                if (list.Count > 0) {
                    if (list.Count > 1) {
                        ClubOrderFilterComparer clubOrderFilterComparer = new(ListItemsFilter.NameAsc);
                        list.Sort(clubOrderFilterComparer);
                    }
                    clubsLists.Add(new(true, null, r, list));
                }
            });
            ClubListRegionComparer comp = new(comparerFilterMode == ListItemsFilter.RegionAsc);
            clubsLists.Sort(comp);
        } else {
            clubsLists.Add(new(false, null, null, orderList));
        }
        List<ClubListItem> clubItemsList = new();
        // This flag is true only for the Third statuses when the user has a last known location.
        bool proximityFilter = (orderFilter == FilterStatus.ThirdAsc || orderFilter == FilterStatus.ThirdDesc) && User.LoggedUser.LastLocation != null;
        clubsLists.ForEach(cl => {
            // Only region groups have a Region, so header rows appear only in region mode, each
            // placed before its clubs.
            if (cl.Region != null)
                clubItemsList.Add(new(cl.Region, proximityFilter));
            cl.ForEach(c => clubItemsList.Add(new(c, proximityFilter)));
        });
        // A new collection is assigned so that the setter raises the change notification for the
        // binding.
        Clubs = new(clubItemsList);
    }
}
