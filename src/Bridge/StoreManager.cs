/*
 * Connects in-app purchases between the game and the Android activity. Initialize sends the
 * configured product ids to the native side. Buy asks the activity to start a purchase and locks
 * the UI behind a mask button. OnTransactionUpdated and OnPriceLocaleUpdated take delimited
 * strings and update the status text, the stored prices, the listener and the character library.
 * One purchasing flag is set by a started Buy or Restore and cleared by OnTransactionUpdated, so a
 * second transaction cannot begin while one is pending.
 */
using TeltaNix.Utils;
using TeltaNix.Localization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TeltaNix.Bridge
{
    /// <summary>
    /// Product entry; its price is overwritten by OnPriceLocaleUpdated when a message carries the
    /// same id.
    /// </summary>
    [System.Serializable]
    public class IAPProduct
    {
        public string productId;
        public string price;
    }

    public class StoreManager : Singleton<StoreManager>
    {
        // mask button
        public Button maskButton;
        // display text
        public Text text;
        // product list
        public List<IAPProduct> iapProducts;
        // IAP respond
        private IAPResponse iapResponse;
        // whether purchasing flag
        private bool purchasing;

        /// <summary>
        /// Transaction state codes expected as the first |-separated token of an
        /// OnTransactionUpdated message.
        /// </summary>
        private const string PURCHASE_SUCCEED = "0";
        private const string PURCHASE_FAILED = "1";
        private const string RESTORE_SUCCEED = "2";
        private const string RESTORE_FAILED = "3";
        /// <summary>
        /// Localization keys looked up through LocalizationManager for the status text shown over
        /// the mask.
        /// </summary>
        private const string PURCHASING_KEY = "PURCHASE_IN";
        private const string PURCHASE_SUCCESS_KEY = "PURCHASE_SUCCESS";
        private const string PURCHASE_FAILED_KEY = "PURCHASE_FAILED";
        private const string RESTOSING_KEY = "RESTORE_IN";
        private const string RESTOSE_SUCCESS_KEY = "RESTORE_SUCCESS";
        private const string RESTOSE_FAILED_KEY = "RESTORE_FAILED";

        /// <summary>
        /// Initialize IAP products
        /// </summary>
        public void Initialize()
        {
            // A null list skips native setup entirely.
            if (iapProducts != null)
            {
                string products = string.Empty;
                foreach (IAPProduct product in iapProducts)
                {
                    // Ids are joined with a trailing separator, so ids "a" and "b" give "a|b|".
                    products += product.productId + "|";
                }
                // An empty list yields an empty string, and then the native side is not called.
                if (!products.Equals(string.Empty))
                {
                    InitializeProducts(products);
                }
            }
        }

        private void InitializeProducts(string products)
        {
            // Reaches the current Unity Android activity through UnityPlayer and calls its Java
            // initProducts method with the joined id string.
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer != null)
            {
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                if (activity != null)
                {
                    activity.Call("initProducts", products);
                }
            }
        }

        /// <summary>
        /// Get IAP product by product key
        /// </summary>
        public IAPProduct GetProduct(string key)
        {
            // Linear scan with case-sensitive ordinal comparison; if ids repeat, the first match
            // wins, and null is returned when none match.
            foreach (IAPProduct product in iapProducts)
            {
                if (product.productId.Equals(key))
                {
                    return product;
                }
            }

            return null;
        }

        /// <summary>
        /// Buy an IAP product
        /// </summary>
        /// <param name="key"></param>
        /// <param name="iapResponse"></param>
        public void Buy(string key, IAPResponse iapResponse = null)
        {
            // A pending purchase or restore makes this call a silent no-op.
            if (purchasing)
            {
                return;
            }

            IAPProduct product = GetProduct(key);
            if (product == null)
            {
                // Unknown ids are only logged; the UI is not changed and no native call is made.
                Debug.Log("StoreManager.Buy, can not find product " + key);
                return;
            }

            // The mask is shown non-interactable before the native call, blocking input while it
            // runs.
            maskButton.gameObject.SetActive(true);
            maskButton.interactable = false;

            bool success = false;
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer != null)
            {
                AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                if (activity != null)
                {
                    // success stays false unless the activity returns true from its buy method.
                    success = activity.Call<bool>("buy", product.productId);
                }
            }

            // On success the flag and listener stay stored until OnTransactionUpdated arrives. On
            // failure nothing is pending: the failure text shows and the mask becomes interactable
            // again while staying active.
            if (success)
            {
                text.text = LocalizationManager.instance.GetLocalizedValue(PURCHASING_KEY);

                purchasing = true;

                this.iapResponse = iapResponse;
            }
            else
            {
                text.text = LocalizationManager.instance.GetLocalizedValue(PURCHASE_FAILED_KEY);

                maskButton.interactable = true;
            }
        }

        /// <summary>
        /// Restore IAP product
        /// </summary>
        public void Restore(IAPResponse iapResponse = null)
        {
            if (purchasing)
            {
                return;
            }

            // Marks a transaction pending and locks the mask; that state ends only when
            // OnTransactionUpdated runs.
            purchasing = true;

            this.iapResponse = iapResponse;

            maskButton.gameObject.SetActive(true);
            maskButton.interactable = false;

            text.text = LocalizationManager.instance.GetLocalizedValue(RESTOSING_KEY);
        }

        /// <summary>
        /// Callback for transaction updated
        /// </summary>
        public void OnTransactionUpdated(string message)
        {
            // Example: "0|hero2" splits into state "0" and product id "hero2". Messages with fewer
            // than two tokens are ignored without touching the pending state.
            string[] tokens = message.Split('|');  // message = transactionState + "|" + productIdentifier
            if (tokens == null || tokens.Length < 2)
            {
                return;
            }

            // Any well-formed message ends the pending state, even one whose code matches none of
            // the four branches. Such a code changes no text, calls no listener and grants
            // nothing, but still re-enables the mask.
            purchasing = false;

            bool reward = false;
            // Codes "0" and "2" count as success and set reward; "1" and "3" report false to the
            // listener.
            if (tokens[0].CompareTo(PURCHASE_SUCCEED) == 0)
            {
                text.text = LocalizationManager.instance.GetLocalizedValue(PURCHASE_SUCCESS_KEY);

                reward = true;

                // The listener stored by the last started Buy or Restore receives the product id
                // from the message, not the id that was requested.
                if (iapResponse != null)
                {
                    iapResponse.OnIAPResponse(tokens[1], true);
                }
            }
            else if (tokens[0].CompareTo(PURCHASE_FAILED) == 0)
            {
                text.text = LocalizationManager.instance.GetLocalizedValue(PURCHASE_FAILED_KEY);

                if (iapResponse != null)
                {
                    iapResponse.OnIAPResponse(tokens[1], false);
                }
            }
            else if (tokens[0].CompareTo(RESTORE_SUCCEED) == 0)
            {
                text.text = LocalizationManager.instance.GetLocalizedValue(RESTOSE_SUCCESS_KEY);

                reward = true;

                if (iapResponse != null)
                {
                    iapResponse.OnIAPResponse(tokens[1], true);
                }
            }
            else if (tokens[0].CompareTo(RESTORE_FAILED) == 0)
            {
                text.text = LocalizationManager.instance.GetLocalizedValue(RESTOSE_FAILED_KEY);

                if (iapResponse != null)
                {
                    iapResponse.OnIAPResponse(tokens[1], false);
                }
            }

            // A reward activates the character whose id equals the message's product id, but only
            // if a CharacterLibrary instance exists.
            if (reward)
            {
                if (TeltaNix.Utils.Singleton<Manager.CharacterLibrary>.instance != null)
                {
                    TeltaNix.Utils.Singleton<Manager.CharacterLibrary>.instance.ActivateCharacter(tokens[1]);
                }
            }

            maskButton.interactable = true;
        }

        /// <summary>
        /// Callback for price updated
        /// </summary>
        public void OnPriceLocaleUpdated(string message)
        {
            // Expects "productId\tprice"; tokens beyond the second are ignored.
            string[] tokens = message.Split('\t');
            if (tokens == null || tokens.Length < 2)
            {
                return;
            }

            // Only the first product with that id gets the price; an unknown id changes nothing.
            foreach (IAPProduct product in iapProducts)
            {
                if (product.productId.Equals(tokens[0]))
                {
                    product.price = tokens[1];

                    break;
                }
            }
        }

        /// <summary>
        /// Check if application can request user review
        /// </summary>
        /// <returns></returns>
        public bool CanRequestReview()
        {
            return false;
        }

        /// <summary>
        /// Request user review
        /// </summary>
        public void RequestReview()
        {
        }

        public void PasteBoard(string text)
        {
        }

        /// <summary>
        /// Open App Store, preload an App in App Store
        /// </summary>
        /// <param name="id">App id</param>
        public void PreloadAppStore(string id)
        {
        }

        /// <summary>
        /// Open App Store
        /// </summary>
        public void OpenAppStore()
        {
        }

    }
}
