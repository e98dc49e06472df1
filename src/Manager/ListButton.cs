using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Audio;

namespace TeltaNix.Manager
{
    /// <summary>
    /// One entry in the level list; shows done, current or locked state and starts its level when
    /// clicked.
    /// </summary>
    public class ListButton : MonoBehaviour
    {
        /// <summary>
        /// A list button type. 
        /// </summary>
        public enum ButtonType
        {
            Done, Doing, Lock
        }

        /// <summary>
        /// Done Flag image object. 
        /// </summary>
        public GameObject doneFlag;

        /// <summary>
        /// Doing Flag image object. 
        /// </summary>
        public GameObject doingFlag;

        /// <summary>
        /// Lock Flag image object. 
        /// </summary>
        public GameObject lockFlag;
        public GameObject[] stars;

        private Button button;
        private Text text;
        private int index;

        private void Awake()
        {
            // Takes the first Button and Text among the children; either may be missing, and
            // Initialize checks for null.
            button = GetComponentInChildren<Button>();
            text = GetComponentInChildren<Text>();
        }

        /// <summary>
        /// Initializes ListButton with given index, Type and number of stars. 
        /// </summary>
        public void Initialize(int index, ButtonType type, int stars)
        {
            switch (type)
            {
                case ButtonType.Done:
                    doneFlag.SetActive(true);
                    doingFlag.SetActive(false);
                    lockFlag.SetActive(false);
                    // stars must not exceed the length of the stars array, or indexing throws;
                    // stars already on are never turned off here.
                    for (int i=0; i<stars; i++)
                    {
                        this.stars[i].SetActive(true);
                    }
                    break;

                case ButtonType.Doing:
                    doneFlag.SetActive(false);
                    doingFlag.SetActive(true);
                    lockFlag.SetActive(false);
                    break;

                case ButtonType.Lock:
                    doneFlag.SetActive(false);
                    doingFlag.SetActive(false);
                    lockFlag.SetActive(true);

                    // Button is disabled when it is locked. 
                    if (button != null)
                    {
                        // Only the locked state touches interactable, so a reused button keeps
                        // whatever state it had before.
                        button.interactable = false;
                    }

                    break;
            }

            // Set the text of the button. 
            if (text != null)
            {
                // The label is 1-based: index 0 shows "1".
                text.text = (index + 1).ToString();
            }

            this.index = index;
        }

        /// <summary>
        /// Callback when the button is clicked. 
        /// </summary>
        public void OnClicked()
        {
            if (AudioPlayer.instance != null)
            {
                AudioPlayer.instance.PlaySFX(1f);
            }

            if (GameManager.instance != null)
            {
                // The stage number passed on is also 1-based, so index 4 starts stage 5.
                GameManager.instance.OnStartStage(index + 1);
                ListManager.instance.gameObject.SetActive(false);
            }
        }
    }
}
