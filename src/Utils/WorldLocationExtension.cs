using ZalraVex.Model;

namespace ZalraVex.Utils;

/// <summary>
/// Classe per l'estensione del tipo  <code>WorldLocation</code>
/// </summary>
public static class WorldLocationExtension
{
    /// <summary>
    /// Metodo per assegnare a <code>WorldLocation</code> il corrispondente int
    /// </summary>
    /// <param name="location">Posizione</param>
    /// <returns>Int della posizione</returns>
    public static int ToIntValue(this WorldLocation location)
    {
        // Italy and any unlisted value map to 0, Europe to 1 and World to 2, so a larger number
        // means a wider region.
        return location switch
        {
            WorldLocation.World => 2,
            WorldLocation.Europe => 1,
            _ => 0,
        };
    }
}
