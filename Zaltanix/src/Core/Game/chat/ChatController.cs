using System;
using UnityEngine;

namespace zaltanix.core.game.chat {
    /// <summary>
    /// Scene object owning the chat session; Dispose ends it and stops the component.
    /// </summary>
    public class ChatController : MonoBehaviour, IDisposable {
        public void Dispose() {
            enabled = false;
        }
    }
}
