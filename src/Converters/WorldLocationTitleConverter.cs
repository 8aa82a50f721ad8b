/*
 * Turns a WorldLocation value into its title text in the current language, for one-way bindings.
 */
using System.Globalization;
using ZalraVex.Languages;
using ZalraVex.Model;

namespace ZalraVex.Converters;

/// <summary>
/// The title of an area in the current language.
/// </summary>
public class WorldLocationTitleConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Any value other than Italy or Europe, World included, falls to the default arm and gets
        // the World title.
        return (WorldLocation)value switch
        {
            WorldLocation.Italy => Lang.Italy,
            WorldLocation.Europe => Lang.Europe,
            _ => Lang.World
        };
    }

    /// <summary>
    /// Titles can't be mapped back to areas, so a two-way binding on this converter throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
