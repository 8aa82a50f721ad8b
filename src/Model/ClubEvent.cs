/*
 * Wraps a server EventModel for display. It prefers the event's own custom info (place, contacts,
 * coordinates, region, world location) and falls back to the organizing club looked up by LocalId.
 * OrganizerClub asks the logged-in user for the club on every access, so each dependent property
 * repeats that lookup. The constructor parses dates from yyyy-MM-dd text, and a malformed event
 * date makes it throw. The displayed date line is built at read time in the current culture.
 */
using System;
using System.Globalization;
using ZalraVex.Server;
using ZalraVex.Utils;
using Microsoft.Maui.Devices.Sensors;

namespace ZalraVex.Model
{
    public class ClubEvent
    {

        public int Id { get; }
        public string Title { get; }

        public string Description { get; }

        public DateTime Date { get; }

        public string Time { get; }

        public string Price { get; }

        public int LocalId { get; }

        public string PhotoUrl { get; }

        public bool Starred { get; }

        public bool MoreDays { get; }

        public DateTime DateEnd { get; }

        private bool approved { get; }

        public EventCustomInfo CustomInfo { get; }

        public Club OrganizerClub => User.LoggedUser.GetClub(LocalId);

        /// <summary>
        /// True when custom info names a place or when the organizer club is found.
        /// </summary>
        public bool HasClub => CustomInfo?.Location != null || OrganizerClub != null;

        public string ClubGeneralInfo => CustomInfo?.Place ?? OrganizerClub?.Place ?? "";

        public string ClubName => CustomInfo?.Location ?? OrganizerClub?.Name ?? "";

        public string EventEmail => CustomInfo?.Email ?? OrganizerClub?.Email;

        public bool HasEmail => !string.IsNullOrEmpty(EventEmail);

        public string EventPhone => CustomInfo?.Phone ?? OrganizerClub?.Phone;

        public bool HasPhone => !string.IsNullOrEmpty(EventPhone);

        /// <summary>
        /// The website comes only from the organizer club, because custom info carries no website.
        /// </summary>
        public string EventWebsite => OrganizerClub?.WebSite;

        public bool HasWebsite => !string.IsNullOrEmpty(EventWebsite);

        public Location EventLocation
        {
            get
            {
                try
                {
                    // Custom coordinates win only when custom info had a position. Otherwise the
                    // club's Location is used, which can itself be null. An exception from the
                    // Location constructor yields null.
                    return CustomInfo != null && CustomInfo.HasLocation
                        ? new Location(CustomInfo.Latitude, CustomInfo.Longitude)
                        : OrganizerClub?.Location;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public bool HasLocation => EventLocation != null;

        public string EventAddressComplete
        {
            get
            {
                // The custom address wins, with the custom place added on a second line when
                // present. Otherwise the club's address and place are used, and if there is no
                // club, an empty string.
                if (CustomInfo != null && CustomInfo.Address != null)
                {
                    string res = CustomInfo.Address;
                    if (CustomInfo.Place != null)
                    {
                        res = res + "\n" + CustomInfo.Place;
                    }
                    return res;
                }
                if (OrganizerClub != null)
                {
                    return OrganizerClub.Address + "\n" + OrganizerClub.Place;
                }
                return "";
            }
        }

        public string EventRegion => CustomInfo?.Region ?? OrganizerClub?.Region;

        public string EventInfo => GetEventDateInfo();

        public string EventInfoPrice
        {
            get
            {
                string info = GetEventDateInfo();
                // A null Price adds nothing. A price of "10" turns the date info into "<date info>
                // - 10".
                string p = Price == null ? "" : " - " + Price;
                return info + p;
            }
        }

        public string DistanceString => ZalraVex.Utils.DistanceUtils.GetDistanceString(EventLocation);

        public string ClubMap => OrganizerClub?.MapUrl;

        public ClubEvent(EventModel model)
        {
            Id = model.id;
            Title = model.titolo.GetTraduction();
            Description = model.descrizione.GetTraduction() ?? AppConfig.LOREM_IPSUM;
            // ParseExact throws when data_evento is not in yyyy-MM-dd form, and the exception is
            // not caught here.
            Date = DateTime.ParseExact(model.data_evento, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            Time = model.ora_evento;
            Price = model.costo;
            LocalId = model.id_locale;
            PhotoUrl = AppConfig.BASE_IMAGE_URL + "eventi/" + model.foto_evento;
            approved = model.approvato;
            Starred = model.in_evidenza;
            MoreDays = model.piu_giorni;
            // A missing end date makes DateEnd equal Date, so single-day events have matching
            // start and end.
            DateEnd = string.IsNullOrEmpty(model.data_fine)
                ? Date
                : DateTime.ParseExact(model.data_fine, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            CustomInfo = model.info_evento == null ? null : new EventCustomInfo(model.info_evento);
        }

        public bool IsInLocation(WorldLocation location)
        {
            // The custom world location wins over the club's. If neither source has one, the event
            // matches no location.
            WorldLocation? eventLocation = CustomInfo?.WorldLocation ?? OrganizerClub?.WorldLocation;
            if (eventLocation == null)
            {
                return false;
            }
            return eventLocation.Value.ToIntValue() == location.ToIntValue();
        }

        /// <summary>
        /// Dates use the "ddd dd MMM" pattern in the current culture: weekday abbreviation, day
        /// number, month abbreviation. Multi-day events read "start - end"; other events read
        /// "start - Time".
        /// </summary>
        private string GetEventDateInfo()
        {
            string dateString = Date.ToString("ddd dd MMM");
            if (MoreDays)
            {
                //multi days event
                string endNumDate = DateEnd.ToString("ddd dd MMM");
                return dateString + " - " + endNumDate;
            }
            else
            {
                dateString = dateString + " - " + Time;
            }
            return dateString;
        }
    }
}
