/*
 * Video quality levels from SD to FullHD. Unknown is -1.
 */
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum VideoQualityLevel : int
    {
        Unknown = -1,
        SD = 0,
        HD = 1,
        XHD = 2,
        FullHD = 3
    }
}
