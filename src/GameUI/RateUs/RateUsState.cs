/*
 * Rate-us answers; None is 0, so a default state holds no answer.
 */
namespace GameUI.RateUs {
    public enum RateUsState {
        None = 0,
        No = 1,
        Later = 2,
        Yes = 3,
    }
}
