/*
 * A runnable source that reports its latest geographic position.
 */
namespace DeepCast.Location {
    interface ILocationProvider : IRunnable {
        GeoLocation CurrentLocation { get; }
    }
}
