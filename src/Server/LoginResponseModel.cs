/*
 * Data of the login reply, filled by JSON deserialization: the user plus lists of club, event and
 * coupon models.
 */
namespace ZalraVex.Server
{
    public class LoginResponseModel
    {
        public UserModel socio { get; set; }
        public List<ClubModel> locali { get; set; }
        public List<EventModel> eventi { get; set; }
        public List<CouponModel> promozioni { get; set; }
        
        public LoginResponseModel() { }
    }
}
