/*
 * Callback signatures for a new location and a new map image address.
 */
namespace DeepCast.Services {
    using DeepCast.Location;

    internal delegate void LocationChangedDelegate(GeoLocation location);
    internal delegate void MapImageChangedDelegate(string mapUrl);
}
