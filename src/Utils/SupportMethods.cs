using ZalraVex.Model;

namespace ZalraVex.Utils;

/// <summary>
/// Classe contenente metodi di supporto
/// </summary>
public static class SupportMethods
{

	#region CODE

	/// <summary>
	/// Trasforma nazione e continente in <code>WorldLocation</code> <para/>
    /// Se la nazione è IT restituisci Italy
	/// </summary>
	/// <param name="nation">Nazionalità</param>
	/// <param name="continent">Continente</param>
	/// <returns>Location del mondo</returns>
	public static WorldLocation GetWorldLocation(string nation, string continent)
	{
		// Nation is checked first, so "IT" gives Italy even when the continent is "EU".
		if (nation != null && string.Equals(nation, "it", StringComparison.InvariantCultureIgnoreCase))
		{
			return WorldLocation.Italy;
		}
		if (continent != null && string.Equals(continent, "eu", StringComparison.InvariantCultureIgnoreCase))
		{
			return WorldLocation.Europe;
		}
		// Null or unrecognised codes for both nation and continent fall back to World.
		return WorldLocation.World;
	}

    #endregion
}
