/*
 * Message bus event for received chat, carrying a channel name, sender ids and messages.
 */
using Zaltanix.Messaging;

namespace zaltanix.core.game.chat.events {
    public struct ChatMessageReceivedEvent : IMessageBusEvent {
        private string _channelName;

        private string[] _senders;

        private IChatMessage[] _messages;

        public ChatMessageReceivedEvent(string channelName, string[] senders, IChatMessage[] messages) {
            _channelName = channelName;
            _senders     = senders;
            _messages    = messages;
        }

        public string ChannelName {
            get {
                return _channelName;
            }
        }

        /// <summary>
        /// The sender and message arrays are handed out by reference, so every receiver shares the
        /// publisher's arrays. On a default-constructed event all three values are null.
        /// </summary>
        public string[] Senders {
            get {
                return _senders;
            }
        }

        public IChatMessage[] Messages {
            get {
                return _messages;
            }
        }
    }
}
