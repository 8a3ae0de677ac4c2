namespace zaltanix.coreserver.calls.gachas {
    /// <summary>
    /// One prize as the server answers it: resource prizes give the resource id in json and the
    /// amount in value; character prizes give the prefab path in json.
    /// </summary>
    public class GachaPrizesModel {
        public GachaType Type;
        public string json;
        public int value;
        public string[] items_created = new string[0];
        public string[] characters_created = new string[0];
    }
}
