namespace ZalraVex.Pages
{
    /// <summary>
    /// Told by CouponDetailsPage when it closes, so the coupons can be reloaded.
    /// </summary>
    public interface CouponUpdateListener
    {
        void Update();
    }
}
