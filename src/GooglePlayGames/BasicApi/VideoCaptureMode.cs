/*
 * Capture target: file or stream. Unknown is -1.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{

    public enum VideoCaptureMode : int
    {
        Unknown = -1,
        File = 0,
        Stream = 1
    }
}
