// Stand-in for the rewarded video ad service (no ad network here): no ad is ever shown.
using System;

namespace zaltanix.video {
    public class VideoAdSystem {
        /// <summary>
        /// Answers at once that the video was not viewed, so no reward is granted.
        /// </summary>
        public void ShowVideo(string placement, Action<bool> onFinished) {
            onFinished(false);
        }
    }
}
