/*
 * Signs in to the game services at Start and uses one leaderboard id for the best score.
 */
using Services;
using UnityEngine;

namespace QuadaNex
{
    /// <summary>
    /// Sign-in and the best-score leaderboard.
    /// </summary>
    public class SocialController : MonoSingleton<SocialController>
    {
        [SerializeField] private string _leaderboard = "best_score";

        private void Start()
        {
            GameServices.SignIn();
        }

        public void SubmitScore(int score)
        {
            // A score reported while signed out is not sent.
            if (GameServices.SignedIn)
            {
                GameServices.ReportScore(score, _leaderboard);
            }
        }

        public void ShowLeaderboard()
        {
            // Sign-in is tried again before the leaderboard is shown.
            if (!GameServices.SignedIn)
            {
                GameServices.SignIn();
            }
            GameServices.ShowLeaderboard(_leaderboard);
        }
    }
}
