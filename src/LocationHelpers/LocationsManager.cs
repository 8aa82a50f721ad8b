/*
 * Wraps MAUI geocoding in one static method that looks up placemarks for a coordinate pair and
 * coordinates for an address string, swallowing any exception either lookup throws.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Maps;
using Microsoft.Maui.Devices.Sensors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalraVex.LocationHelpers
{

    public class LocationsManager
    {
        public static async Task GetLocationInfo(double lat, double lon, string address)
        {
            try
            {
                // The reverse lookup is awaited first, so if it throws, the address lookup never
                // runs.
                IEnumerable<Placemark> placemarks = await Geocoding.Default.GetPlacemarksAsync(lat,lon);
                IEnumerable<Location> locations = await Geocoding.Default.GetLocationsAsync(address);

                Placemark placemark = placemarks?.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // Unable to get location
            }

        }
    }

    public class UserLocationManager
    {
        
    }
}
