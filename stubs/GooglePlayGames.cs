// Stand-in for the Play Games plug-in (sign-in and leaderboards), which can't run here: it holds no
// settings and only logs that the platform is active. Sign-in and scores go through the stand-in
// of UnityEngine.Social.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequireGooglePlus() => this;

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public static class PlayGamesPlatform
    {
        public static bool DebugLogEnabled;

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration)
        {
        }

        public static void Activate()
        {
            if (DebugLogEnabled)
            {
                UnityEngine.Debug.Log("Play Games: platform active (stand-in)");
            }
        }
    }
}
