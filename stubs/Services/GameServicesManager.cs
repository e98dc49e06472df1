// Stand-in for the game-services SDK (sign-in and leaderboards, a service that is not
// rebuilt): a local player signs in, each leaderboard keeps its best score.
using System.Collections.Generic;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Bridge
{
    public class GameServicesManager : Singleton<GameServicesManager>
    {
        private readonly Dictionary<int, int> bestScores = new Dictionary<int, int>();

        public void Initialize()
        {
            Debug.Log("[GameServices] local player signed in");
        }

        public void SubmitScore(int score, int leaderboard)
        {
            int best;
            if (!bestScores.TryGetValue(leaderboard, out best) || score > best)
            {
                bestScores[leaderboard] = score;
            }
        }

        public void ShowLeaderboard(int leaderboard)
        {
            int best;
            bestScores.TryGetValue(leaderboard, out best);
            Debug.Log("[GameServices] leaderboard " + leaderboard + " best " + best);
        }
    }
}
