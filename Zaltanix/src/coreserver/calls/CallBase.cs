using System;
using System.Collections.Generic;
using System.Globalization;
using Zaltanix.Core.Game.Server.Engine;
using zaltanix.coreserver.controllers;
using Zenject;

namespace zaltanix.coreserver.calls {
    /// <summary>
    /// A request to the game server: a command path and its parameters. The engine fills the
    /// subclass's public fields from the JSON answer, then runs the ok or the fail action.
    /// </summary>
    public abstract class CallBase {
        protected string command;

        [Inject]
        protected ServerTimeController _serverTimeController;

        [Inject]
        WebCallJsonEngine _engine;

        readonly Dictionary<string, string> _parameters = new Dictionary<string, string>();

        /// <summary>
        /// A name given again replaces the earlier value.
        /// </summary>
        protected void AddParameter<T>(string name, T value) {
            _parameters[name] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public virtual void Call(Action<CallBase> onSuccess = null, Action<CallBase> onFailure = null) {
            _engine.Send(this, command, _parameters, onSuccess, onFailure);
        }
    }
}
