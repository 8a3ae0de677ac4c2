namespace zaltanix.coreserver.calls.gachas {
    /// <summary>
    /// Kind of a server prize; the server sends it by name in "Type".
    /// </summary>
    public enum GachaType {
        RESOURCES,
        ITEMS,
        CHARACTERS
    }
}
