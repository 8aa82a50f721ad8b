/*
 * Turns a server CouponModel into a read-only Coupon, parsing its validity dates and translating
 * its name and description. The display properties and the region and proximity comparers reach
 * the coupon's club through User.LoggedUser by LocalId, so they assume a login has filled the
 * Clubs list. CouponItem pairs a coupon with a used flag. A ListItemsFilter picks whether coupons
 * are ordered by name, by region or by distance from the user's last stored location.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using ZalraVex.Languages;
using ZalraVex.Server;
using ZalraVex.Utils;

namespace ZalraVex.Model
{
    public class Coupon
    {
        public int Id { get; }
        public string Type { get; }
        public string Code { get; }
        public string Name { get; }
        public int UserQta { get; }
        public int Used { get; }
        public DateTime DateFrom { get; }
        public DateTime DateTo { get; }
        public string Description { get; }
        public int LocalId { get; }


        /// <summary>
        /// Formats with the culture of the app's chosen language, so the month name appears in that
        /// language rather than the device's.
        /// </summary>
        public string DateToString
        {
            get
            {
                var culture = CultureInfo.GetCultureInfoByIetfLanguageTag(Preferences.PreferencesManager.Instance.AppLanguage.Code);
                return DateTo.ToString("dd MMMM yyyy", culture);
            }
        }

        /// <summary>
        /// Returns null when no club in the logged user's list has the coupon's LocalId.
        /// </summary>
        public string LogoUrl
        {
            get
            {
                var club = User.LoggedUser.Clubs.FirstOrDefault(cl => cl.Id == LocalId);
                if (club == null)
                    return null;
                return club.LogoUrl;
            }
        }

        /// <summary>
        /// Uses the current thread culture's short date pattern, unlike DateToString, and joins the
        /// validity start and end with " - ".
        /// </summary>
        public string CouponInfo
        {
            get
            {
                var from = DateFrom.ToShortDateString();
                var to = DateTo.ToShortDateString();
                return from + " - " + to;
            }
        }

        /// <summary>
        /// Gives "name - place" of the matching club, or null when none matches.
        /// </summary>
        public string ClubGeneralInfo
        {
            get
            {
                var club = User.LoggedUser.Clubs.FirstOrDefault(cl => cl.Id == LocalId);
                if (club == null)
                    return null;
                return club.Name + " - " + club.Place;
            }
        }

        /// <summary>
        /// Delegates to User.GetClub, so this is null for an unknown LocalId; CompareRegion
        /// dereferences it directly.
        /// </summary>
        public Club Club
        {
            get { return User.LoggedUser.GetClub(LocalId); }
        }

        /// <summary>
        /// Both dates must be exactly yyyy-MM-dd or ParseExact throws FormatException and the
        /// coupon is not built. The text fields go through a GetTraduction extension on the model
        /// values, not the private method below.
        /// </summary>
        public Coupon(CouponModel model)
        {
            Id = model.id;
            Type = model.tipo;
            Code = model.codice;
            Name = model.denominazione.GetTraduction();
            UserQta = model.qta_per_socio;
            Used = model.usate;
            DateFrom = DateTime.ParseExact(model.valido_dal, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            DateTo = DateTime.ParseExact(model.scade_il, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            Description = model.descrizione.GetTraduction();
            LocalId = model.id_locale;
        }

        /// <summary>
        /// Returns null for a null object or when no key matches Lang.CurrentLanguage; otherwise it
        /// returns the value under that key cast to string.
        /// </summary>
        private string GetTraduction(JObject description)
        {
            if (description == null)
                return null;
            if (!description.ContainsKey(Lang.CurrentLanguage))
                return null;
            return (string)description[Lang.CurrentLanguage];
        }

        /// <summary>
        /// A coupon whose club is not found counts as being in any location; otherwise both
        /// locations are reduced with ToIntValue and must be equal.
        /// </summary>
        public bool IsInLocation(WorldLocation location)
        {
            var club = User.LoggedUser.Clubs.FirstOrDefault(cl => cl.Id == LocalId);
            if (club == null)
                return true;
            var intValueLocation = club.WorldLocation.ToIntValue();
            var intValueUserLocation = location.ToIntValue();
            return intValueLocation == intValueUserLocation;
        }
    }

    public class CouponItem
    {
        public bool Used { get; }
        public Coupon Item { get; }

        public CouponItem(bool used, Coupon item)
        {
            this.Used = used;
            this.Item = item;
        }
    }

    /// <summary>
    /// Sorts ascending by Name using string.CompareTo, which is culture-sensitive under the current
    /// culture.
    /// </summary>
    public class CouponOrderComparer : IComparer<CouponItem>
    {
        public int Compare(CouponItem x, CouponItem y)
        {
            return x.Item.Name.CompareTo(y.Item.Name);
        }

    }

    /// <summary>
    /// The filter is fixed at construction, so one instance always sorts one way.
    /// </summary>
    public class CouponOrderFilterComparer : IComparer<Coupon>
    {
        private ListItemsFilter filter;

        public CouponOrderFilterComparer(ListItemsFilter filter)
        {
            this.filter = filter;
        }

        public int Compare(Coupon x, Coupon y)
        {

            // Any filter value other than the five named cases falls through to descending
            // proximity.
            switch (filter)
            {
                case ListItemsFilter.NameAsc:
                    return CompareName(x, y, true);
                case ListItemsFilter.NameDesc:
                    return CompareName(x, y, false);
                case ListItemsFilter.RegionAsc:
                    return CompareRegion(x, y, true);
                case ListItemsFilter.RegionDesc:
                    return CompareRegion(x, y, false);
                case ListItemsFilter.ProximityAsc:
                    return CompareProximity(x, y, true);
                default:
                    return CompareProximity(x, y, false);

            }
        }

        /// <summary>
        /// A null Name sorts first when ascending and last when descending. When both names are
        /// null the x check wins, so the result is -1 or 1 rather than 0.
        /// </summary>
        private int CompareName(Coupon x, Coupon y, bool isAscending)
        {
            if (x.Name == null)
            {
                if (isAscending)
                    return -1;
                else
                    return 1;
            }

            if (y.Name == null)
            {
                if (isAscending)
                    return 1;
                else
                    return -1;
            }

            var result = x.Name.CompareTo(y.Name);
            return isAscending ? result : -result;
        }

        /// <summary>
        /// Italian clubs are keyed by Region and all others by State, so both kinds of names are
        /// compared on one alphabetical scale.
        /// </summary>
        private int CompareRegion(Coupon x, Coupon y, bool isAscending)
        {
            var xRegion = x.Club.WorldLocation == WorldLocation.Italy ? x.Club.Region : x.Club.State;
            var yRegion = y.Club.WorldLocation == WorldLocation.Italy ? y.Club.Region : y.Club.State;
            var result = xRegion.CompareTo(yRegion);
            return isAscending ? result : -result;
        }

        /// <summary>
        /// Distances are in kilometres from User.LastLocation. Any exception in the lookup or the
        /// calculation yields 0, leaving the pair treated as equal.
        /// </summary>
        private int CompareProximity(Coupon x, Coupon y, bool isAscending)
        {
            try
            {
                var userLocation = User.LoggedUser.LastLocation;
                var locationX = new Microsoft.Maui.Devices.Sensors.Location(x.Club.Latitude, x.Club.Longitude);
                var distanceX = userLocation.CalculateDistance(locationX, Microsoft.Maui.Devices.Sensors.DistanceUnits.Kilometers);
                var locationY = new Microsoft.Maui.Devices.Sensors.Location(y.Club.Latitude, y.Club.Longitude);
                var distanceY = userLocation.CalculateDistance(locationY, Microsoft.Maui.Devices.Sensors.DistanceUnits.Kilometers);
                var result = distanceX.CompareTo(distanceY);
                return isAscending ? result : -result;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }

}
