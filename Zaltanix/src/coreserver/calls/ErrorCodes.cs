namespace zaltanix.coreserver.calls {
    /// <summary>
    /// Codes given to the error callbacks of the chest and spin systems.
    /// </summary>
    public static class ErrorCodes {
        public const int ResultCallError = 1;

        public const int ChestsInvalidInstanceId = 100;
        public const int ChestsInvalidState = 101;
        public const int ChestsInvalidTime = 102;
        public const int ChestsNotEnoughResources = 103;

        public const int SpinNotFound = 200;
        public const int SpinNotActive = 201;
        public const int SpinInvalidDate = 202;
        public const int SpinNotEnoughResources = 203;
    }
}
