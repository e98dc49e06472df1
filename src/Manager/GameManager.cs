/*
 * Drives the game's front-end flow as a scene-wide singleton. At Start it hides the side panels,
 * waits for localization, shows the main panel and starts the level moving, then initializes
 * whichever of the bridge, store and game-services singletons exist. Buttons call the public On…
 * handlers, which play a click sound when an AudioPlayer exists and then chain coroutines:
 * LeaveMain plays the panel's exit animation before StartGame or OpenGarage takes over. StartGame
 * records stageManager as currentStage, which OnStartStage and IsStagePaused later read, and
 * chooses between level selection and an immediate round. Round state lives in public fields that
 * Restart resets.
 */
using UnityEngine;
using System.Collections;
using TeltaNix.Utils;
using TeltaNix.Audio;
using TeltaNix.DiffuseX;
using TeltaNix.Bridge;
using TeltaNix.Localization;

namespace TeltaNix.Manager
{
    /// <summary>
    /// 遊戲主程式, 處理所有遊戲相關的 Script
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        /// <summary>
        /// 主畫面的 UI
        /// </summary>
        public GameObject mainPanel;
        public GameObject settingPanel;
        public CharacterManager characterManager;
        public StageManager stageManager;

        /// <summary>
        /// Stays null until a game starts; until then IsStagePaused reports true.
        /// </summary>
        private StageManager currentStage; // 目前的關卡 
        /// <summary>
        /// Counts ShowMain calls from 0, and ShowMain uses it to show the about-us screen on the
        /// second display only.
        /// </summary>
        private int displayCounter; // 主畫面顯示次數

        [HideInInspector] public bool gameOver;             // the round has ended
        [HideInInspector] public int currentCoinsEarned;    // coins picked up this round
        [HideInInspector] public float currentDistance;     // metres driven this round
        [HideInInspector] public PlayerCar currentPlayer;   // the car on the road

        /// <summary>
        /// Must match a trigger parameter on the main panel's Animator, or the exit animation never
        /// plays.
        /// </summary>
        private const string LEAVE_TRIGGER = "Leave";
        private const string CHARACTER_SELECTED = "CHARACTER_SELECTED";

        /// <summary>
        /// The vehicle driven, saved under the key CharacterLibrary restores.
        /// </summary>
        public int selectedSkin
        {
            // Returns 0 when nothing has been saved under the key yet.
            get { return PlayerPrefsManager.instance.GetInt(CHARACTER_SELECTED, 0); }
            set { PlayerPrefsManager.instance.SetInt(CHARACTER_SELECTED, value); }
        }

        /// <summary>
        /// Readies a new round: the road cleared, the car respawned with full hit points, coins
        /// and distance at 0.
        /// </summary>
        public void Restart()
        {
            ObjectPooling.instance.DeactiveAll();
            PlayerCarSpawner.instance.SpawnTheCar();
            currentCoinsEarned = 0;
            currentDistance = 0;
            gameOver = false;
        }

        /// <summary>
        /// Unity Start
        /// </summary>
        private IEnumerator Start()
        {
            // These panels are hidden before the first yield, so none of them appears for even one
            // frame while localization loads.
            settingPanel.SetActive(false);
            characterManager.gameObject.SetActive(false);
            stageManager.gameObject.SetActive(false);
            // Level selection too, in a scene that has it.
            if (CategoryManager.instance != null)
            {
                CategoryManager.instance.gameObject.SetActive(false);
            }
            if (ListManager.instance != null)
            {
                ListManager.instance.gameObject.SetActive(false);
            }

            // wait for localization
            while (!LocalizationManager.instance.IsReady())
            {
                // Checks once per frame with no timeout, so the main panel never appears if
                // localization never reports ready.
                yield return null;
            }

            // This first ShowMain call takes displayCounter from 0 to 1, so no about-us screen is
            // shown at launch.
            ShowMain();
            LevelController.instance.StartMoving();

            if (BridgeManager.instance != null)
            {
                BridgeManager.instance.Initialize();
            }

            // Initialize store
            if (StoreManager.instance != null)
            {
                StoreManager.instance.Initialize();
            }

            // Game Services -> Initialize -> Authenticate
            if (GameServicesManager.instance != null)
            {
                GameServicesManager.instance.Initialize();
            }
        }

        /// <summary>
        /// 遊戲開始, 離開主畫面, 開始遊戲 
        /// </summary>
        public virtual void OnStartGame()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            // Runs as a coroutine because LeaveMain waits for the exit animation before the game
            // starts.
            StartCoroutine(LeaveMainAndStartGame());
        }

        /// <summary>
        /// 開啟服飾
        /// </summary>
        public void OnOpenGarage()
        {
            StartCoroutine(LeaveMainAndOpenGarage());
        }

        /// <summary>
        /// 關閉服飾
        /// </summary>
        public void LeaveGarage()
        {
            // Only the main panel is shown again, and this counts as another display for
            // displayCounter.
            ShowMain();
        }

        /// <summary>
        /// 開啟教學
        /// </summary>
        public virtual void OnShowTutorial()
        {

        }

        /// <summary>
        /// 關閉教學
        /// </summary>
        public virtual void OnLeaveTutorial()
        {

        }

        /// <summary>
        /// 開啟設定
        /// </summary>
        public virtual void OnShowSetting()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            settingPanel.SetActive(true);
        }

        /// <summary>
        /// 關閉設定
        /// </summary>
        public virtual void OnLeaveSetting()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(0.7f);
            }

            settingPanel.SetActive(false);
        }

        /// <summary>
        /// 開啟 DX
        /// </summary>
        public virtual void OnShowMoreGame()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            if (DiffuseManager.instance != null)
            {
                DiffuseManager.instance.ShowMoreGame();
            }
        }

        public virtual void OnShowLeaderboard()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            if (GameServicesManager.instance != null)
            {
                GameServicesManager.instance.ShowLeaderboard(0);
            }
        }

        public virtual void OnShowLikeUs()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            // Show AD
            if (DiffuseManager.instance != null)
            {
                DiffuseManager.instance.ShowLikeUs(false);
            }
            else
            {
                Debug.Log("[OnShowLikeUs] TeltaNix.DiffuseX.DiffuseManager.instance is null.");
            }
        }

        /// <summary>
        /// 開啟 About Us
        /// </summary>
        public virtual void OnShowAboutUs()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            // Show AD
            if (DiffuseManager.instance != null)
            {
                DiffuseManager.instance.ShowAboutUs();
            }
        }

        /// <summary>
        /// 開始特定關卡  
        /// </summary>
        public void OnStartStage(int index)
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            // The character panel is hidden before the stage is shown.
            characterManager.gameObject.SetActive(false);
            // currentStage is assigned when a game starts (StartGame), before a stage can be picked.
            currentStage.gameObject.SetActive(true);
            // The index is passed through unchanged. ListButton passes its zero-based index plus
            // one, so levels are numbered from 1, matching the StartStage(1) fallback in
            // StartGame.
            currentStage.StartStage(index);
        }

        /// <summary>
        /// 離開關卡, 回到主畫面 
        /// </summary>
        public void OnLeaveStage()
        {
            stageManager.gameObject.SetActive(false);
           
            ShowMain();
        }

        /// <summary>
        /// 遊戲暫停? 
        /// </summary>
        public bool IsStagePaused()
        {
            if (currentStage != null)
            {
                return currentStage.paused;
            }
            else
            {
                // Before any game has started there is no stage, so this reports paused.
                return true;
            }
        }

        private void ShowMain()
        {
            mainPanel.SetActive(true);

            // displayCounter is raised after this check, so it equals 1 only on the second call:
            // the first call, from Start, shows nothing, the second shows about-us, and later
            // calls show nothing.
            if (displayCounter == 1)
            {
                // Show AD
                if (DiffuseManager.instance != null)
                {
                    DiffuseManager.instance.ShowAboutUs();
                }
            }

            displayCounter++;
        }

        private IEnumerator LeaveMainAndShowCharacter()
        {
            // Yielding on the nested coroutine makes the next step wait until LeaveMain has
            // finished its exit animation.
            yield return StartCoroutine(LeaveMain());

            currentStage = stageManager;

            // 取得角色資訊, 並顯示角色 
            yield return StartCoroutine(ShowCharacter());
        }

        private IEnumerator LeaveMainAndStartGame()
        {
            yield return StartCoroutine(LeaveMain());

            yield return StartCoroutine(StartGame());
        }

        /// <summary>
        /// 離開主畫面, 開啟服飾 
        /// </summary>
        private IEnumerator LeaveMainAndOpenGarage()
        {
            yield return StartCoroutine(LeaveMain());
            yield return StartCoroutine(OpenGarage());
        }

        private IEnumerator LeaveMain()
        {
            Animator animator = mainPanel.GetComponent<Animator>();
            if (animator != null) // 離開主畫面動畫(往右) 
            {
                animator.SetTrigger(LEAVE_TRIGGER);
                // The panel is deactivated only after this wait, so the exit animation stays
                // visible. Without an Animator there is no wait and the panel is left active.
                yield return new WaitForSeconds(0.6f);
                mainPanel.SetActive(false);
            }
        }

        private IEnumerator ShowCharacter()
        {
            characterManager.Show();
            yield return null;
        }

        private IEnumerator StartStage()
        {
            OnStartStage(0);
            yield return null;
        }

        private IEnumerator StartGame()
        {
            // Assigned before branching, so that OnStartStage, called later from a level button,
            // has a stage to activate.
            currentStage = stageManager;

            // With levels in the scene, Play opens level selection, and a level's button starts
            // its stage; otherwise a round starts at once.
            if (CategoryLibrary.instance != null)
            {
                if (CategoryLibrary.instance.showCategoryPanel)
                {
                    // Shows the category panel first. The else branch instead picks the category
                    // straight away and opens its level list.
                    CategoryManager.instance.ShowCategory(typeof(CategoryButton));
                }
                else
                {
                    CategoryLibrary.instance.ChooseCategory();
                    ListManager.instance.ShowList(typeof(ListButton));
                }
            }
            else
            {
                // Without a category library, round 1 starts at once.
                stageManager.StartStage(1);
            }
            yield return null;
        }

        private IEnumerator OpenGarage()
        {
            // Waits until the end of the frame before the character panel is shown.
            yield return new WaitForEndOfFrame();
            characterManager.Show();
        }
    }
}
