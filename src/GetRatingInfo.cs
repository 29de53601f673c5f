using System;

/// <summary>
/// One leaderboard entry as the rating server sends it; scoreType holds a Rating.RatingType value.
/// </summary>
[Serializable]
public class GetRatingInfo
{
    public int level;
    public string userName;
    public int scoreType;
    public int score;
}
