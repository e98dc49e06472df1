/*
 * Keeps the list of categories and the selected one, and stores each category's star progress in
 * player prefs as a string with one digit per stage. ChooseCategory sets the current category and
 * resets isReady through a coroutine. UpdateProgress writes stars for the current category, then
 * UpdateLeaderboard pushes the stars summed over all categories to board 0.
 */
using UnityEngine;
using TeltaNix.Utils;
using TeltaNix.Bridge;
using System.Collections;

namespace TeltaNix.Manager
{
    [System.Serializable]
    public class Category
    {
        public string categoryName;
        public GameObject categoryButtonPrefab;
        public GameObject listButtonPrefab;
        public int itemCount;
        /// <summary>
        /// Player-prefs key for this category's progress string, where each digit is one stage's
        /// stars in stage order.
        /// </summary>
        public string prefKey;
    }

    public class CategoryLibrary : Singleton<CategoryLibrary>
    {
        public Category[] categories;

        [HideInInspector]
        public Category currentCategory;
        public bool showCategoryPanel = true;

        public bool isReady {get; private set;}

        /// <summary>
        /// Uses the first category; with an empty array nothing is chosen and currentCategory keeps
        /// its old value.
        /// </summary>
        public void ChooseCategory()
        {
            if (categories.Length > 0)
            {
                ChooseCategory(categories[0]);
            }
        }

        public void ChooseCategory(Category category)
        {
            currentCategory = category;
            // InitializeCategory sets this back to true, and StartCoroutine runs it up to its
            // first yield at once, so isReady is already true when this method returns.
            isReady = false;

            StartCoroutine(InitializeCategory());
        }

        protected IEnumerator InitializeCategory()
        {
            // now we can start
            isReady = true;
            yield return null;
        }

        public bool IsNewProgrees(int stage)
        {
            return false;
        }

        /// <summary>
        /// stage is 1-based. Inside the saved string, the digit at stage-1 is replaced only by a
        /// higher star count, e.g. "213" with stage 2 and stars 3 gives pre "2", post "3" and saves
        /// "233". Otherwise stars is appended at the end.
        /// </summary>
        public void UpdateProgress(int stage, int stars)
        {
            if (PlayerPrefsManager.instance != null)
            {
                string progress = PlayerPrefsManager.instance.GetString(currentCategory.prefKey, string.Empty);
                // check
                if (stage <= progress.Length)
                {
                    int currentStar = int.Parse(progress.Substring(stage - 1, 1));
                    if (currentStar < stars)
                    {
                        // good, it's new progress now
                        string preStr = string.Empty;
                        string postStr = string.Empty;
                        if (stage > 1)
                        {
                            preStr = progress.Substring(0, stage - 1);
                        }
                        if (stage < progress.Length)
                        {
                            postStr = progress.Substring(stage, progress.Length - stage);
                        }
                        string updateProgress = preStr + stars + postStr;
                        PlayerPrefsManager.instance.SetString(currentCategory.prefKey, updateProgress);
                    }
                }
                else
                {
                    // this is zero case
                    string updateProgress = progress + stars.ToString();
                    PlayerPrefsManager.instance.SetString(currentCategory.prefKey, updateProgress);
                }

                // check the new leaderboard
                UpdateLeaderboard();
            }
        }

        /// <summary>
        /// Adds up every digit of every category's progress, e.g. "233" and "12" give 11, and
        /// submits that total on board 0.
        /// </summary>
        private void UpdateLeaderboard()
        {
            if (GameServicesManager.instance != null)
            {
                int totalStars = 0;
                for (int i=0; i<categories.Length; i++)
                {
                    string progress = PlayerPrefsManager.instance.GetString(categories[i].prefKey, string.Empty);
                    for (int s=0; s<progress.Length; s++)
                    {
                        totalStars += int.Parse(progress.Substring(s, 1));
                    }
                }
                // push
                GameServicesManager.instance.SubmitScore(totalStars, 0);
            }
        }
    }
}
