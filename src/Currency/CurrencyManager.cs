using TeltaNix.Manager;
using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.DiffuseX;

namespace TeltaNix.Currency
{
    /// <summary>
    /// Keeps the persisted balance and a separate displayCurrency that rolls toward it in steps.
    /// </summary>
    public class CurrencyManager : Singleton<CurrencyManager>, IAPResponse
    {
        // top bar object
        public GameObject titleBar;
        // currency display object
        public GameObject currencyBar;
        // shop object
        public GameObject shopPanel;
        // spawn point
        public GameObject spawnPoint;
        // coin prefab object
        public GameObject coinPrefab;
        // coin receiver point
        public GameObject receiver;
        // offset camera
        public Camera offsetCamera;

        public AudioClip coinRollingClip;
        public AudioClip coinSpendClip;

        // currency display
        public float displayCurrency { get; private set; }
        // currency rolling flag
        public bool rolling { get; private set; }
        // currency balance
        public float balance { get; private set; }
        // currency init amount
        public int currencyInitial = 500;
        // spawn interval, how long to spawn a coin
        public float spawnInterval = 0.01f;

        // float rolling interval
        public float rollingInterval = 0.02f;

        // currency key in player preferences
        public string currencyPrefsKey;

        public string promptPayWithCoinKey;
        public string promptPayWithIAPKey;

        // Purchasing character
        private Character characterPurchasing;
        private int purchaseType;

        // float step
        private float step;
        // time past from last update
        private float timePassed;

        private void Start()
        {
            rolling = false;
            // Stored as a float; on first run the balance defaults to currencyInitial.
            balance = PlayerPrefsManager.instance.GetFloat(currencyPrefsKey, currencyInitial);
            displayCurrency = balance;
            CloseCurrencyBar();
        }

        private void Update()
        {
            // timePassed grows in FixedUpdate and resets only after a step. The display therefore
            // moves at most once per rollingInterval and once per frame.
            if (rolling && timePassed >= rollingInterval)
            {
                float currency = displayCurrency + step;

                // Stops on reaching or passing the target and snaps to it. For example, Earn(100)
                // at 500 steps 510, 520 ... 600 and then stops.
                if ((step > 0 && currency >= balance) || (step < 0 && currency <= balance))
                {
                    currency = balance;
                    rolling = false;
                }

                displayCurrency = currency;

                // play SFX
                if (step > 0)
                {
                    if (AudioPlayer.instance != null)
                    {
                        AudioPlayer.instance.PlaySFX(coinRollingClip, 1.0f);
                    }
                }

                timePassed = 0;
            }
        }

        private void FixedUpdate()
        {
            timePassed += Time.fixedDeltaTime;
        }

        /// <summary>
        /// Earn a mount of currency, and spawn [count] coins
        /// </summary>
        /// <param name="amount"></param>
        /// <param name="spawn"></param>
        public void Earn(int amount, bool spawn = true, int count = 15)
        {
            // Restarting from the old balance makes an unfinished roll jump to its target first.
            // The step is a tenth of the amount, so 15 gives 1.5 per step.
            displayCurrency = balance;
            step = amount / 10f;

            // Saved at once, before the animation finishes.
            balance += amount;
            PlayerPrefsManager.instance.SetFloat(currencyPrefsKey, balance);
            if(spawn)
            {
                // Coins appear over count × spawnInterval, for example 15 × 0.01 = 0.15 s.
                StartCoroutine(SpawnCoin(count));
            }
            else
            {
                rolling = true;
            }

            rolling = true;
        }

        /// <summary>
        /// Consume certain amount of currency 
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public bool Consume(int amount)
        {
            // An insufficient balance changes nothing and plays no sound.
            if (balance < amount)
            {
                return false;
            }

            displayCurrency = balance;
            // Negative step, so the display rolls down in ten steps.
            step = -amount / 10f;
            rolling = true;

            balance -= amount;
            PlayerPrefsManager.instance.SetFloat(currencyPrefsKey, balance);

            // play SFX
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(coinSpendClip, 1.0f);
            }

            return true;
        }

        /// <summary>
        /// Start rolling currency without spawn coin
        /// </summary>
        public void StartRolling()
        {
            rolling = true;
        }

        /// <summary>
        /// Show active bar when in game
        /// </summary>
        public void ShowCurrencyBar()
        {
            titleBar.SetActive(true);
        }

        /// <summary>
        /// Close active bar
        /// </summary>
        public void CloseCurrencyBar()
        {
            titleBar.SetActive(false);
        }

        public void ShowPrompt()
        {
        }

        public void ClosePrompt()
        {
        }

        public void CancelPrompt()
        {
            ClosePrompt();
        }

        /// <summary>
        /// Show shop panel
        /// </summary>
        public void ShowShop()
        {
            if (shopPanel != null)
            {
                shopPanel.SetActive(true);
            }
        }

        /// <summary>
        /// Close shop panel
        /// </summary>
        public void CloseShop()
        {
            if (shopPanel != null)
            {
                shopPanel.SetActive(false);
            }
        }

        public void OnPurchased(string key)
        {
            // The shop closes before the purchase starts; the result goes to OnIAPResponse on this
            // object.
            CloseShop();

            if (StoreManager.instance != null)
            {
                StoreManager.instance.Buy(key, this);
            }
        }
        /// <summary>
        /// Spawn coins
        /// </summary>
        /// <returns></returns>
        private IEnumerator SpawnCoin(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Parented to the spawn point with the prefab's local transform kept.
                GameObject coin = GameObject.Instantiate(coinPrefab, spawnPoint.transform, false);
                CoinManager coinManager = coin.GetComponent<CoinManager>();
                // Receiver position is read once per coin at spawn time.
                coinManager.Initialize(receiver.transform.position);

                yield return new WaitForSeconds(spawnInterval);
            }
        }

        /// <summary>
        /// Character unlocking for a purchase happens in StoreManager, not here.
        /// </summary>
        public void OnIAPResponse(string product, bool flag)
        {

        }

    }
}
