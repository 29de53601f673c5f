/*
 * Three helper UI anchor positions; TopCenter is 0 and so the default.
 */
namespace GameUI.Helper {
    public enum HelperUIPositionType {
        TopCenter = 0,
        BottomLeft = 1,
        TopLeft = 2,
    }
}
