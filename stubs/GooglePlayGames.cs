// Stand-in for Google Play Games (GooglePlayGames), a sign-in and leaderboard service that cannot
// be reached here. Activating it lets Social's sign-in succeed; the boards live in Social.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static void Activate()
        {
            UnityEngine.Social.platformActive = true;
        }
    }
}
