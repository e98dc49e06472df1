/*
 * Shows a paged grid of level buttons for the current category and the player's progress in it.
 * Progress is a saved string with one digit per cleared level, each digit being that level's star
 * count. ShowList turns it into a star total and a starting page, activates the object and starts
 * FillList. FillList rebuilds the page's buttons, marking each level as done, next to play or
 * locked. While it runs, isFilling makes the prev/next handlers ignore clicks. While the object is
 * active, the currency bar and banner ad are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using TeltaNix.Utils;
using TeltaNix.Audio;
using TeltaNix.Currency;
using TeltaNix.Bridge;

namespace TeltaNix.Manager
{
    public class ListManager : Singleton<ListManager>
    {
        public Text progressText;


        public GameObject panel;
        public Button prevButton;
        public Button nextButton;

        /// <summary>
        /// Must be above 0, because every page calculation divides by it.
        /// </summary>
        public int itemCountPerPage = 40;

        public AudioClip flip;

        /// <summary>
        /// Kept so page turns can refill with the same type.
        /// </summary>
        private Type type;
        /// <summary>
        /// Zero-based page index. The first button on a page is level index offsetPage *
        /// itemCountPerPage.
        /// </summary>
        private int offsetPage;
        private bool isFilling;

        private void OnEnable()
        {
            if (CurrencyManager.instance != null)
            {
                // Shown on enable and hidden on disable, so the bar and banner follow the list's
                // visibility, including when a ListButton hides the list after a click.
                CurrencyManager.instance.ShowCurrencyBar();
            }
            if (BridgeManager.instance != null)
            {
                BridgeManager.instance.ShowBannerAd();
            }
        }

        private void OnDisable()
        {
            if (CurrencyManager.instance != null)
            {
                CurrencyManager.instance.CloseCurrencyBar();
            }
            if (BridgeManager.instance != null)
            {
                BridgeManager.instance.HideBannerAd();
            }
        }

        /// <summary>
        /// Shows List. 
        /// </summary>
        public void ShowList(Type type)
        {
            this.type = type;

            int progress = 0;
            string progressDetail = string.Empty;

            if (CategoryLibrary.instance != null)
            {
                Category category = CategoryLibrary.instance.currentCategory;

                if (PlayerPrefsManager.instance != null)
                {
                    progressDetail = PlayerPrefsManager.instance.GetString(category.prefKey);
                    // The string length is the number of cleared levels. Every character must be a
                    // digit, or int.Parse throws a FormatException.
                    progress = progressDetail.Length;
                    int stars = 0;
                    for (int l=0; l<progressDetail.Length; l++)
                    {
                        // For "312", progress is 3 and stars totals 3+1+2 = 6.
                        stars += int.Parse(progressDetail.Substring(l, 1));
                    }
                    // The maximum is three stars per level: with itemCount 50 and "312", the text
                    // reads "6/150".
                    progressText.text = string.Format("{0:D}/{1:D}", stars, category.itemCount * 3);
                }

                // Opens on the page holding the next level to play: progress 45 with 40 per page
                // gives page 1, which shows level index 45 as in progress.
                offsetPage = progress / itemCountPerPage;

                if (progress >= category.itemCount && progress % itemCountPerPage == 0)
                {
                    // When every level is done and they fill the last page, the index past the end
                    // would land one page beyond the last, so step back one. For 80 of 80 levels
                    // this gives page 1; for 85 of 100 or 100 of 100 nothing changes.
                    offsetPage--;
                }
            }

            gameObject.SetActive(true);
            StartCoroutine(FillList(type));
        }

        /// <summary>
        /// Fill the list with given Type. 
        /// </summary>
        private IEnumerator FillList(Type type)
        {
            isFilling = true;

            // Clear the list. 
            Transform[] children = panel.GetComponentsInChildren<Transform>();
            // GetComponentsInChildren also returns the panel's own Transform and every deeper
            // descendant, hence the check. Destroy takes effect at the end of the frame, so the
            // old buttons are gone before the 0.3 s wait ends.
            foreach (var t in children)
            {
                if (t.gameObject != panel.gameObject)
                {
                    Destroy(t.gameObject);
                }
            }

            // Progress is read again here because page turns call FillList without going through
            // ShowList.
            int progress = 0;
            string progressDetail = string.Empty;
            Category category = null;

            if (CategoryLibrary.instance != null)
            {
                category = CategoryLibrary.instance.currentCategory;

                if (PlayerPrefsManager.instance != null)
                {
                    progressDetail = PlayerPrefsManager.instance.GetString(category.prefKey);
                    progress = progressDetail.Length;
                }
            }

            // Show prev/next button. 
            if (offsetPage == 0)
            {
                // Prev is hidden on the first page and next on the final page, so the buttons
                // never offer a page outside the range.
                prevButton.gameObject.SetActive(false);
            }
            else
            {
                prevButton.gameObject.SetActive(true);
            }

            if (IsFinalPage(offsetPage))
            {
                nextButton.gameObject.SetActive(false);
            }
            else
            {
                nextButton.gameObject.SetActive(true);
            }

            yield return new WaitForSeconds(0.3f);

            // Wait for CategoryLibrary to be ready. 
            while (!CategoryLibrary.instance.isReady)
            {
                yield return null;
            }

            // For page 1 with 40 per page, this page covers level indices 40 to 79.
            int startStage = offsetPage * itemCountPerPage;

            // Create buttons for every items. 
            for (int i = 0; i < itemCountPerPage; i++)
            {
                // Stops at the category's last level, so the final page may be only partly filled.
                if (i + startStage >= category.itemCount)
                {
                    break;
                }

                GameObject obj = Instantiate(category.listButtonPrefab, panel.transform);
                obj.transform.localScale = Vector3.one;
                ListButton listButton = obj.GetComponent<ListButton>();

                if (listButton != null)
                {
                    // With progress 3, indices 0 to 2 are Done with their own star digits, index 3
                    // is Doing, and index 4 onward is Lock.
                    if (i + startStage < progress) // Done
                    {
                        int star = int.Parse(progressDetail.Substring(i + startStage, 1));
                        listButton.Initialize(i + startStage, ListButton.ButtonType.Done, star);
                    }
                    else if (i + startStage == progress) // In-progress
                    {
                        listButton.Initialize(i + startStage, ListButton.ButtonType.Doing, 0);
                    }
                    else // Locked
                    {
                        listButton.Initialize(i + startStage, ListButton.ButtonType.Lock, 0);
                    }
                }

                // Wait for a little bit of seconds to avoid lagging the application. 
                if (i % 5 == 0)
                {
                    // Pauses after buttons 0, 5, 10 and so on: eight pauses on a full 40-button
                    // page.
                    yield return new WaitForSeconds(0.03f);
                }
            }

            // Reached only after the loop ends, so page turns stay blocked for the whole fill.
            isFilling = false;
        }

        /// <summary>
        /// Callback when prev page is selected. 
        /// </summary>
        public void OnPrevSelected()
        {
            if (!isFilling)
            {
                if (offsetPage > 0)
                {
                    offsetPage--;

                    if (AudioPlayer.instance != null)
                    {
                        AudioPlayer.instance.PlaySFX(flip, 1f);
                    }

                    StartCoroutine(FillList(type));
                }
            }
        }

        /// <summary>
        /// Callback when next page is selected. 
        /// </summary>
        public void OnNextSelected()
        {
            if (!isFilling)
            {
                if (!IsFinalPage(offsetPage))
                {
                    offsetPage++;

                    if (AudioPlayer.instance != null)
                    {
                        AudioPlayer.instance.PlaySFX(flip, 1f);
                    }

                    StartCoroutine(FillList(type));
                }
            }
        }

        private bool IsFinalPage(int page)
        {
            // For 80 levels at 40 per page, the final page is 80/40-1 = 1. For 100 levels it is
            // 100/40 = 2, which holds indices 80 to 99.
            if (CategoryLibrary.instance.currentCategory.itemCount % itemCountPerPage == 0)
            {
                return page == CategoryLibrary.instance.currentCategory.itemCount / itemCountPerPage - 1;
            }
            else
            {
                return page == CategoryLibrary.instance.currentCategory.itemCount / itemCountPerPage;
            }
        }
    }
}
