namespace Rating
{
    /// <summary>
    /// Leaderboard categories; the numbers travel as GetRatingInfo.scoreType, and SURVIVAL (2) is
    /// shown as time.
    /// </summary>
    public enum RatingType
    {
        VIP = 1,
        SURVIVAL = 2,
        RESOURCE = 3,
        HUNTERS = 4
    }
}
