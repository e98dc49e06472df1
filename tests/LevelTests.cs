/*
 * Drives the story and challenge modes through the level list, stage runs and the stage and
 * category libraries, and checks visible screen lines and saved preferences. Story progress is
 * read and written as the CITY and DESERT preference strings, one digit of stars per stage, so
 * several tests seed these strings before opening the list. OpenCategory and PlayLevel chain the
 * taps and waits that reach a category's level list and play one level. Flags reduces the screen
 * to its Done, Current and Locked markers in display order, so whole pages can be compared at
 * once.
 */
using System.Linq;
using UnityEngine;
using TeltaNix.Bridge;
using TeltaNix.Manager;
using TeltaNix.Utils;
using Xunit;

namespace Tests
{
    public class LevelTests : GameTest
    {
        /// <summary>
        /// Opens the n-th category from the main menu, waiting after each tap so the next screen is
        /// in place before the next tap.
        /// </summary>
        private void OpenCategory(int n)
        {
            Tap("Play");
            Wait(1.5f);
            Tap("Category", n);
            Wait(1);
        }

        /// <summary>
        /// Picks the n-th level on the open page, starts it and passes the target name and 300 to
        /// Drive, so the run ends on whatever panel that object leads to.
        /// </summary>
        private void PlayLevel(int n, string target)
        {
            Tap("Level", n);
            Wait(0.5f);
            Tap("Go");
            Drive(target, 300);
            Wait(0.5f);
        }

        [Fact]
        public void LevelSelectionShowsCategoriesThenLevelsDoneCurrentAndLockedPageByPage()
        {
            Start("story");
            Tap("Play");
            Wait(1.5f);
            Assert.True(Shows("Name: City"));
            Assert.True(Shows("Name: Desert"));
            Tap("Category");
            Wait(1);
            Assert.False(Shows("Category select"));
            // With no saved progress the count is 0. The total of 18 matches six levels, numbered
            // 1 to 6 over two pages, at up to three stars each.
            Assert.True(Shows("Stars: 0/18"));
            // The first page holds four levels, and only level 1 is playable.
            Assert.Equal(new[] { "Current", "Locked", "Locked", "Locked" }, Flags());
            // The raw scene.Tap must report false here, so the locked second level takes no tap.
            Assert.False(scene.Tap("Level", 2));
            Assert.False(Shows("[Prev page]"));

            Tap("Next page");
            Wait(1);
            Assert.True(Shows("Number: 5"));
            Assert.True(Shows("Number: 6"));
            // Page two holds only levels 5 and 6, so it is the last page.
            Assert.False(Shows("[Next page]"));
            Tap("Prev page");
            Wait(1);
            Assert.True(Shows("Number: 1"));
        }

        /// <summary>
        /// Keeps only the trimmed status lines in screen order, so the array lines up with the
        /// level slots of the current page.
        /// </summary>
        private string[] Flags()
        {
            return scene.Screen().Select(line => line.Trim()).Where(line => line == "Done" || line == "Current" || line == "Locked").ToArray();
        }

        [Fact]
        public void TheListOpensOnThePageOfTheCurrentLevelAndWithoutCategoriesOnTheFirst()
        {
            Start("story");
            // The CITY digits sum to 9 (3+2+1+0+3), giving Stars: 9/18. Five stored stages make
            // level 6 current, so the list must open on page two.
            PlayerPrefs.SetString("CITY", "32103");
            PlayerPrefs.SetString("DESERT", "3333");
            // With the category panel off, Play skips category selection and opens the chosen
            // category's list directly.
            CategoryLibrary.instance.showCategoryPanel = false;
            Tap("Play");
            Wait(1.5f);
            Assert.False(Shows("Category select"));
            Assert.True(Shows("Stars: 9/18"));
            Assert.Equal(new[] { "Done", "Current" }, Flags());
            Assert.True(Shows("[Prev page]"));
            Assert.False(Shows("[Next page]"));

            // The list is rebuilt directly for the second category, where the four saved 3s of
            // DESERT mark every level Done on one page.
            GameManager.instance.stageManager.gameObject.SetActive(false);
            CategoryLibrary.instance.ChooseCategory(CategoryLibrary.instance.categories[1]);
            ListManager.instance.ShowList(typeof(ListButton));
            Wait(1);
            Assert.Equal(new[] { "Done", "Done", "Done", "Done" }, Flags());
            Assert.False(Shows("[Next page]"));

            // With all six City stages done, the list opens on page two. Its second button plays
            // stage 6, so level taps count within the page.
            PlayerPrefs.SetString("CITY", "333333");
            CategoryLibrary.instance.ChooseCategory();
            ListManager.instance.ShowList(typeof(ListButton));
            Wait(1);
            Assert.Equal(new[] { "Done", "Done" }, Flags());
            Tap("Level", 2);
            Wait(0.5f);
            Assert.True(Shows("Stage title: Stage 6"));
        }

        [Fact]
        public void AStoryStageWonShowsItsStarsAndSavesThemAndNextPlaysTheStageAfter()
        {
            Start("story");
            OpenCategory(1);
            Tap("Level", 1);
            Wait(0.5f);
            Assert.True(Shows("Stage title: Stage 1"));
            Assert.True(Shows("Target 1: Collect 10 coins"));
            Tap("Go");
            Drive("Coin", 300);
            Wait(0.5f);

            // Story mode runs under StoryStageManager, whose winning stars and target texts are
            // checked directly.
            var story = (StoryStageManager)GameManager.instance.stageManager;
            Assert.True(Shows("Winning panel"));
            // Collecting the coins meets all three targets, so all three stars show, every target
            // text is outlined, and the saved string becomes "3".
            Assert.Equal(3, story.winningStars.Count(star => star.activeSelf));
            Assert.True(story.winningTargetTexts.All(target => target.GetComponent<UnityEngine.UI.Outline>().enabled));
            Assert.Equal("3", PlayerPrefs.GetString("CITY"));

            // Next starts stage 2. Leaving it mid-run from pause must leave one Done stage and 3
            // stars in the list.
            Tap("Next");
            Wait(0.5f);
            Assert.True(Shows("Stage title: Stage 2"));
            Tap("Go");
            Wait(0.1f);
            Tap("Pause");
            Tap("Leave");
            Wait(1.5f);
            OpenCategory(1);
            Assert.Equal(new[] { "Done", "Current", "Locked", "Locked" }, Flags());
            Assert.True(Shows("Stars: 3/18"));
        }

        [Fact]
        public void AWreckedStoryStageShowsOnlyTheLosingPanelAndRetryReplaysItAfterAWatchedVideo()
        {
            Start("story");
            OpenCategory(1);
            PlayLevel(1, "Obstacle car");
            Assert.True(Shows("Losing panel"));
            Assert.False(Shows("Winning panel"));
            Assert.True(Shows("Target 3: Miss no coin"));
            // A wreck with coins missed fails target 3 and saves no stars, so CITY stays empty.
            Assert.True(StageLibrary.instance.stage.coinMissing > 0);
            Assert.Equal("", PlayerPrefs.GetString("CITY"));

            // With the ad video closed early, Retry does not replay: the losing panel stays up and
            // the info panel does not open.
            BridgeManager.instance.GetComponent<AdsManager>().closeVideoEarly = true;
            Tap("Retry");
            Wait(0.5f);
            Assert.True(Shows("Losing panel"));
            Assert.False(Shows("Info panel"));

            // A second Retry reaches the stage 1 info screen again.
            Tap("Retry");
            Wait(0.5f);
            Assert.True(Shows("Stage title: Stage 1"));
        }

        [Fact]
        public void AChallengeRunGetsFasterEndsOnTheLosingPanelAndKeepsItsRecords()
        {
            Start("challenge");
            // The seeded coin record of 2 is low enough for the run to beat, while the time record
            // of 100000 is not reached.
            PlayerPrefs.SetInt("HIGH_SCORE", 2);
            PlayerPrefs.SetInt("HIGH_TIMER", 100000);
            Tap("Play");
            Wait(1.5f);
            Assert.True(Shows("Best coins: 2"));
            Tap("Go");
            Drive("Coin", 20);
            Stage run = StageLibrary.instance.stage;
            // After some coins, speed, spawn interval and bomb rate have moved past the starting
            // values checked in the last test.
            Assert.True(run.speedModifier > 1 && run.spawnInterval < 1 && run.bombSpawnRate > 0.1f);
            Drive("Obstacle car", 300);
            Wait(0.5f);

            var challenge = (ChallengeStageManager)GameManager.instance.stageManager;
            Assert.True(Shows("Losing panel"));
            // The final score equals the coins collected, and only the coin record is replaced.
            Assert.Equal(run.coinCollected.ToString(), challenge.finalScoreText.text);
            Assert.True(Shows("New best coins: NEW RECORD"));
            Assert.False(Shows("New best time: NEW RECORD"));
            Assert.Equal(run.coinCollected, PlayerPrefsManager.instance.GetInt("HIGH_SCORE", 0));
            Assert.Equal(100000, PlayerPrefsManager.instance.GetInt("HIGH_TIMER", 0));
        }

        [Fact]
        public void ProgressKeepsEachStagesBestStars()
        {
            Start("story");
            CategoryLibrary library = CategoryLibrary.instance;
            library.ChooseCategory();
            // Each call sets one stage's digit, giving "201". Later calls raise stages 2 and 3 to
            // 3, while stage 1 stays at 2 instead of dropping to 1, so the string becomes "233".
            library.UpdateProgress(1, 2);
            library.UpdateProgress(2, 0);
            library.UpdateProgress(3, 1);
            Assert.Equal("201", PlayerPrefs.GetString("CITY"));
            library.UpdateProgress(2, 3);
            library.UpdateProgress(1, 1);
            library.UpdateProgress(3, 3);
            Assert.Equal("233", PlayerPrefs.GetString("CITY"));
            // The leaderboard best is the star total, 2+3+3 = 8.
            GameServicesManager.instance.ShowLeaderboard(0);
            Assert.Contains("[GameServices] leaderboard 0 best 8", Host.log);
        }

        [Fact]
        public void TargetsAreMetOnlyWithinTheirBounds()
        {
            // Bounds traced: 10 coins meets a target of 10, 49.9 s is under the 50 s limit, and 0
            // missed is under the limit of 1, so targets 0 to 2 hold.
            var stage = new Stage { coinTarget = 10, timeTarget = 50, coinMissingTarget = 1, coinCollected = 10, timePassed = 49.9f };
            Assert.True(stage.IsTargetDone(0) && stage.IsTargetDone(1) && stage.IsTargetDone(2));
            // Nine coins, exactly 50 s and one missed coin each fail their target. Index 3 has no
            // target and reports false.
            stage.coinCollected = 9;
            stage.timePassed = 50;
            stage.coinMissing = 1;
            Assert.False(stage.IsTargetDone(0) || stage.IsTargetDone(1) || stage.IsTargetDone(2) || stage.IsTargetDone(3));
        }

        [Fact]
        public void StoryStagesHardenWithTheirNumberAndAChallengeStartsEasy()
        {
            Start("story");
            StageLibrary library = StageLibrary.instance;
            // Stage 1 starts at speed 1.1 and spawn interval 0.95, with targets of 10 coins and 50
            // s.
            Stage first = library.LoadStoryStage(1);
            Assert.Equal(1.1f, first.speedModifier, 3);
            Assert.Equal(0.95f, first.spawnInterval, 3);
            Assert.Equal(10, first.coinTarget);
            Assert.Equal(50, first.timeTarget);
            // By stage 20, speed reaches 2, spawn interval 0.5 and bomb rate 0.4.
            Stage beyond = library.LoadStoryStage(20);
            Assert.Equal(2f, beyond.speedModifier, 3);
            Assert.Equal(0.5f, beyond.spawnInterval, 3);
            Assert.Equal(0.4f, beyond.bombSpawnRate, 3);

            // A challenge starts at speed 1 and interval 1 and hardens by speedFactor and
            // bombFactor. Assert.Same shows the library keeps it as its current stage.
            Stage challenge = library.LoadChallengeStage();
            Assert.Equal(1f, challenge.speedModifier, 3);
            Assert.Equal(1f, challenge.spawnInterval, 3);
            Assert.Equal(0.01f, challenge.speedFactor, 4);
            Assert.Equal(0.006f, challenge.bombFactor, 4);
            Assert.Same(challenge, library.stage);
        }
    }
}
