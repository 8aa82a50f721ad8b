/*
 * Shows one coupon picked by the "id" query parameter: setting CouponId looks the coupon up on the
 * logged-in user and raises change notifications for the bindings, and leaving the page notifies
 * the shared static listener.
 */
using ZalraVex.Model;

namespace ZalraVex.Pages;

[QueryProperty(nameof(CouponId), "id")]
public partial class CouponDetailsPage : BasePage
{
    public static CouponUpdateListener Listener;
    
    public string CouponId { set { LoadCoupon(value); } }

    private string couponBarcode;
    public string CouponBarcode
    {
        get => couponBarcode;
        set { couponBarcode = value; OnPropertyChanged(); }
    }

    public Coupon Coupon { get; private set; }

    public CouponDetailsPage()
    {
        BindingContext = this;
		InitializeComponent();
    }

    private void LoadCoupon(string id)
    {
        try
        {
            // int.Parse throws on a non-numeric id, and the empty catch discards that, so Coupon
            // and the barcode keep their earlier values.
            int intId = int.Parse(id);
            Coupon = User.LoggedUser.GetCoupon(intId);

            OnPropertyChanged(nameof(Coupon));

            UpdateCouponInfo();
        }
        catch(Exception) { }
    }

    private void UpdateCouponInfo()
    {
        CouponBarcode = Coupon.Code;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        Listener?.Update();
    }
}
