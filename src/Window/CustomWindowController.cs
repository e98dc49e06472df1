/*
 * Configures and opens a dialog with a message and up to four buttons, either from a serializable
 * CustomWindow of localization keys and flags or from literal strings, then hands off to
 * WindowController, which activates the window and routes the answer.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TeltaNix.Utils;
using TeltaNix.Localization;

namespace TeltaNix.Window
{
    /// <summary>
    /// Inspector-editable dialog description: the three keys are looked up through
    /// LocalizationManager, and the flags default to showing only confirm and cancel.
    /// </summary>
    [Serializable]
    public class CustomWindow
    {
        public string textKey;
        public string confirmKey;
        public string cancelKey;

        public bool tapActive = false;
        public bool closeActive = false;
        public bool confirmActive = true;
        public bool cancelActive = true;
    }

    public class CustomWindowController : WindowController
    {
        public Text messageText;
        public Text confirmButtonText;
        public Text cancelButtonText;

        public GameObject confirmButton;
        public GameObject cancelButton;
        public GameObject tapButton;
        public GameObject closeButton;

        public void Initialize(int windowId, IWindowResponse responser, CustomWindow customWindow) 
        {
            // Without a LocalizationManager the keys cannot be translated, so the window is
            // neither set up nor shown.
            if (LocalizationManager.instance == null)
            {
                return;
            }

            Initialize(windowId,
                       responser,
                       LocalizationManager.instance.GetLocalizedValue(customWindow.textKey),
                       LocalizationManager.instance.GetLocalizedValue(customWindow.confirmKey),
                       LocalizationManager.instance.GetLocalizedValue(customWindow.cancelKey),
                       customWindow.confirmActive,
                       customWindow.cancelActive,
                       customWindow.tapActive,
                       customWindow.closeActive);
        }

        public void Initialize(int windowId, IWindowResponse responser, string text, string confirm, string cancel, bool confirmActive = true, bool cancelActive = true, bool tapActive = false, bool closeActive = false)
        {
            messageText.text = text;
            confirmButtonText.text = confirm;
            cancelButtonText.text = cancel;

            confirmButton.SetActive(confirmActive);
            cancelButton.SetActive(cancelActive);
            tapButton.SetActive(tapActive);
            closeButton.SetActive(closeActive);

            // Called last, since the base Initialize activates the object once the texts and
            // buttons are set.
            base.Initialize(windowId, responser);
        }
    }
}
