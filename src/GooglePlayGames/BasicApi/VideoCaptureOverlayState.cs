/*
 * Overlay states reported to CaptureOverlayStateListener. Unknown is -1, and the rest run from 1
 * to 4.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{

    public enum VideoCaptureOverlayState : int
    {
        Unknown = -1,
        Shown = 1,    // The Video Overlay is shown.
        Started = 2,    // The capture has started.
        Stopped = 3,    // The capture has stopped.
        Dismissed = 4    // The Video Overlay is dismissed.
    }
}
