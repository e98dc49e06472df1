/*
 * Runs challenge mode on top of StageManager. It loads one challenge stage from StageLibrary,
 * shows coins and elapsed time while playing, and ends with the win or lose screen. newStage
 * decides whether LoadStage fetches fresh data (after StartStage) or keeps the existing stageData
 * after its Reset (after OnRetryStage). On losing, the coin count goes to board 1, and the saved
 * HIGH_SCORE and HIGH_TIMER are raised when beaten.
 */
using UnityEngine;
using System.Collections;
using TeltaNix.Bridge;
using TeltaNix.Utils;
using UnityEngine.UI;

namespace TeltaNix.Manager
{

	public class ChallengeStageManager : StageManager
	{
		public Text highscoreText;
		public Text timerText;
		public Text playingTitleText;
		public Text playingTimerText;
		public Text finalScoreText;
		public Text finalTimerText;
		public GameObject scoreRecord;
		public GameObject timerRecord;
		/// <summary>
		/// True after StartStage, false after OnRetryStage; LoadStage replaces stageData only while
		/// it is true.
		/// </summary>
		private bool newStage;
		private Stage stageData;

		public override void StartStage(int stage)
		{
			// Set before base.StartStage runs, so it already holds for any LoadStage call made
			// from there.
			newStage = true;

			// start
			base.StartStage(stage);
		}

		public override void OnRetryStage()
		{
			// reset data
			newStage = false;
			stageData.Reset();

			base.OnRetryStage();
		}

		protected override IEnumerator StagePlaying()
		{
			// The road moves only while the stage is not paused.
			paused = false;
			uiManager.Playbtn();

			// ok, on-going stage
			while (stageData.cleared == false)
			{
				if(stageData != null)
				{
					playingTitleText.text = stageData.coinCollected.ToString();
					playingTimerText.text = ((int)(stageData.timePassed / 60)).ToString("D2") + ":" + ((int)(stageData.timePassed % 60)).ToString("D2");
				}
				yield return null;
			}
			yield return null;
		}

		protected override IEnumerator StageEnding()
		{
            Debug.Log("[StageEnding] challengestagemanager.");
			// A null stageData, or gameOver being set, leads to the losing screen.
			if(stageData != null && (stageData.gameOver == false))
			{
				// save result
				ShowStageWinning();
			}
			else
			{
				// it's all gone !!!
				ShowStageLosing();
			}

			// wait for a while
			yield return null;
		}

		protected override void LoadStage()
		{
			if(newStage && StageLibrary.instance != null)
			{
				stageData = StageLibrary.instance.LoadChallengeStage();
				if(stageData == null)
				{
					// No challenge stage came back, so the player is taken out of the stage.
					OnLeaveStage(); // ERROR CASE!!!
				}
			}
		}

		protected override void ShowStageInfo()
		{
			base.ShowStageInfo();

			// load records
			if(PlayerPrefsManager.instance != null)
			{
				// score
				highscoreText.text = PlayerPrefsManager.instance.GetInt("HIGH_SCORE", 0).ToString();
				// time
				int seconds = PlayerPrefsManager.instance.GetInt("HIGH_TIMER", 0);
				// HIGH_TIMER holds whole seconds, e.g. 125 shows 02:05.
				timerText.text = (seconds / 60).ToString("D2") + ":" + (seconds % 60).ToString("D2");
			}
		}

		protected override void ShowStageLosing()
		{
			base.ShowStageLosing();

			// show results
			finalScoreText.text = stageData.coinCollected.ToString();
			finalTimerText.text = ((int)(stageData.timePassed / 60)).ToString("D2") + ":" + ((int)(stageData.timePassed % 60)).ToString("D2");

			// submit score to platform
			if(GameServicesManager.instance != null)
			{
				GameServicesManager.instance.SubmitScore(stageData.coinCollected, 1);
			}

            // calculate new record
            if (PlayerPrefsManager.instance != null)
            {
                int highScore = PlayerPrefsManager.instance.GetInt("HIGH_SCORE", 0);
                int highTimer = PlayerPrefsManager.instance.GetInt("HIGH_TIMER", 0);
                // Each record flag shows only when that record is beaten, and only then is the new
                // value saved.
                if (highScore < stageData.coinCollected)
                {
                    scoreRecord.SetActive(true);
                    PlayerPrefsManager.instance.SetInt("HIGH_SCORE", stageData.coinCollected);
                }
                else
                {
                    scoreRecord.SetActive(false);
                }
                if (highTimer < stageData.timePassed)
                {
                    timerRecord.SetActive(true);
                    // Only the whole seconds of timePassed are stored.
                    PlayerPrefsManager.instance.SetInt("HIGH_TIMER", (int)stageData.timePassed);
                }
                else
                {
                    timerRecord.SetActive(false);
                }
            }
		}

	} // end of class

} // end of namespace
