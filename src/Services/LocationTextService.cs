namespace DeepCast.Services {
    /// <summary>
    /// Raises LocationChanged with each position, for the form's labels.
    /// </summary>
    class LocationTextService : GeoService {
        public event LocationChangedDelegate LocationChanged;

        public override string Name {
            get { return "Text"; }
        }

        public override void Update() {
            if (LocationChanged != null) {
                LocationChanged(Location);
            }
        }
    }
}
