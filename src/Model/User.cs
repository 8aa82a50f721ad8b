/*
 * Keeps the session's user data in a lazily created singleton. Login or LoginAsGuest converts a
 * LoginResponseModel into clubs, events and coupons and sets Info, which is left null for a guest
 * and reported by IsGuest. Both also start a location fetch whose result later lands in
 * LastLocation. Other models such as Coupon reach clubs through LoggedUser, so those lookups
 * depend on a login having run. UserInfo and UserCard turn the server's user and card models into
 * typed values and derive the card's status color, message and type color.
 */
using Newtonsoft.Json.Linq;
using ZalraVex.Server;
using ZalraVex.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Maui.Controls;
using ZalraVex.Preferences;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Graphics;

namespace ZalraVex.Model
{
    public class User
    {
        private static User instance;
        /// <summary>
        /// Created on first access with no lock; Clubs, Events and Coupons stay null until a login
        /// method runs.
        /// </summary>
        public static User LoggedUser
        {
            get
            {
                if (instance == null)
                    instance = new User();
                return instance;
            }
        }

        public UserInfo Info { get; private set; }

        public List<Club> Clubs { get; private set; }

        public List<ClubEvent> Events { get; private set; }


        public List<Coupon> Coupons { get; private set; }


        public bool IsGuest
        {
            get
            {
                return Info == null;
            }
        }


        public Location LastLocation { get; private set; }

        private User()
        { }

        /// <summary>
        /// Info is set before the lists. RequireLocation is not awaited, so LastLocation can still
        /// hold null or an older value when this returns.
        /// </summary>
        public void Login(LoginResponseModel loginResponse)
        {
            Info = new UserInfo(loginResponse.socio);

            Clubs = GetClubs(loginResponse);
            Events = GetEvents(loginResponse);
            Coupons = GetCoupons(loginResponse);
            RequireLocation();
        }

        /// <summary>
        /// Does the same loading as Login but clears Info, so logging in as guest after a member
        /// session turns the user into a guest.
        /// </summary>
        public void LoginAsGuest(LoginResponseModel loginResponse)
        {
            Info = null;

            Clubs = GetClubs(loginResponse);
            Events = GetEvents(loginResponse);
            Coupons = GetCoupons(loginResponse);
            RequireLocation();
        }

        /// <summary>
        /// Replaces the list wholesale rather than merging; code holding the old list keeps seeing
        /// the old coupons.
        /// </summary>
        public void UpdateCoupons(List<CouponModel> newCoupons)
        {
            var newList = new List<Coupon>();
            newCoupons.ForEach(c =>
            {
                var cp = new Coupon(c);
                newList.Add(cp);
            });
            Coupons = newList;
        }


        /// <summary>
        /// Builds one Club per server entry, in server order; GetEvents and GetCoupons below follow
        /// the same pattern.
        /// </summary>
        private List<Club> GetClubs(LoginResponseModel loginResponse)
        {
            var items = new List<Club>();
            loginResponse.locali.ForEach(item =>
            {
                var club = new Club(item);
                items.Add(club);
            });
            return items;
        }

        private List<ClubEvent> GetEvents(LoginResponseModel loginResponse)
        {
            var items = new List<ClubEvent>();
            loginResponse.eventi.ForEach(ev =>
            {
                var clubEvent = new ClubEvent(ev);
                items.Add(clubEvent);
            });
            return items;
        }

        private List<Coupon> GetCoupons(LoginResponseModel loginResponse)
        {
            var items = new List<Coupon>();
            loginResponse.promozioni.ForEach(c =>
            {
                var coupon = new Coupon(c);
                items.Add(coupon);
            });
            return items;
        }

        /// <summary>
        /// Returns the first club with the id, or null when none matches.
        /// </summary>
        public Club GetClub(int clubId)
        {
            return Clubs.FirstOrDefault(loc => loc.Id == clubId);
        }

        public ClubEvent GetClubEvent(int clubEventId)
        {
            return Events.FirstOrDefault(ev => ev.Id == clubEventId);
        }

        public Coupon GetCoupon(int couponId)
        {
            return Coupons.FirstOrDefault(c => c.Id == couponId);
        }

        private void UpdateLocation(Location location)
        {
            //save last location
            LastLocation = location;
        }

        /// <summary>
        /// Reads Info.Card, so it needs a member login. The type is lowercased with spaces removed
        /// and tested in order, so "Young Travel" becomes "youngtravel", matches "young" first and
        /// yields Young. A type matching none of the three yields OneClub.
        /// </summary>
        public BrireliaCard GetCard()
        {
            var cardType = Info.Card.Type.ToLower().Replace(" ", "");

            if (cardType.Contains("allclubs"))
                return new BrireliaCard(BrireliaCardType.AllClubs);
            if (cardType.Contains("young"))
                return new BrireliaCard(BrireliaCardType.Young);
            if (cardType.Contains("travel"))
                return new BrireliaCard(BrireliaCardType.Travel);
            return new BrireliaCard(BrireliaCardType.OneClub);
        }

        /// <summary>
        /// Falls back to the first event when none is starred; returns null only when the list is
        /// missing or empty.
        /// </summary>
        public ClubEvent GetStarredEvent()
        {
            if (Events == null || Events.Count == 0)
                return null;
            var evSelected = Events.FirstOrDefault(ev => ev.Starred);
            return evSelected ?? Events[0];
        }

        /// <summary>
        /// Applies the same rule to clubs, with GetRandomDailyClub as the fallback.
        /// </summary>
        public Club GetStarredClub()
        {
            if (Clubs == null || Clubs.Count == 0)
                return null;
            var club = Clubs.FirstOrDefault(c => c.Starred);
            return club ?? GetRandomDailyClub();
        }

        /// <summary>
        /// Returns the first club; only reached after GetStarredClub has checked that the list is
        /// non-empty.
        /// </summary>
        private Club GetRandomDailyClub()
        {
            return Clubs[0];
        }

        /// <summary>
        /// This is async void, so callers cannot await it or see its errors. Every exception is
        /// caught and dropped, and a null fix leaves LastLocation unchanged.
        /// </summary>
        public async void RequireLocation()
        {
            try
            {
                var location = await Geolocation.Default.GetLocationAsync();
                if (location == null)
                    return;
                UpdateLocation(location);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
            }
            catch (FeatureNotEnabledException fneEx)
            {
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
                // Unable to get location
            }
        }
    }

    public class UserInfo
    {
        public int Id { get; }
        public string Name { get; }
        public string Surname { get; }
        public string Username { get; }
        public string UserCode { get; }
        public DateTime BirthDate { get; }
        public DateTime RegistrationDate { get; }
        public SexType Sex { get; }
        public string BirthState { get; }
        public string BirthPlace { get; }
        public string Citizenship { get; }
        public string AddressState { get; }
        public string AddressCity { get; }
        public string AddressPlace { get; }
        public string Email { get; }
        public string Phone { get; }
        public UserCard Card { get; }
        public bool IsBlocked { get; }

        public string CompleteName
        {
            get { return Name + " " + Surname; }
        }

        public string CompleteBirthPlace
        {
            get { return BirthPlace + ", " + BirthState; }
        }

        public bool HasAlias
        {
            get
            {
                return (!string.IsNullOrEmpty(Username));
            }
        }

        /// <summary>
        /// Blocked wins over expiry. ExpirationDate is parsed at midnight, so a card expiring on a
        /// given day turns orange from the start of that day.
        /// </summary>
        public Color CardStatusColor
        {
            get
            {
                if (IsBlocked)
                {
                    return ColorsManager.GetColor("ZalraVexRed");
                }
                else if (DateTime.Now < Card.ExpirationDate)
                {
                    return ColorsManager.GetColor("ZalraVexGreen");
                }
                else
                {
                    return ColorsManager.GetColor("ZalraVexOrange");
                }
            }
        }

        /// <summary>
        /// Mirrors the branches of CardStatusColor, so color and message always agree.
        /// </summary>
        public string CardStatusMessage
        {
            get
            {
                if (IsBlocked)
                {
                    return Languages.Lang.BlockedCardMessage;
                }
                else if (DateTime.Now < Card.ExpirationDate)
                {
                    return Languages.Lang.ValidCardMessage;
                }
                else
                {
                    return Languages.Lang.ExpiredCardMessage;
                }
            }
        }
        /// <summary>
        /// Sex is Man only for exactly "M"; any other value, null included, gives Woman. IsBlocked
        /// is true for any non-null bloccato, whatever it holds. The birth date needs yyyy-MM-dd
        /// and the activation date needs yyyy-MM-dd HH:mm:ss, or ParseExact throws.
        /// </summary>
        public UserInfo(UserModel userModel)
        {
            this.Id = userModel.id;
            this.Name = userModel.nome;
            this.Surname = userModel.cognome;
            this.Username = userModel.nome_alias;
            this.UserCode = userModel.codice_socio;
            this.BirthDate = DateTime.ParseExact(userModel.data_nascita, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            this.RegistrationDate = DateTime.ParseExact(userModel.zalravex_attivazione, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            this.Sex = userModel.sesso == "M" ? SexType.Man : SexType.Woman;
            this.BirthState = userModel.stato_nascita;
            this.BirthPlace = userModel.luogo_nascita;
            this.Citizenship = userModel.cittadinanza;
            this.Email = userModel.email;
            this.Phone = userModel.telefono;
            this.Card = new UserCard(userModel.tessera);
            this.IsBlocked = userModel.bloccato != null;
        }
    }


    public class UserCard
    {
        public string Code { get; }
        public string Type { get; }
        public int LocalId { get; }
        public DateTime ExpirationDate { get; }

        /// <summary>
        /// The expiry must be yyyy-MM-dd or ParseExact throws FormatException.
        /// </summary>
        public UserCard(CardModel cardModel)
        {
            this.Code = cardModel.codice_tessera;
            this.Type = cardModel.tipo_tessera;
            this.ExpirationDate = DateTime.ParseExact(cardModel.data_scadenza, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            this.LocalId = cardModel.id_locale;
        }

        /// <summary>
        /// Substrings are tested in order, so any type containing "all" gets the All color even if
        /// it also contains "one". For example "One Club" gives ColorCardOne, and an unmatched type
        /// falls to ColorCardYoung.
        /// </summary>
        public Color ToColor()
        {
            var typeLower = Type.ToLower();

            if (typeLower.Contains("all"))
                return ColorsManager.GetColor("ColorCardAll");
            if (typeLower.Contains("one"))
                return ColorsManager.GetColor("ColorCardOne");
            if (typeLower.Contains("travel"))
                return ColorsManager.GetColor("ColorCardTravel");

            return ColorsManager.GetColor("ColorCardYoung");
        }

    }
}
