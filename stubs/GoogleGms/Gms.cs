// Stand-in for the Google Play services Java bindings (Com.Google.Android.Gms; Android not present): plain types that src/'s interfaces name.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status { }

    public class PendingResult<R> { }

    public class GoogleApiClient { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject { }
}
