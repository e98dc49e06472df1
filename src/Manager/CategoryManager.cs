/*
 * Shows the category screen. While it is enabled, the banner ad and currency bar are shown, and
 * they are hidden again when it is disabled. ShowCategory activates the object and starts
 * FillCategory. FillCategory clears the panel, writes the total stars from all categories' saved
 * progress into progressText, then builds one button per category with short pauses between them.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using TeltaNix.Utils;
using TeltaNix.Currency;
using TeltaNix.Bridge;

namespace TeltaNix.Manager
{
    public class CategoryManager : Singleton<CategoryManager>
    {
        public Text progressText;

        public GameObject panel;

        private void OnEnable()
        {
            if(BridgeManager.instance != null)
            {
                BridgeManager.instance.ShowBannerAd(null);
            }
            if(CurrencyManager.instance != null)
            {
                CurrencyManager.instance.ShowCurrencyBar();
            }
        }

        private void OnDisable()
        {
            if(BridgeManager.instance != null)
            {
                BridgeManager.instance.HideBannerAd(null);
            }
            if(CurrencyManager.instance != null)
            {
                CurrencyManager.instance.CloseCurrencyBar();
            }
        }

        /// <summary>
        /// type is the component type looked up on each new button, so the caller picks which
        /// CategoryButton subclass is initialized.
        /// </summary>
        public void ShowCategory(Type type)
        {
            gameObject.SetActive(true);

            StartCoroutine(FillCategory(type));
        }

        private IEnumerator FillCategory(Type type)
        {
            // remove 
            Transform[] children = panel.GetComponentsInChildren<Transform>();
            // GetComponentsInChildren also returns the panel's own Transform, which is skipped so
            // the panel itself is kept.
            foreach(Transform child in children)
            {
                if(child.gameObject != panel.gameObject)
                {
                    Destroy(child.gameObject);
                }
            }

            if(CategoryLibrary.instance != null)
            {
                // update current progress
                int progress = 0;
                // Same digit sum as the leaderboard total: each character of a progress string is
                // one stage's star count, e.g. "233" adds 8.
                for (int i=0; i<CategoryLibrary.instance.categories.Length; i++)
                {
                    string stringProgress = PlayerPrefsManager.instance.GetString(CategoryLibrary.instance.categories[i].prefKey, string.Empty);
                    for (int s=0; s<stringProgress.Length; s++)
                    {
                        progress += int.Parse(stringProgress.Substring(s, 1));
                    }
                }
                progressText.text = progress.ToString();

                // wait 
                yield return new WaitForSeconds(0.3f);

                for (int i=0; i<CategoryLibrary.instance.categories.Length; i++)
                {
                    GameObject prefab = Instantiate(CategoryLibrary.instance.categories[i].categoryButtonPrefab, panel.transform);
                    prefab.transform.localScale = Vector3.one;
                    // Null when the prefab has no component of that type or it is not a
                    // CategoryButton; such a button is left uninitialized.
                    CategoryButton button = prefab.GetComponentInChildren(type) as CategoryButton;
                    if(button != null)
                    {
                        button.Initialize(CategoryLibrary.instance.categories[i]);
                    }

                    // wait 
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

    }

}
