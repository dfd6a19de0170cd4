// Bare declarations of the Google Play services Java types that the Play Games plugin's Android
// bindings under src/game/Assets/GooglePlayGames/Android name. Nothing here calls them.
namespace Com.Google.Android.Gms.Common.Api
{
    public class Status
    {
    }

    public class PendingResult<R>
    {
    }

    public class GoogleApiClient
    {
    }
}

namespace Com.Google.Android.Gms.Games.Stats
{
    public class Stats_LoadPlayerStatsResultObject
    {
    }
}
