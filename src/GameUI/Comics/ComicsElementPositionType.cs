/*
 * Screen positions for comics elements, numbered 0 to 4 with Center last.
 */
namespace GameUI.Comics {
    public enum ComicsElementPositionType {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        Center = 4,
    }
}
