namespace zaltanix.coreserver {
    /// <summary>
    /// Where the game server is and the session the calls send.
    /// </summary>
    public class CoreServerSettings {
        /// <summary>
        /// Base address; a call's command path is appended to it.
        /// </summary>
        public string url;
        public string session;
    }
}
