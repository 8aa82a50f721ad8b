/*
 * Shows one club's coupons as a list with one entry per coupon unit, each marked used or unused.
 * The club id arrives through the "clubId" navigation query, and setting it loads the club and
 * builds the list from the logged-in user's data. Tapping an unused entry makes this page the
 * details page's listener and then navigates there. Update refetches coupons from the server and
 * rebuilds the list for the same club.
 */
using ZalraVex.Languages;
using ZalraVex.Model;
using ZalraVex.Server;
using ZalraVex.Views;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace ZalraVex.Pages;

[QueryProperty(nameof(CouponClubId), "clubId")]
public partial class CouponsPage : BasePage, CouponUpdateListener
{
    Club couponClub;
    public string CouponClubId
    {
        set
        {
            // There is no getter; assigning the query value starts the load at once.
            LoadCouponClub(value);
        }
    }
    public Club CouponClub
    {
        get => couponClub;
        set
        {
            couponClub = value;
            OnPropertyChanged();
        }
    }

    ObservableCollection<CouponItem> coupons;
    public ObservableCollection<CouponItem> Coupons
    {
        get => coupons;
        set
        {
            coupons = value;
            OnPropertyChanged();
        }
    }
    private string regionFilterLabel = Lang.Region;
    private WorldLocation locationFilter = WorldLocation.Italy;
    public string RegionFilterLabel
    {
        get => regionFilterLabel;
        set
        {
            regionFilterLabel = value;
            OnPropertyChanged();
        }
    }
    private FilterStatus orderFilter;

    public ICommand OnFilterItemChangedCommand { get; }
    public ICommand OnFilterStatusChangedCommand { get; }

    public CouponsPage()
	{
        BindingContext = this;
        Coupons = new ObservableCollection<CouponItem>();
        InitializeComponent();
    }

    void LoadCouponClub(string id)
    {
        // A non-numeric id makes int.Parse throw; that exception, like any other here, is
        // swallowed and Coupons keeps its previous list.
        try
        {
            var clubId = int.Parse(id);
            CouponClub = User.LoggedUser.GetClub(clubId);
            var coupons = User.LoggedUser.Coupons.Where(c => c.LocalId == CouponClub.Id);
            var realCoupons = new List<CouponItem>();
            coupons.ToList().ForEach(c =>
            {
                // Unused units come first. For example, UserQta 3 and Used 1 give couponToAdd 2,
                // so indexes 0 and 1 are unused and index 2 is used.
                int couponToAdd = c.UserQta - c.Used;
                for (int i = 0; i < c.UserQta; i++)
                {
                    bool used = i >= couponToAdd;
                    realCoupons.Add(new CouponItem(used, c));
                }
            });
            Coupons = new ObservableCollection<CouponItem>(realCoupons);
        }
        catch (Exception)
        {

        }
    }
    private async void listCoupons_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        var item = e.Item as CouponItem;
        if (item.Used)
        {
            ShowErrorAlert( Lang.CouponJustUsed);
        }
        else
        {
            // This is set before navigating, so the details page already has this page as its
            // listener.
            CouponDetailsPage.Listener = this;
            await Shell.Current.GoToAsync($"//CouponClubsPage/coupons/details?id={item.Item.Id}");
        }
    }

    public async void Update()
    {
        ShowLoading();

        var response = await ZalraVexServerRequests.GetCoupons();
        if (response.risultato)
        {
            User.LoggedUser.UpdateCoupons(response.dati);
            // The current club id is reused to rebuild the list from the refreshed coupons. On a
            // failed response the list is left as it was, but loading is still hidden.
            LoadCouponClub(CouponClub.Id.ToString());
        }
        HideLoading();
    }
}
