namespace zaltanix.buildings {
    /// <summary>
    /// A player's building joined with its template.
    /// </summary>
    public class Building {
        public BuildingStaticModel Template { get; private set; }
        public BuildingDynamicModel Data { get; private set; }

        public void Init(BuildingStaticModel template, BuildingDynamicModel data) {
            Template = template;
            Data = data;
        }
    }
}
