// Stand-in for the Google Play Games sign-in service: nobody is signed in, so achievement
// progress is refused.
using System;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public static void Activate()
        {
        }

        public void IncrementAchievement(string achievementId, int steps, Action<bool> callback)
        {
            if (callback != null)
            {
                callback(false);
            }
        }
    }
}
