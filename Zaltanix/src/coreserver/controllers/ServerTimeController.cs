using System;
using UnityEngine;
using Zaltanix.Messaging;
using Zenject;

namespace zaltanix.coreserver.controllers {
    /// <summary>
    /// Server clock on the client: the UTC second it woke up, advanced by game time. Announces
    /// each new second on the message bus.
    /// </summary>
    public class ServerTimeController : MonoBehaviour {
        public class SecondElapsedEvent : IMessageBusEvent {
        }

        [Inject]
        IMessageBus _messageBus;

        DateTime _start;
        float _startTime;
        int _lastTimestamp;

        void Awake() {
            var now = DateTime.UtcNow;
            _start = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            _startTime = Time.time;
            _lastTimestamp = GetServerTimestamp();
        }

        void Update() {
            var timestamp = GetServerTimestamp();
            if (timestamp != _lastTimestamp) {
                _lastTimestamp = timestamp;
                _messageBus.Notify(new SecondElapsedEvent());
            }
        }

        public DateTime GetServerTime() {
            return _start.AddSeconds(Time.time - _startTime);
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 UTC.
        /// </summary>
        public int GetServerTimestamp() {
            return (int)Math.Floor((GetServerTime() - DateTime.UnixEpoch).TotalSeconds);
        }
    }
}
