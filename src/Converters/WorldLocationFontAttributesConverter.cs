using System.Globalization;
using ZalraVex.Model;

namespace ZalraVex.Converters;

/// <summary>
/// Bold for the area given as parameter when it is the selected one.
/// </summary>
public class WorldLocationFontAttributesConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (WorldLocation)value == (WorldLocation)parameter ? FontAttributes.Bold : FontAttributes.None;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
