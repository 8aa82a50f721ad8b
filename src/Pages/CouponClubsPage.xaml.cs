/*
 * Lists the logged-in user's clubs that have at least one coupon, filtered by a location and
 * ordered by one of six modes picked in the page's filter views, and opens a club's coupons when
 * its row is tapped. Both filter commands store the new choice and call UpdateFilter, which
 * filters and sorts the clubs and passes them to CreateNewList. For region orders, CreateNewList
 * groups clubs under region header rows; otherwise it keeps one flat group. It then replaces the
 * bound Clubs collection.
 */
using ZalraVex.Languages;
using ZalraVex.Model;
using ZalraVex.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ZalraVex.Pages;

public partial class CouponClubsPage : BasePage
{
    /// <summary>
    /// Each filter change assigns a whole new collection rather than editing items, so the setter's
    /// change notification is what makes the list redraw.
    /// </summary>
    public ObservableCollection<ClubListItem> Clubs
    {
        get => clubs;
        set
        {
            clubs = value;
            OnPropertyChanged(nameof(Clubs));
        }
    }
    private ObservableCollection<ClubListItem> clubs;

    public string RegionFilterLabel
    {
        get => regionFilterLabel;
        set
        {
            regionFilterLabel = value;
            OnPropertyChanged(nameof(RegionFilterLabel));
        }
    }

    private string regionFilterLabel = Lang.Region;
    private WorldLocation locationFilter = WorldLocation.Italy;
    private FilterStatus orderFilter = FilterStatus.SecondAsc;

    public ICommand OnFilterItemChangedCommand { get; }
    public ICommand OnFilterStatusChangedCommand { get; }

    public CouponClubsPage()
    {
        this.BindingContext = this;
        // The parameter is unboxed to WorldLocation, so a parameter of any other type throws
        // InvalidCastException.
        OnFilterItemChangedCommand = new Command((object item) =>
        {
            OnFilterChanged((WorldLocation)item);
        });
        OnFilterStatusChangedCommand = new Command<FilterStatus>(OnFilterStatusChanged);
        InitializeComponent();

        // Must follow InitializeComponent, because the named FilterView element is only assigned
        // there.
        FilterView.ItemChangedCmd = OnFilterItemChangedCommand;
    }

    private List<Club> GetClubs()
    {
        List<Club> clubs = User.LoggedUser.Clubs;
        List<Coupon> allCoupons = User.LoggedUser.Coupons;
        // Keeps a club only if some coupon's LocalId equals its Id. Clubs without coupons are
        // dropped, and the check scans every coupon for each club.
        return clubs.Where(cl => allCoupons.Any(coup => coup.LocalId == cl.Id)).ToList();

    }



    private async void filterBtn_Clicked(object sender, EventArgs e)
    {
        await orderFilterView.ToggleAsync();
    }

    private void OnFilterChanged(WorldLocation newFilter)
    {
        locationFilter = newFilter;
        UpdateFilter();
    }

    private void OnFilterStatusChanged(FilterStatus newStatus)
    {
        orderFilter = newStatus;
        UpdateFilter();
    }

    private void UpdateFilter()
    {
        // Italy gives the Region label, Europe gives Country, and every other location gives
        // State.
        RegionFilterLabel = locationFilter == WorldLocation.Italy ? Lang.Region :
            locationFilter == WorldLocation.Europe ? Lang.Country : Lang.State;

        List<Club> orderList = GetClubs().Where(cl => cl.IsInLocation(locationFilter)).ToList();

        // First maps to name, Second to region and Third to proximity. ThirdDesc and any unlisted
        // value both fall through to ProximityDesc.
        ListItemsFilter comparerFilterMode = orderFilter switch
        {
            FilterStatus.FirstAsc => ListItemsFilter.NameAsc,
            FilterStatus.FirstDesc => ListItemsFilter.NameDesc,
            FilterStatus.SecondAsc => ListItemsFilter.RegionAsc,
            FilterStatus.SecondDesc => ListItemsFilter.RegionDesc,
            FilterStatus.ThirdAsc => ListItemsFilter.ProximityAsc,
            _ => ListItemsFilter.ProximityDesc,
        };
        ClubOrderFilterComparer comparer = new ClubOrderFilterComparer(comparerFilterMode);
        
        orderList.Sort(comparer);
        // Display to the list
        CreateNewList(comparerFilterMode,orderList);
    }

    private void CreateNewList(ListItemsFilter comparerFilterMode, List<Club> orderList)
    {
        bool hasRegionOrder = comparerFilterMode == ListItemsFilter.RegionAsc || comparerFilterMode == ListItemsFilter.RegionDesc;
        List<ClubList> allClubsLists = new List<ClubList>();
        if (hasRegionOrder)
        {
            List<String> regions = orderList.GetAllRegions();
            regions.ForEach(r =>
            {
                // Regions match only after upper-casing the club's Region, so each r is expected
                // in upper case. Regions with no matching club add no group.
                List<Club> filteredClubs = orderList.Where(it => it.Region.ToUpper() == r).ToList();
                if (filteredClubs.Count > 0)
                {
                    if (filteredClubs.Count > 1)
                    {
                        ClubOrderFilterComparer comparer = new ClubOrderFilterComparer(ListItemsFilter.NameAsc);
                        filteredClubs.Sort(comparer);
                    }
                    allClubsLists.Add(new ClubList(true, null, r, filteredClubs));
                }
            });
            bool orderAsc = comparerFilterMode == ListItemsFilter.RegionAsc;
            ClubListRegionComparer listRegionComparer = new ClubListRegionComparer(orderAsc);
            allClubsLists.Sort(listRegionComparer);
        }
        else
        {
            // A null region means this single group gets no header row.
            allClubsLists.Add(new ClubList(false, null, null, orderList));
        }

        // Create the new list
        List<ClubListItem> clubItemsList = new List<ClubListItem>();
        // Distances show only for the two proximity orders and only when the user has a last
        // location.
        bool proximityVisibility = (orderFilter == FilterStatus.ThirdAsc || orderFilter == FilterStatus.ThirdDesc) &&
            User.LoggedUser.LastLocation != null;
        allClubsLists.ForEach(cl =>
        {
            // Rows are flattened with each header before its clubs. For example, region A with two
            // clubs and region B with one gives A, club, club, B, club.
            if (cl.Region != null)
            {
                clubItemsList.Add(new ClubListItem(cl.Region, proximityVisibility));
            }
            cl.ForEach(c =>
            {
                clubItemsList.Add(new ClubListItem(c, proximityVisibility));
            });

        });
        Clubs = new ObservableCollection<ClubListItem>(clubItemsList);
    }


    private async void listClubs_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        ClubListItem selectedItem = (ClubListItem)e.Item;
        // Header rows have no club, so taps on them are ignored.
        if (selectedItem.IsHeader)
        {
            return;
        }
        // The tapped club's Id is passed to the coupons route as the clubId query parameter.
        await Shell.Current.GoToAsync($"//CouponClubsPage/coupons?clubId={selectedItem.Item.Id}");
    }
}
