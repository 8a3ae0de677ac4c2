/*
 * Chat configuration asset created from the "Zaltanix/Chat Settings" menu. Each serialized field
 * has a read-only property, so code using the settings can read values but cannot change them.
 * Only the asset inspector or a subclass can set them. DIChatInstaller binds one instance as a
 * single.
 */
using UnityEngine;

namespace zaltanix.core.game.chat {
    [CreateAssetMenu(fileName = "ChatSettings", menuName = "Zaltanix/Chat Settings")]
    public class ChatSettings : ScriptableObject {
        [SerializeField]
        protected string _appId = "YOUR_CHAT_APP_ID";

        [SerializeField]
        protected string _protocolVersion = string.Empty;

        /// <summary>
        /// Defaults for a newly created asset: message length 140, reconnect time 1, reconnect
        /// timeout 60.
        /// </summary>
        [SerializeField]
        protected int _maxMessageLength = 140;

        [SerializeField]
        protected int _reconnectTime = 1;

        [SerializeField]
        protected int _reconnectTimeout = 60;

        [SerializeField]
        protected string _clanChannelSuffix = "chat_channel_";

        public string AppId {
            get {
                return _appId;
            }
        }

        public string ProtocolVersion {
            get {
                return _protocolVersion;
            }
        }

        public int MaxMessageLength {
            get {
                return _maxMessageLength;
            }
        }

        public int ReconnectTime {
            get {
                return _reconnectTime;
            }
        }

        public int ReconnectTimeout {
            get {
                return _reconnectTimeout;
            }
        }

        public string ClanChannelSuffix {
            get {
                return _clanChannelSuffix;
            }
        }
    }
}
