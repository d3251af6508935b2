/*
 * Holds the four integer identifiers of a cell tower, used for location lookups.
 */
namespace DeepCast.Location {
    class CellTower {
        public int TowerId { get; set; }
        public int LocationAreaCode { get; set; }
        public int MobileCountryCode { get; set; }
        public int MobileNetworkCode { get; set; }
    }
}
