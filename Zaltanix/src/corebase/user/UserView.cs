namespace zaltanix.corebase.user {
    /// <summary>
    /// The user as the UserController shows it.
    /// </summary>
    public class UserView {
        public UserModel Model { get; private set; }

        public UserView(UserModel model) {
            Model = model;
        }
    }
}
