/*
 * Runs one driving round as a chain of coroutines: StageCoroutine plays StageStarting,
 * StagePlaying and StageEnding in turn, and the UI button handlers start follow-up coroutines that
 * either loop back into StageCoroutine or tear the round down. StageStarting hides every panel,
 * loads the stage and blocks on the info panel until OnConfirmInfo sets playerResponsed.
 * StagePlaying mirrors GameManager's coins, distance and hit points into the HUD until GameManager
 * reports game over. StageEnding records the score, fills the result panel and computes
 * stageAward. The stage number, stageAward and paused are shared across these steps, and
 * subclasses replace the virtual steps to change the rules.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TeltaNix.Utils;
using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.Currency;
using TeltaNix.DiffuseX;
using System.Collections.Generic;

namespace TeltaNix.Manager
{
    public class StageManager : MonoBehaviour
    {
        [Header("Game Engine")]
        public UIManager uiManager;
        public int startStage;

        [Space(2)]
        [Header("Info Panel")]
        public GameObject infoPanel;

        [Space(2)]
        [Header("Playing Panel")]
        public GameObject playingPanel;
        public Text playingCoinText;
        public Text playingDistanceText;
        public Text playingBestDistanceText;
        public Slider playingHealthSlider;

        [Space(2)]
        [Header("Pause Panel")]
        public GameObject pausePanel;

        [Space(2)]
        [Header("Winning Panel")]
        public GameObject winningPanel;
        public Image screenshotLeft;
        public Image screenshotRight;
        public Text winningCoinText;
        public Text winningDistanceText;
        public Text winningAwardText;

        public GameObject coinSpawnPanel;

        public GameObject doubleAwardButton;

        public AudioClip coinSpawn;

        [Space(2)]
        [Header("Losing Panel")]
        public GameObject losingPanel;

        /// <summary>
        /// stage is raised by one in each StageStarting; stageAward is -1 from StageStarting until
        /// StageEnding sets it, and award collection needs a positive value, so it pays nothing for
        /// a round that has not ended.
        /// </summary>
        protected int stage, stageAward;
        /// <summary>
        /// Set by OnConfirmInfo; StageStarting clears it and then polls it every frame.
        /// </summary>
        protected bool playerResponsed;
        // The textures and sprites of the screenshots shown at the last round's end.
        private Object[] screenshots = new Object[0];

        /// <summary>
        /// Key under which PlayerPrefsManager keeps the best distance in metres, read for the HUD
        /// and raised in StageEnding only when beaten.
        /// </summary>
        const string FURTHEST_DISTANCE_KEY = "FURTHEST_DISTANCE_KEY";

        /// <summary>
        /// Raised by Awake, StageStarting, ShowStageInfo, StageEnding and OnPauseGame, and cleared
        /// only when play begins or resumes.
        /// </summary>
        public bool paused { get; protected set; }

        /// <summary>
        /// minAdsStage is the first stage on which NextStageCoroutine may show an interstitial; a
        /// negative value allows one on every stage and 0 allows none.
        /// </summary>
        [Space(2)]
        [Header("Ads Setting")]

        public int minAdsStage = 3;

        /// <summary>
        /// An interstitial is tried with chance one in adsRound, since Random.Range(0, 2) yields 0
        /// or 1; the default 2 gives about half of the eligible stages.
        /// </summary>
        public int adsRound = 2;

        protected virtual void Awake()
        {
            paused = true;
        }

        /// <summary>
        /// The currency bar is visible while this manager is enabled, though StageStarting hides it
        /// for play and ShowStageWinning brings it back.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (CurrencyManager.instance != null)
            {
                CurrencyManager.instance.ShowCurrencyBar();
            }
        }

        protected virtual void OnDisable()
        {
            if (CurrencyManager.instance != null)
            {
                CurrencyManager.instance.CloseCurrencyBar();
            }
        }

        protected virtual void Update()
        {
        }

        public virtual void StartStage(int stage)
        {
            // StageStarting counts it up to the stage asked for.
            this.stage = stage - 1;
            // The object is activated before the coroutine starts because Unity cannot start
            // coroutines on an inactive GameObject.
            gameObject.SetActive(true);
            StartCoroutine(StageCoroutine());
        }

        public virtual void OnPauseGame()
        {
            paused = true;

            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            // A zero time scale freezes scaled-time motion and timers, such as the screenshot
            // timer in StagePlaying, until OnResumeGame sets it back to 1.
            Time.timeScale = 0;
            pausePanel.SetActive(true);
        }

        public virtual void OnResumeGame()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(0.7f);
            }

            Time.timeScale = 1;
            pausePanel.SetActive(false);
            paused = false;
        }

        public virtual void OnConfirmInfo()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            playerResponsed = true;
        }

        public virtual void OnShowMoreGame()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            if (DiffuseManager.instance != null)
            {
                DiffuseManager.instance.ShowMoreGame();
            }
        }

        public virtual void OnNextStage()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            StartCoroutine(NextStageCoroutine());
        }

        public virtual void OnDoubleReward()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            StartCoroutine(DoubleRewardCoroutine());
        }

        public virtual void OnRetryStage()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1.0f);
            }

            // RetryStageCoroutine shows this panel again if the rewarded video is not watched
            // through.
            losingPanel.SetActive(false);
            StartCoroutine(RetryStageCoroutine());
        }

        public virtual void OnLeaveStage()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(0.7f);
            }

            // Stopping every coroutine ends the stage loop wherever it is waiting; the time scale
            // is reset because the pause sets it to 0 and the WaitForSeconds in
            // LeaveStageCoroutine would never finish under it, and that coroutine starts only
            // after the stop so it is not stopped too.
            StopAllCoroutines();
            Time.timeScale = 1;
            StartCoroutine(LeaveStageCoroutine());
        }

        public void OnWinStage()
        {
        }

        public void OnLoseStage()
        {
        }

        /// <summary>
        /// Each step runs to completion before the next; the follow-up coroutines restart this
        /// whole chain for another round.
        /// </summary>
        protected virtual IEnumerator StageCoroutine()
        {
            yield return StartCoroutine(StageStarting());
            yield return StartCoroutine(StagePlaying());
            yield return StartCoroutine(StageEnding());
        }

        protected virtual IEnumerator StageStarting()
        {
            if (CurrencyManager.instance != null)
            {
                CurrencyManager.instance.CloseCurrencyBar();
            }

            paused = true;

            // A finished previous round leaves GameManager in game-over state, which would end
            // StagePlaying at once, so it is restarted first.
            if (GameManager.instance.gameOver)
            {
                GameManager.instance.Restart();
            }

            stageAward = -1;
            stage++;

            // All panels are hidden so the info panel, shown by ShowStageInfo, is the only one
            // visible.
            infoPanel.SetActive(false);
            pausePanel.SetActive(false);
            winningPanel.SetActive(false);
            coinSpawnPanel.SetActive(false);
            losingPanel.SetActive(false);

            // LoadStage is a hook, empty here, that subclasses use to fetch stage data before
            // ShowStageInfo displays it.
            LoadStage();
            ShowStageInfo();

            // The round waits on the info panel until the player confirms it.
            playerResponsed = false;
            while (!playerResponsed)
            {
                yield return null;
            }
            infoPanel.SetActive(false);

            // The health bar spans 0 to the car's full hit points and starts at the current hit
            // points.
            playingHealthSlider.maxValue = GameManager.instance.currentPlayer.carHitPoint;
            playingHealthSlider.minValue = 0;
            playingHealthSlider.value = GameManager.instance.currentPlayer.hitPoint;

            playingPanel.SetActive(true);

            yield return null;
        }

        protected virtual IEnumerator StagePlaying()
        {
            paused = false;
            uiManager.Playbtn();
            float timer = 0;
            // The best distance is shown with two decimals, so 123.456 becomes "123.46m".
            playingBestDistanceText.text = PlayerPrefsManager.instance.GetFloat(FURTHEST_DISTANCE_KEY, 0).ToString("F2") + "m";

            ShareScreenShot.instance.TakeScreenshot(0);

            // Runs once per frame until GameManager flags game over; nothing in this loop sets
            // that flag.
            while (!GameManager.instance.gameOver)
            {
                playingCoinText.text = GameManager.instance.currentCoinsEarned.ToString();
                playingDistanceText.text = GameManager.instance.currentDistance.ToString("F2") + "m";
                playingHealthSlider.value = GameManager.instance.currentPlayer.hitPoint;

                // Time.deltaTime is scaled, so the 30-second screenshot interval stops counting
                // while the game is paused.
                timer += Time.deltaTime;
                if (timer > 30)
                {
                    ShareScreenShot.instance.TakeScreenshot(0);
                    timer = 0;
                }

                yield return null;
            }
        }

        protected virtual IEnumerator StageEnding()
        {
            paused = true;

            // The score is the distance in centimetres as an integer, so 12.5 m submits 1250.
            GameServicesManager.instance.SubmitScore((int)(GameManager.instance.currentDistance * 100), 0);

            if (PlayerPrefsManager.instance.GetFloat(FURTHEST_DISTANCE_KEY, 0) < GameManager.instance.currentDistance)
            {
                PlayerPrefsManager.instance.SetFloat(FURTHEST_DISTANCE_KEY, GameManager.instance.currentDistance);
            }

            winningCoinText.text = GameManager.instance.currentCoinsEarned.ToString();
            winningDistanceText.text = GameManager.instance.currentDistance.ToString("F2") + "m";
            // The award is the coins plus one per full 10 m: 17 coins at 57.3 m gives 17 + 5 = 22.
            winningAwardText.text = (GameManager.instance.currentCoinsEarned + (int)(GameManager.instance.currentDistance / 10)).ToString();
            stageAward = GameManager.instance.currentCoinsEarned + (int) (GameManager.instance.currentDistance / 10);

            // The last round's screenshots are released before new ones are made.
            foreach (Object screenshot in screenshots)
            {
                Destroy(screenshot);
            }

            // A 2x2 texture is only a starting size; LoadImage resizes it to the PNG's dimensions,
            // and the sprite covers the whole texture with a centred pivot.
            Texture2D texture = new Texture2D(2, 2);
            string filePath = Application.persistentDataPath + "/screenshot0.png";
            texture.LoadImage(System.IO.File.ReadAllBytes(filePath));
            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            screenshotLeft.sprite = sprite;

            Texture2D texture2 = new Texture2D(2, 2);
            string filePath2 = Application.persistentDataPath + "/screenshot1.png";
            texture2.LoadImage(System.IO.File.ReadAllBytes(filePath2));
            Sprite sprite2 = Sprite.Create(texture2, new Rect(0, 0, texture2.width, texture2.height), new Vector2(0.5f, 0.5f));
            screenshotRight.sprite = sprite2;
            // All four objects are kept so the next StageEnding can destroy them, because textures
            // and sprites made at runtime are not freed by the garbage collector alone.
            screenshots = new Object[] { texture, sprite, texture2, sprite2 };

            // The double-award button appears only if a rewarded video is ready at this moment.
            doubleAwardButton.SetActive(BridgeManager.instance.IsRewardedVideoAdReady());

            // These waits use scaled time: the result panel appears after 1 s and, on stage 3
            // only, the like-us prompt 0.75 s later.
            yield return new WaitForSeconds(1.0f);

            ShowStageWinning();

            yield return new WaitForSeconds(.75f);
            if (stage == 3 && DiffuseManager.instance != null)
            {
                DiffuseManager.instance.ShowLikeUs(true);
            }

            yield return null;
        }

        /// <summary>
        /// StageStarting waits for OnConfirmInfo while this info panel is the only one shown.
        /// </summary>
        protected virtual void ShowStageInfo()
        {
            paused = true;

            playingPanel.SetActive(false);
            pausePanel.SetActive(false);
            winningPanel.SetActive(false);
            losingPanel.SetActive(false);

            infoPanel.SetActive(true);
        }

        protected virtual void ShowStageWinning()
        {
            if (CurrencyManager.instance != null)
            {
                CurrencyManager.instance.ShowCurrencyBar();
            }

            winningPanel.SetActive(true);
        }

        protected virtual void ShowStageLosing()
        {
            losingPanel.SetActive(true);
        }

        protected virtual void LoadStage()
        {

        }

        /// <summary>
        /// Plays the coin sound and credits the amount, doing nothing when no CurrencyManager
        /// exists.
        /// </summary>
        protected virtual void CollectAward(int award)
        {
            if (CurrencyManager.instance != null)
            {
                AudioPlayer.instance.PlaySFX(coinSpawn, 1);
                CurrencyManager.instance.Earn(award);
            }
        }

        /// <summary>
        /// Ends the game on the UI side if the round was still running, pays any positive award,
        /// then waits for the frame's end before returning pooled objects, respawning the car and
        /// telling GameManager the stage was left.
        /// </summary>
        protected IEnumerator LeaveStageCoroutine()
        {

            if (!GameManager.instance.gameOver)
            {
                StartCoroutine(UIManager.instance.GameOver());
            }

            if (stageAward > 0)
            {
                CollectAward(stageAward);
                yield return new WaitForSeconds(1.0f);
            }

            yield return new WaitForEndOfFrame();

            ObjectPooling.instance.DeactiveAll();
            PlayerCarSpawner.instance.SpawnTheCar();

            GameManager.instance.OnLeaveStage();
        }

        protected IEnumerator NextStageCoroutine()
        {
            if (stageAward > 0)
            {
                CollectAward(stageAward);
                yield return new WaitForSeconds(1.0f);
            }

            // Eligible when minAdsStage is positive and reached, or negative; with the default 3,
            // stages 1 and 2 never show an interstitial.
            if (((minAdsStage > 0) && (stage >= minAdsStage)) || (minAdsStage < 0))
            {
                // The random roll is checked first, so ShowInterstitialAd is called only on a hit;
                // if it returns true, the next round waits until the ad is dismissed.
                if ((Random.Range(0, adsRound) == 0) && BridgeManager.instance.ShowInterstitialAd())
                {
                    while (!BridgeManager.instance.AdsDismissed())
                    {
                        yield return null;
                    }
                }
            }

            // The restarted chain moves on to the next stage number, e.g. from 4 to 5.
            StartCoroutine(StageCoroutine());
        }

        /// <summary>
        /// If a rewarded video shows, the award is doubled only when it was watched to the end,
        /// e.g. 22 becomes 44, and nothing is paid if it was cut short; if no video can be shown,
        /// the plain award is paid. Either way the next stage starts.
        /// </summary>
        protected IEnumerator DoubleRewardCoroutine()
        {
            if (BridgeManager.instance.ShowRewardedVideoAd())
            {
                while (!BridgeManager.instance.AdsDismissed())
                {
                    yield return null;
                }

                if (BridgeManager.instance.VideoFinished() && (stageAward > 0))
                {
                    CollectAward(stageAward * 2);
                    yield return new WaitForSeconds(1.0f);
                }
            }
            else
            {
                if (stageAward > 0)
                {
                    CollectAward(stageAward);
                    yield return new WaitForSeconds(1.0f);
                }
            }

            StartCoroutine(StageCoroutine());
        }

        protected IEnumerator RetryStageCoroutine()
        {
            // A video that shows but is not finished returns to the losing panel without retrying;
            // a video that cannot be shown at all lets the retry go ahead.
            if (BridgeManager.instance.ShowRewardedVideoAd())
            {
                while (!BridgeManager.instance.AdsDismissed())
                {
                    yield return null;
                }

                if (!BridgeManager.instance.VideoFinished())
                {
                    ShowStageLosing();
                    yield break;
                }
            }

            // StageStarting counts up, so the same stage is played again.
            stage--;
            StartCoroutine(StageCoroutine());
        }
    }
}
