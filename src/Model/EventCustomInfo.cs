/*
 * Holds per-event overrides sent with an event: contacts, address, a free-text place name, region,
 * optional coordinates and an optional world location. ClubEvent reads each of them before falling
 * back to the organizer club.
 */
using System;
using System.Globalization;
using ZalraVex.Server;
using ZalraVex.Utils;
namespace ZalraVex.Model
{
    public class EventCustomInfo
    {
        public string Email { get; }

        public string Phone { get; }

        public string Address { get; }

        public bool HasLocation { get; }

        public double Latitude { get; }

        public double Longitude { get; }

        public string Place { get; }

        public string Cap { get; }

        public string Region { get; }

        public string Location { get; }

        public WorldLocation? WorldLocation { get; }

        public EventCustomInfo(EventInfoModel model)
        {
            Email = model.email;
            Phone = model.telefono;
            Address = model.indirizzo;
            // HasLocation records whether a position was sent at all. Without one, Latitude and
            // Longitude stay 0 and should not be read as a real position.
            HasLocation = model.posizione != null;
            if (model.posizione != null)
            {
                Latitude = ParseFloat(model.posizione.latitudine);
                Longitude = ParseFloat(model.posizione.longitudine);
            }
            Place = model.comune;
            Cap = model.cap;
            Region = model.regione;
            Location = model.luogo;
            // A world location is resolved only when nation or continent is non-empty. Otherwise
            // it stays null, so ClubEvent falls back to the club's.
            if (!string.IsNullOrEmpty(model.nazione) || !string.IsNullOrEmpty(model.continente))
            {
                WorldLocation = SupportMethods.GetWorldLocation(model.nazione, model.continente);
            }
            else 
            {
                WorldLocation = null;
            }
        }

        /// <summary>
        /// Follows the same rules as Club's parser: an optional sign and a dot under the invariant
        /// culture. Anything else, including null, gives 0.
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
    }
}
