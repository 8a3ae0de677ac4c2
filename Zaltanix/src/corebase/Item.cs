namespace zaltanix.corebase {
    /// <summary>
    /// A player's item joined with its template.
    /// </summary>
    public class Item {
        public ItemStaticModel Template { get; private set; }
        public ItemDynamicModel Data { get; private set; }

        public void Init(ItemStaticModel template, ItemDynamicModel data) {
            Template = template;
            Data = data;
        }
    }
}
