using System.Globalization;
using ZalraVex.Model;
using ZalraVex.Utils;

namespace ZalraVex.Converters;

/// <summary>
/// The selected colour for the area given as parameter when it is the selected one, else the
/// unselected colour.
/// </summary>
public class WorldLocationSelectedConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return ColorsManager.GetColor((WorldLocation)value == (WorldLocation)parameter ? "ColorTabSelected" : "ColorGray");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
