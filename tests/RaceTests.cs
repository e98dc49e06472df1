/*
 * Plays endless rounds started with no mode and checks the winning panel, pausing, award payment
 * and the saved best distance. Game is a shortcut to GameManager.instance, whose current distance,
 * coins and player are compared with the panel texts. Expected balances count from 500, the amount
 * the tests assume before any award.
 */
using UnityEngine;
using TeltaNix.Bridge;
using TeltaNix.Currency;
using TeltaNix.Manager;
using Xunit;

namespace Tests
{
    public class RaceTests : GameTest
    {
        private static GameManager Game
        {
            get { return GameManager.instance; }
        }

        [Fact]
        public void ARoundEndsOnTheWinningPanelWithItsFigures()
        {
            Start();
            Tap("Play");
            Wait(1);
            Assert.True(Shows("Info panel"));
            Tap("Go");
            // Collects ten coins, then hits obstacle cars until the player's hit points reach 0.
            Drive("Coin", 10);
            Drive("Obstacle car", 300);
            Wait(1.5f);

            StageManager stage = Game.stageManager;
            Assert.True(Shows("Winning panel"));
            Assert.Equal(0, Game.currentPlayer.hitPoint);
            Assert.True(Game.currentCoinsEarned > 0 && Game.currentDistance > 100);
            Assert.Equal(Game.currentCoinsEarned.ToString(), stage.winningCoinText.text);
            Assert.Equal(Game.currentDistance.ToString("F2") + "m", stage.winningDistanceText.text);
            // The award is coins plus whole tens of metres: 25 coins over 123.45 m gives 25 + 12 =
            // 37.
            Assert.Equal((Game.currentCoinsEarned + (int)(Game.currentDistance / 10)).ToString(), stage.winningAwardText.text);
            Assert.Equal(Game.currentDistance, PlayerPrefs.GetFloat("FURTHEST_DISTANCE_KEY"));
            // Both screenshot images carry a sprite sized 1080x1920.
            Assert.Equal("sprite 1080x1920", stage.screenshotLeft.sprite.name);
            Assert.Equal("sprite 1080x1920", stage.screenshotRight.sprite.name);
            Assert.False(Shows("[Pause]"));

            GameServicesManager.instance.ShowLeaderboard(0);
            // The leaderboard holds the distance in hundredths, truncated: 123.45 m becomes 12345.
            Assert.Contains("[GameServices] leaderboard 0 best " + (int)(Game.currentDistance * 100), Host.log);
        }

        [Fact]
        public void APausedRoundStandsStillUntilResumed()
        {
            Start();
            Tap("Play");
            Wait(1);
            Tap("Go");
            Wait(2);
            Tap("Pause");
            // The distance read just after Pause must be unchanged three seconds later.
            float distance = Game.currentDistance;
            Wait(3);
            Assert.True(Shows("Pause panel"));
            Assert.Equal(distance, Game.currentDistance);

            Tap("Resume");
            Wait(1);
            Assert.False(Shows("Pause panel"));
            // After one second of resumed play, the distance must have grown by more than 5.
            Assert.True(Game.currentDistance > distance + 5);
        }

        [Fact]
        public void NextPaysTheAwardAndStartsAFreshRoundThatKeepsTheBestDistance()
        {
            Start();
            PlayRound();
            int award = int.Parse(Game.stageManager.winningAwardText.text);
            float best = Game.currentDistance;

            // Next pays the award and resets to a fresh round at 0 m with 3 hit points.
            Tap("Next");
            Wait(1.5f);
            Assert.Equal(500 + award, CurrencyManager.instance.balance);
            Assert.True(Shows("Info panel"));
            Assert.Equal(0, Game.currentDistance);
            Assert.Equal(3, Game.currentPlayer.hitPoint);

            Tap("Go");
            Wait(0.1f);
            // The playing screen shows the previous round's distance as best, and the saved best
            // is the larger of the two rounds.
            Assert.Equal(best.ToString("F2") + "m", Game.stageManager.playingBestDistanceText.text);
            Drive("Obstacle car", 300);
            Wait(1.5f);
            Assert.Equal(System.Math.Max(best, Game.currentDistance), PlayerPrefs.GetFloat("FURTHEST_DISTANCE_KEY"));
        }

        [Fact]
        public void DoubleRewardPaysTwiceOnlyForAVideoWatchedToTheEnd()
        {
            Start();
            PlayRound();
            int award = int.Parse(Game.stageManager.winningAwardText.text);
            // Double pays twice the award after a video watched to the end and opens a new round.
            Tap("Double");
            Wait(1.5f);
            Assert.Equal(500 + 2 * award, CurrencyManager.instance.balance);

            Tap("Go");
            Drive("Obstacle car", 300);
            Wait(1.5f);
            // With the video closed early, Double pays nothing more but still returns to the info
            // panel.
            BridgeManager.instance.GetComponent<AdsManager>().closeVideoEarly = true;
            Tap("Double");
            Wait(1.5f);
            Assert.Equal(500 + 2 * award, CurrencyManager.instance.balance);
            Assert.True(Shows("Info panel"));
        }

        [Fact]
        public void LeavingAfterARoundPaysItsAwardAndLeavingMidRoundPaysNothing()
        {
            Start();
            PlayRound();
            int award = int.Parse(Game.stageManager.winningAwardText.text);
            Tap("Leave");
            Wait(1.5f);
            Assert.Equal(500 + award, CurrencyManager.instance.balance);
            Assert.True(Shows("Main panel"));

            Tap("Play");
            Wait(1);
            Tap("Go");
            Wait(5);
            // Leaving from pause pays nothing and restores time scale 1, and the next round starts
            // at 0 m.
            Tap("Pause");
            Tap("Leave");
            Wait(1.5f);
            Assert.Equal(500 + award, CurrencyManager.instance.balance);
            Assert.True(Shows("Main panel"));
            Assert.Equal(1, Time.timeScale);

            Tap("Play");
            Wait(1);
            Assert.Equal(0, Game.currentDistance);
        }
    }
}
