using System;
using R3;

namespace zaltanix.corebase.user {
    /// <summary>
    /// Answers questions about the local user from its model; the game says what its level is.
    /// </summary>
    public abstract class UserController {
        public UserView View { get; private set; }

        protected UserController(UserModel model) {
            View = new UserView(model);
        }

        public string GetNick() {
            return View.Model.nick.Value;
        }

        public int GetElo() {
            return View.Model.elo.Value;
        }

        public int GetResourceAmount(string resourceId) {
            return View.Model.GetResource(resourceId).Value;
        }

        public void SetResourceAmount(string resourceId, int amount) {
            View.Model.GetResource(resourceId).Value = amount;
        }

        /// <summary>
        /// Calls onValue with the local resource amount now and on every change until disposed.
        /// Resource amounts are ints, so T other than int throws InvalidCastException.
        /// </summary>
        public IDisposable SubscribeLocal<T>(string key, Action<T> onValue) {
            return ((Observable<T>)(object)View.Model.GetResource(key)).Subscribe(onValue);
        }

        public abstract int GetUserCurrentLevel();
    }
}
