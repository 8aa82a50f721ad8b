// Stand-in for the Microsoft.Maui.Controls.Maps package, which the NuGet registry here doesn't serve.
// Only the members the app calls. The map keeps its pins and the region it shows; drawing it is the
// renderer's work, which the host does.
using System.Collections.ObjectModel;

namespace Microsoft.Maui.Controls.Maps
{
    public enum PinType
    {
        Generic,
        Place
    }

    public class Pin : Element
    {
        public string Label { get; set; }

        public Location Location { get; set; }

        public PinType Type { get; set; }
    }

    public class MapClickedEventArgs(Location location) : EventArgs
    {
        public Location Location { get; } = location;
    }

    public class Map : View
    {
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public Microsoft.Maui.Maps.MapSpan VisibleRegion { get; private set; }

        public event EventHandler<MapClickedEventArgs> MapClicked;

        public void MoveToRegion(Microsoft.Maui.Maps.MapSpan mapSpan) => VisibleRegion = mapSpan;

        /// <summary>
        /// A tap of the finger on the map at the given place.
        /// </summary>
        public void Clicked(Location location) => MapClicked?.Invoke(this, new MapClickedEventArgs(location));
    }
}

namespace Microsoft.Maui.Maps
{
    public readonly struct Distance
    {
        private Distance(double kilometers)
        {
            Kilometers = kilometers;
        }

        public double Kilometers { get; }

        public static Distance FromKilometers(double kilometers) => new(kilometers);
    }

    /// <summary>
    /// A region of the map: its centre and its height and width in degrees.
    /// </summary>
    public class MapSpan(Location center, double latitudeDegrees, double longitudeDegrees)
    {
        private const double EarthRadiusKm = 6371;

        public Location Center { get; } = center;

        public double LatitudeDegrees { get; } = latitudeDegrees;

        public double LongitudeDegrees { get; } = longitudeDegrees;

        public static MapSpan FromCenterAndRadius(Location center, Distance radius)
        {
            double latitudeDegrees = radius.Kilometers / EarthRadiusKm * 180 / Math.PI;
            double longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180);
            return new MapSpan(center, 2 * latitudeDegrees, 2 * longitudeDegrees);
        }
    }
}
