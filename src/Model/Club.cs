/*
 * Turns a server ClubModel into the club object the UI binds to. Text coordinates become numbers,
 * a JSON string of weekly hours becomes OpeningHours, and special days and a closure period become
 * their nested types. Relative image names become full URLs under AppConfig.BASE_IMAGE_URL.
 * Failures in coordinates, hours and dates are caught and replaced by 0, null or the raw text, so
 * construction does not stop on them. Pass counts and distance are not stored but computed on each
 * read from the logged-in user's coupons and position.
 */
using Microsoft.Maui.Devices.Sensors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZalraVex.Languages;
using ZalraVex.Server;
using ZalraVex.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ZalraVex.Model
{
    public class Club
    {
        /// <summary>
        /// Holds one display string per weekday, each read from the JSON object under a short day
        /// key.
        /// </summary>
        public class OpeningHours
        {
            public string Monday { get; }
            public string Tuesday { get; }
            public string Wednesday { get; }
            public string Thursday { get; }
            public string Friday { get; }
            public string Saturday { get; }
            public string Sunday { get; }

            public OpeningHours(JObject jsonOpenings)
            {
                Monday = GetHour(jsonOpenings, "lun");
                Tuesday = GetHour(jsonOpenings, "mar");
                Wednesday = GetHour(jsonOpenings, "mer");
                Thursday = GetHour(jsonOpenings, "gio");
                Friday = GetHour(jsonOpenings, "ven");
                Saturday = GetHour(jsonOpenings, "sab");
                Sunday = GetHour(jsonOpenings, "dom");
            }

            /// <summary>
            /// A value equal to the closed or undefined marker, ignoring case, is replaced by the
            /// matching Lang text. Anything else, such as a time range, is returned unchanged.
            /// </summary>
            private string GetHour(JObject jsonOpenings, string key)
            {
                string value = (string)jsonOpenings[key];
                if (value.ToLower() == "chiuso")
                {
                    return Lang.Closed;
                }
                else if (value.ToLower() == "non definito")
                {
                    return Lang.Unknown;
                }
                return value;
            }

        }

        /// <summary>
        /// One exceptional day. Day shows the date reformatted from yyyy-MM-dd to dd-MM-yyyy, or
        /// the raw server text when it did not parse.
        /// </summary>
        public class SpecialOpening
        {
            public DateTime? DayDate { get; }
            public string DayString { get; }
            public string Time { get; }

            public SpecialOpening(SpecialDay specialDay)
            {
                DayString = specialDay.giorno;
                // The closed marker is compared case-insensitively through ToLower and replaced
                // with Lang.Closed; any other text is kept as sent.
                Time = specialDay.orario.ToLower() == "chiuso" ? Lang.Closed : specialDay.orario;
                try
                {
                    DayDate = DateTime.ParseExact(specialDay.giorno, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                catch (Exception) { DayDate = null; }
            }

            public string Day => DayDate == null ? DayString : DayDate.Value.ToString("dd-MM-yyyy").ToUpper();
        }



        /// <summary>
        /// A closing period. Its Message shows both ends in dd-MM-yyyy form, or as raw text where
        /// parsing failed.
        /// </summary>
        public class ClosureTime
        {
            public DateTime? StartDate { get; }

            public DateTime? EndDate { get; }

            public string StartString { get; }

            public string EndString { get; }

            public ClosureTime(string start, string end)
            {
                StartString = start;
                EndString = end;

                // Both dates share one try block. If only the end fails to parse, the start is
                // reset to null as well, and both fall back to their raw strings.
                try
                {
                    StartDate = DateTime.ParseExact(start, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    EndDate = DateTime.ParseExact(end, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                catch (Exception) { StartDate = null; EndDate = null; }
            }

            public string Message
            {
                get
                {
                    string start = StartDate == null ? StartString : StartDate.Value.ToString("dd-MM-yyyy").ToUpper();
                    string end = EndDate == null ? EndString : EndDate.Value.ToString("dd-MM-yyyy").ToUpper();
                    // Lang.ClosingPeriodMessage receives the start as argument 0 and the end as
                    // argument 1.
                    return string.Format(Lang.ClosingPeriodMessage, start, end);
                }
            }

        }

        public int Id { get; }

        public bool HasEmail => !string.IsNullOrEmpty(Email);

        public bool HasWebsite => !string.IsNullOrEmpty(WebSite);

        public bool HasPhone => !string.IsNullOrEmpty(Phone);

        public bool HasClosure => Closure != null;

        /// <summary>
        /// False for both a null list and an empty one. The constructor always assigns a list, so
        /// in practice this tests the count.
        /// </summary>
        public bool HasSpecialDays => SpecialOpenings != null && SpecialOpenings.Count > 0;

        /// <summary>
        /// Local file name derived from Id; for example, Id 42 gives map_42.png.
        /// </summary>
        public string MapUrl => $"map_{Id}.png";

        public string LegalName { get; }
        public string Name { get; }
        public string Description { get; }
        public string Type { get; }
        public string Code { get; }
        public string FiscalCode { get; }
        public string Sdl { get; }
        public string Pec { get; }
        public string President { get; }
        public string State { get; }
        public string Place { get; }
        public string Address { get; }
        public string Cap { get; }
        public string Region { get; }
        public double Latitude { get; }
        public double Longitude { get; }
        public string Phone { get; }
        public string Email { get; }
        public string WebSite { get; }
        public string LogoUrl { get; }
        public string CardPhotoUrl { get; }
        public bool Starred { get; }
        public Location Location { get; }
        public WorldLocation WorldLocation { get; }
        public OpeningHours Openings { get; }
        public List<SpecialOpening> SpecialOpenings { get; }
        public List<string> PhotoList { get; }
        public ClosureTime Closure { get; }

        public string AddressComplete => Address + "\n" + Place;

        public string PassNumber
        {
            get
            {
                int p = PassCount;
                return $"PASS: {p}";
            }
        }

        /// <summary>
        /// Sums UserQta over the logged-in user's coupons whose LocalId equals this Id. For
        /// example, coupons with quantities 2 and 3 give 5, which PassNumber shows as "PASS: 5".
        /// The sum is recomputed on every read.
        /// </summary>
        public int PassCount
        {
            get
            {
                List<Coupon> userCoupons = User.LoggedUser.Coupons.Where(c => c.LocalId == Id).ToList();
                int count = 0;
                userCoupons.ForEach(c => count += c.UserQta);
                return count;
            }
        }

        public string DistanceString => ZalraVex.Utils.DistanceUtils.GetDistanceString(Location);

        public Club(ClubModel model)
        {
            Id = model.id;
            LegalName = model.denominazione_legale;
            Name = model.denominazione_pubblica;
            // GetTraduction picks the translated text; when it yields null, the placeholder
            // AppConfig.LOREM_IPSUM is used instead.
            Description = model.descrizione.GetTraduction() ?? AppConfig.LOREM_IPSUM;
            Type = model.tipologia;
            Code = model.cod_circolo;
            FiscalCode = model.piva_codfisc;
            Sdl = model.sdl;
            Pec = model.pec;
            President = model.presidente;
            State = model.stato;
            Place = model.comune;
            Address = model.indirizzo;
            Cap = model.cap;
            Region = model.regione;
            Latitude = ParseFloat(model.latitudine);
            Longitude = ParseFloat(model.longitudine);
            // Latitude and Longitude have already fallen back to 0 on bad text, so this only
            // catches an exception from the Location constructor itself. In that case Location is
            // null, and the distance code receives null.
            try
            {
                Location = new Location(Latitude, Longitude);
            }
            catch (Exception)
            {
                Location = null;
            }
            Phone = model.telefono;
            Email = model.email;
            WebSite = model.web;
            LogoUrl = AppConfig.BASE_IMAGE_URL + "loghi/" + model.logo;
            CardPhotoUrl = AppConfig.BASE_IMAGE_URL + "copertine/" + model.img_scheda;
            WorldLocation = SupportMethods.GetWorldLocation(model.nazione, model.continente);
            Starred = model.in_evidenza;
            // Any failure here leaves Openings null instead of failing the whole club. That covers
            // invalid JSON, JSON that is not an object, and a day value that is missing.
            try
            {
                var jo = (JObject)JsonConvert.DeserializeObject(model.orari_apertura);
                Openings = new OpeningHours(jo);
            }
            catch (Exception)
            {
                Openings = null;
            }
            // Gallery and special days always become lists, which are empty when the server sent
            // none.
            List<string> photoList = new List<string>();
            if (model.gallery != null)
            {
                model.gallery.ForEach(gp => photoList.Add(gp.path));
            }
            PhotoList = photoList;
            List<SpecialOpening> specialDays = new List<SpecialOpening>();
            if (model.special_days != null)
            {
                model.special_days.ForEach(sd => specialDays.Add(new SpecialOpening(sd)));
            }
            SpecialOpenings = specialDays;
            if (model.periodo_chiusura != null)
            {
                Closure = new ClosureTime(model.periodo_chiusura.inizio, model.periodo_chiusura.fine);
            } 
            else
            { 
                Closure = null;
            }
        }

        /// <summary>
        /// Accepts only an optional sign, digits and a dot, under the invariant culture. "45.46"
        /// and "-9.19" parse; "45,46", surrounding spaces, exponents and null all return 0.
        /// </summary>
        private double ParseFloat(string value)
        {
            try
            {
                return double.Parse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Compares WorldLocation values by their integer form from ToIntValue.
        /// </summary>
        public bool IsInLocation(WorldLocation location)
        {
            return WorldLocation.ToIntValue() == location.ToIntValue();
        }

    }
}
