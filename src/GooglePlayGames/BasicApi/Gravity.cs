/*
 * Popup placement for SetGravityForPopups; the values equal the Android Gravity constants.
 */
namespace GooglePlayGames.BasicApi {
    public enum Gravity : int {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1,
    }
}
