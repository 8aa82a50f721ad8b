using ZalraVex.Model;
using static ZalraVex.Model.User;
using ZalraVex.Preferences;

namespace ZalraVex.Utils;

/// <summary>
/// Classe di supporto per la gestione delle distanze in Km
/// </summary>
public static class DistanceUtils
{
    /// <summary>
    /// Ottieni la distanza in Km dalla posizione dell'utente
    /// </summary>
    /// <param name="destLocation"></param>
    /// <returns></returns>
    public static double DistanceKm(Location? destLocation)
    {
        return CalculateDistance(destLocation, DistanceUnits.Kilometers);
    }

    /// <summary>
    /// Ottieni la distanza in miglia dalla posizione dell'utente
    /// </summary>
    /// <param name="destLocation"></param>
    /// <returns></returns>
    public static double DistanceMi(Location? destLocation)
    {
        return CalculateDistance(destLocation, DistanceUnits.Miles);
    }

    private static double CalculateDistance(Location? destLocation, DistanceUnits distUnits)
    {
        Location userLocation = LoggedUser.LastLocation;
        if (userLocation == null)
        {
            // -1 marks an unknown user position; GetDistanceString prints it as "-1.00 km" or
            // "-1.00 mi".
            return -1;
        }
        return userLocation.CalculateDistance(destLocation, distUnits);
    }

    /// <summary>
    /// Restituisci la stringa della distanza in Miglia o Km
    /// </summary>
    /// <param name="destLocation"></param>
    /// <returns></returns>
    public static string GetDistanceString(Location destLocation)
    {
        //Ottieni il metric system
        var metricSystem = PreferencesManager.Instance.MetricSystem ?? BrireliaMetricSystem.AvailableSystems.First();
        // Any system code other than CODE_DECIMAL is shown in miles.
        bool isDecimal = metricSystem.Code == BrireliaMetricSystem.CODE_DECIMAL;
        
        //Posizione corrente?
        double distance = isDecimal ? DistanceKm(destLocation) : DistanceMi(destLocation);
        string sys = isDecimal ? "km" : "mi";
        // Always two decimals in the current culture, e.g. 3.456 km becomes "3.46 km" (or "3,46
        // km" with a comma culture).
        return distance.ToString("0.00") + " " + sys;
    }
}
