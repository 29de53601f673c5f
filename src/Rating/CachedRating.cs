/*
 * Holds one rating type's fetched entries along with the time they were cached.
 */
using System;
using UnityEngine;

namespace Rating
{
    public class CachedRating
    {
        public RatingType RType;
        public DateTime CacheTime;
        public GetRatingInfo[] RatingInfo;
    }
}
