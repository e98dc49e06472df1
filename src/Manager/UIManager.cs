using System.Collections;
using UnityEngine;
using TeltaNix.Utils;

namespace TeltaNix.Manager
{
    /// <summary>
    /// Shows and hides the garage's shop button and the in-round buttons, and ends a round.
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        public GameObject shopButton;       // the currency bar's shop button, there only in the garage
        public GameObject playButtons;      // the buttons shown while a round runs

        public void ShopBtn()
        {
            shopButton.SetActive(true);
        }

        public void CloseShopBtn()
        {
            shopButton.SetActive(false);
        }

        public void Playbtn()
        {
            playButtons.SetActive(true);
        }

        /// <summary>
        /// Ends the round. The end-of-round screenshot is written before gameOver is set, so the
        /// stage ending finds it.
        /// </summary>
        public IEnumerator GameOver()
        {
            playButtons.SetActive(false);

            yield return ShareScreenShot.instance.TakeScreenshot(1);

            GameManager.instance.gameOver = true;
        }
    }
}
