// Stand-in for Android.Locations.Location.
namespace Android.Locations
{
    public class Location
    {
    }
}
