using TeltaNix.Audio;
using TeltaNix.Utils;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Currency
{
    /// <summary>
    /// Shows the balance and a rewarded-video free coin button with a countdown.
    /// </summary>
    public class CurrencyBarController : MonoBehaviour
    {
        // free coin object
        public GameObject freeCoinObject;
        // text for next free coin count down
        public GameObject nextFreeObject;
        // text for display coin balance
        public Text currencyText;
        // free coin counter
        public Text freeCoinCounter;
        // free coin AD amount
        public int freeCoinAmount = 100;
        // free coin count duration
        public float freeCoinCountDuration;
        // free coin check interval
        public float freeCoinCheckInterval;
        // counting flag
        private bool counting;
        // counter timer
        private float countTimer;
        // check timer
        private float checkTimer;

        private void Update()
        {
            // update currency text
            if (CurrencyManager.instance != null)
            {
                if (CurrencyManager.instance.rolling)
                {
                    currencyText.transform.localScale = Vector3.one * 1.5f;
                }
                else
                {
                    currencyText.transform.localScale = Vector3.one;
                }

                // Cast truncates the rolling value, so 149.9 shows as "149".
                currencyText.text = ((int)CurrencyManager.instance.displayCurrency).ToString();
            }

            // update free coin display
            UpdateFreeCoinDisplay();
        }

        private void FixedUpdate()
        {
            // Both timers keep falling below zero while unused. They are read in Update, so their
            // resolution is the physics step.
            countTimer -= Time.fixedDeltaTime;
            checkTimer -= Time.fixedDeltaTime;
        }

        private void UpdateFreeCoinDisplay()
        {
            // Clamping lifts negative values to 0. The button then stays shown until
            // OnFreeCoinCollected clears counting.
            if (counting)
            {
                // clamp the counter to max value
                countTimer = Mathf.Clamp(countTimer, 0.0f, freeCoinCountDuration);

                // counter to 0
                if (countTimer <= 0)
                {
                    // counter to 0, enable free coin button
                    freeCoinObject.SetActive(true);
                    nextFreeObject.SetActive(false);
                }
                else
                {
                    // update free coin count down text
                    freeCoinObject.SetActive(false);
                    nextFreeObject.SetActive(true);

                    // For example, 125.7 seconds left gives 2 minutes 5 seconds, shown as " 2:
                    // 05".
                    int minutes = (int)countTimer / 60;
                    int seconds = (int)countTimer % 60;
                    freeCoinCounter.text = string.Format(" {0:D1}: {1:D2}", minutes, seconds);
                }
            }
            else if (checkTimer <= 0)
            {
                // not counting, check available
                checkTimer = freeCoinCheckInterval;

                // Ad readiness is asked at most once per freeCoinCheckInterval. Once ready, no
                // further check happens until collection.
                if (Bridge.BridgeManager.instance.IsRewardedVideoAdReady(null))
                {
                    freeCoinObject.SetActive(false);
                    nextFreeObject.SetActive(true);

                    // available, start count down
                    counting = true;
                    // counting stays true after reaching zero; only OnFreeCoinCollected clears it.
                    countTimer = freeCoinCountDuration;
                }
                else
                {
                    freeCoinObject.SetActive(false);
                    nextFreeObject.SetActive(false);
                }
            }
            else
            {
                // not countng, no available ad
                freeCoinObject.SetActive(false);
                nextFreeObject.SetActive(false);
            }
        }

        /// <summary>
        /// When player click the store button
        /// </summary>
        public void OnClicked()
        {
            if (CurrencyManager.instance != null)
            {
                CurrencyManager.instance.ShowShop();
            }
        }

        /// <summary>
        /// When player starts collecting free coin
        /// </summary>
        public void OnFreeCoinCollected()
        {
            // Cleared before the ad plays, so checks resume even if the ad never shows.
            counting = false;
            StartCoroutine(CollectFreeCoin());
        }

        private IEnumerator CollectFreeCoin()
        {
            // If the ad does not show, no coins are given and nothing retries here.
            if (Bridge.BridgeManager.instance.ShowRewardedVideoAd(null))
            {
                // Polls every frame; if the ad is never reported dismissed, this coroutine never
                // ends.
                while (!Bridge.BridgeManager.instance.AdsDismissed())
                {
                    yield return null;
                }

                // Coins only when the video played to the end. spawn is false, so the display
                // rolls without coin objects.
                if (Bridge.BridgeManager.instance.VideoFinished())
                {
                    CurrencyManager.instance.Earn(freeCoinAmount, false);
                }
            }
        }

    }
}
