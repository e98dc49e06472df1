/*
 * Story-mode variant of StageManager that plays numbered stages loaded from StageLibrary, each
 * with three targets. It shows stageData's coins and elapsed time in the HUD, ends play when the
 * stage data reports it cleared, and then shows either the winning panel with one star per met
 * target or the losing panel, depending on stageData.gameOver. Its StageEnding never sets
 * stageAward, so the award stays at -1 and the base follow-up coroutines pay nothing.
 */
using UnityEngine;
using TeltaNix.Bridge;
using UnityEngine.UI;
using System.Collections;
using TeltaNix.Utils;
using System.Collections.Generic;
using TeltaNix.Localization;
using TeltaNix.DiffuseX;

namespace TeltaNix.Manager
{
    public class StoryStageManager : StageManager
    {
        public Text stageTitle;
        public Text[] targetTexts;

        public Text playingTitleText;
        public Text playingTimerText;

        public GameObject[] winningStars;
        public Text[] winningTargetTexts;

        public Text[] losingTargetTexts;

        /// <summary>
        /// Replaced by each LoadStage; the info, winning and losing panels all read its three
        /// targets.
        /// </summary>
        private Stage stageData;

        /// <summary>
        /// Counts winning stages since this manager was last enabled.
        /// </summary>
        int chainStage;

        protected override void OnEnable()
        {
            base.OnEnable();

            chainStage = 0;
        }

        protected override IEnumerator StagePlaying()
        {
            // The road moves only while the stage is not paused.
            paused = false;
            uiManager.Playbtn();

            // Play ends when stageData marks the stage cleared, not on GameManager's game-over
            // flag as in the base class.
            while (!stageData.cleared) 
            {
                if (stageData != null)
                {
                    playingTitleText.text = stageData.coinCollected.ToString();
                    // Elapsed seconds shown as mm:ss, so 125.4 s gives 02:05.
                    playingTimerText.text = ((int)(stageData.timePassed / 60)).ToString("D2") + ":" + ((int)(stageData.timePassed % 60)).ToString("D2");
                }

                yield return null;
            }

            yield return null;
        }

        protected override IEnumerator StageEnding()
        {
            // A cleared stage counts as won unless stageData reports game over.
            if (stageData != null && !stageData.gameOver)
            {
                ShowStageWinning();

                // The post-increment compares the old count, so the like-us prompt comes once, on
                // the sixth win since enabling.
                if (chainStage++ == 5 && DiffuseManager.instance != null)
                {
                    yield return new WaitForSeconds(1.0f);
                    DiffuseManager.instance.ShowLikeUs(true);
                }
            }
            else
            {
                ShowStageLosing();
            }

            yield return null;
        }

        protected override void LoadStage()
        {
            if (StageLibrary.instance != null)
            {
                stageData = StageLibrary.instance.LoadStoryStage(stage);

                // A null result leaves the stage through OnLeaveStage.
                if (stageData == null) OnLeaveStage();
            }
        }

        protected override void ShowStageInfo()
        {
            base.ShowStageInfo();

            // The localized STAGE text is used as a format pattern with the stage number as its
            // argument.
            stageTitle.text = string.Format(LocalizationManager.instance.GetLocalizedValue("STAGE"), stage);

            for (int i = 0; i < 3; i++)
            {
                targetTexts[i].text = stageData.GetTarget(i);
            }
        }

        protected override void ShowStageWinning()
        {
            base.ShowStageWinning();

            // One star per target met: targets 0 and 2 met gives 2 stars.
            int targetsSatisfied = 0;

            for (int i = 0; i < 3; i++)
            {
                winningTargetTexts[i].text = stageData.GetTarget(i);

                Outline outline = winningTargetTexts[i].GetComponent<Outline>();

                // Met targets get white, half-transparent text with an outline; unmet ones are
                // grey with the outline off.
                if (stageData.IsTargetDone(i))
                {
                    winningTargetTexts[i].color = new Color(1, 1, 1, 0.5f);
                    outline.enabled = true;
                    targetsSatisfied++;
                }
                else
                {
                    winningTargetTexts[i].color = new Color(0.69f, 0.69f, 0.69f, 0.5f);
                    outline.enabled = false;
                }
            }

            if (CategoryLibrary.instance != null)
            {
                // The number of targets met is reported for this stage number.
                CategoryLibrary.instance.UpdateProgress(stage, targetsSatisfied);
            }

            // Stars up to the count are turned on and the rest off, so a replay that meets fewer
            // targets shows fewer stars.
            for (int i = 0; i < targetsSatisfied; i++)
            {
                winningStars[i].SetActive(true);
            }

            for (int i = targetsSatisfied; i < 3; i++)
            {
                winningStars[i].SetActive(false);
            }
        }

        protected override void ShowStageLosing()
        {
            base.ShowStageLosing();

            for (int i = 0; i < 3; i++)
            {
                losingTargetTexts[i].text = stageData.GetTarget(i);
            }
        }
    }
}
