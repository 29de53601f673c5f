using System;

namespace GooglePlayGames
{
    //
    // Normalized callback for calls to ISocialPlatform.ReportProgress.
    //
    internal delegate void ReportProgress(string id, double progress,
        Action<bool> callback);
}
