/*
 * Drives the character shop screen. Enabling it shows the currency bar and banner ad, moves the
 * camera to its target and switches the UI to the shop; disabling undoes each of these.
 * LoadCharacter fills in the name, stat sliders, lock state, prices and buttons for the index
 * taken from ShopManager. Buying goes through a prompt window whose id (10 for coins, 20 for
 * in-app purchase) routes OnWindowResponse. A coin purchase unlocks at once, while an in-app
 * purchase unlocks when the store answers OnIAPResponse with success.
 */
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Utils;
using TeltaNix.Audio;
using TeltaNix.Window;
using TeltaNix.Localization;
using TeltaNix.Currency;
using TeltaNix.Bridge;

namespace TeltaNix.Manager
{
	public class CharacterManager : Singleton<CharacterManager>, IWindowResponse, IAPResponse
	{
		public Text characterName;
		public Slider healthSlider;
		public Slider speedSlider;
		public Slider turnSlider;

		public GameObject restorePurchaseButton;
		public GameObject lockIcon;
		public GameObject purchaseGroup;
		public Text coinPrice;
		public Text iapPrice;

		public GameObject selectButton;

        public GameObject purchaseButton;
		public GameObject selectedText;

		public CustomWindow coinWindow;
		public CustomWindow iapWindow;

        public Button prevButton;
        public Button nextButton;

        public AudioClip flip;

        private void Start()
		{
			// hide some
			if(restorePurchaseButton != null)
			{
				restorePurchaseButton.SetActive(false);
			}
		}

		private void OnEnable()
		{
			if(CurrencyManager.instance != null)
			{
				CurrencyManager.instance.ShowCurrencyBar();
			}
			if(BridgeManager.instance != null)
			{
				BridgeManager.instance.ShowBannerAd(null);
			}
			if(CameraManager.instance != null)
			{
				CameraManager.instance.MoveToTarget();
			}

			// notify UI change
			UIManager.instance.ShopBtn();
		}

		private void OnDisable()
		{
			if(CurrencyManager.instance != null)
			{
				CurrencyManager.instance.CloseCurrencyBar();
			}
			if(BridgeManager.instance != null)
			{
				BridgeManager.instance.HideBannerAd(null);
			}
			if(CameraManager.instance != null)
			{
				CameraManager.instance.BackToInit();
			}

			// notify UI change
			UIManager.instance.CloseShopBtn();
		}

		public void Show()
		{
			gameObject.SetActive(true);

			// update
			LoadCharacter();
		}

		/// <summary>
		/// Set while LoadCharacter refreshes the panel, so OnPrevSelected and OnNextSelected ignore
		/// presses during it.
		/// </summary>
		private bool loading;
		/// <summary>
		/// Index of the shown character, reread from ShopManager.currentVehicle on every
		/// LoadCharacter and used by the purchase handlers.
		/// </summary>
		private int currentCharacterIndex;
		private const string characterSelected = "CHARACTER_SELECTED";

		public void LoadCharacter()
		{
			currentCharacterIndex = ShopManager.instance.currentVehicle;
			// load
			Character character = CharacterLibrary.instance.GetCharacter(currentCharacterIndex);
			if(character == null)
			{
				// An index outside the list leaves the panel as it was, and loading is never set.
				return;
			}

            loading = true;

            characterName.text = LocalizationManager.instance.GetLocalizedValue(character.characterName);

			healthSlider.value = character.health;
			speedSlider.value = character.speed;
			// The turn slider is inverted: with maxValue 10, a turn of 3 shows 7.
			turnSlider.value = turnSlider.maxValue - character.turn;

			// unlock or not
			bool active = character.IsActive();
            // The first character always counts as unlocked, whatever its saved flag.
            if(currentCharacterIndex == 0) {
                active = true;
            }
			lockIcon.SetActive(!active);
			purchaseGroup.SetActive(!active);
			// Prices are refreshed only for locked characters; the in-app price text keeps its old
			// value when the store has no such product.
			if(!active)
			{
				// by coin
				coinPrice.text = character.coinPrice.ToString();

				// by iap
				IAPProduct product = StoreManager.instance.GetProduct(character.iapProductId);
				if(product != null)
				{
					iapPrice.text = product.price;
				}
			}

			// select or not
			if(currentCharacterIndex == GameManager.instance.selectedSkin)
			{
				// The shown character is the selected skin, so only the label shows. Otherwise an
				// unlocked character offers select and a locked one offers purchase.
				selectedText.SetActive(true);
                purchaseButton.SetActive(false);
				selectButton.SetActive(false);
			}
			else
			{
				selectedText.SetActive(false);
                purchaseButton.SetActive(!active);
				selectButton.SetActive(active);
			}

            loading = false;
        }

		public void OnLeaveCharacterPanel()
		{
			if(AudioPlayer.instance != null)
			{
				AudioPlayer.instance.PlaySFX(0.7f);
			}

			gameObject.SetActive(false);
			GameManager.instance.LeaveGarage();
		}

		public void OnPrevSelected()
		{
            // Ignored while a refresh is under way.
            if (loading) return;
            AudioPlayer.instance.PlaySFX(flip, 1f);

            CharacterLibrary.instance.PrevCharacter();

			LoadCharacter();
		}

		public void OnNextSelected()
		{
            if (loading) return;
            AudioPlayer.instance.PlaySFX(flip, 1f);

            CharacterLibrary.instance.NextCharacter();

			LoadCharacter();
		}

		public void OnSelectCharacter()
		{
			if(AudioPlayer.instance != null)
			{
				AudioPlayer.instance.PlaySFX(1f);
			}

            // Reloaded so the selected label and buttons follow the new choice.
            ShopManager.instance.SelectBtn();
			LoadCharacter();
		}

		public void OnRestorePurchase()
		{
			if(AudioPlayer.instance != null)
			{
				AudioPlayer.instance.PlaySFX(1f);
			}

			if(StoreManager.instance != null)
			{
				// This object is handed to the store as its response target.
				StoreManager.instance.Restore(this);
			}
		}

		public void OnPurchaseCharacter()
		{
			if(AudioPlayer.instance != null)
			{
				AudioPlayer.instance.PlaySFX(1f);
			}

			// show up prompt
			WindowManager windowManager = WindowManager.instance;
			if(windowManager == null)
			{
				return;
			}

			Character character = CharacterLibrary.instance.GetCharacter(currentCharacterIndex);
			if(character == null)
			{
				return;
			}
			if(LocalizationManager.instance == null)
			{
				return;
			}
			// Coins are offered when the balance covers the price, e.g. balance 500 and price 300
			// opens window 10. Otherwise window 20 offers the in-app purchase, and no window opens
			// when the store has no such product.
			if(CurrencyManager.instance.balance >= character.coinPrice)
			{
				// prompt with coin
				windowManager.Initialize(
					10, this,
					string.Format(LocalizationManager.instance.GetLocalizedValue(coinWindow.textKey), character.coinPrice),
					LocalizationManager.instance.GetLocalizedValue(coinWindow.confirmKey),
					LocalizationManager.instance.GetLocalizedValue(coinWindow.cancelKey),
					coinWindow.confirmActive, coinWindow.cancelActive, coinWindow.tapActive, coinWindow.closeActive);
			}
			else
			{
				IAPProduct product = StoreManager.instance.GetProduct(character.iapProductId);
				if(product != null)
				{
					// prompt with iap
					windowManager.Initialize(
						20, this,
						string.Format(LocalizationManager.instance.GetLocalizedValue(iapWindow.textKey), product.price),
						LocalizationManager.instance.GetLocalizedValue(iapWindow.confirmKey),
						LocalizationManager.instance.GetLocalizedValue(iapWindow.cancelKey),
						iapWindow.confirmActive, iapWindow.cancelActive, iapWindow.tapActive, iapWindow.closeActive);
				}
			}
		}

		public void OnWindowResponse(int windowId, ResponseCode response)
		{
			switch (windowId)
			{
				// Coin prompt confirmed: the price is deducted, the character is unlocked and the
				// panel is redrawn.
				case 10:	// coin
				{
					if(response == ResponseCode.YES)
					{
						// consume
                        CurrencyManager.instance.Consume(CharacterLibrary.instance.GetCharacter(currentCharacterIndex).coinPrice);

						// unlocked
						CharacterLibrary.instance.GetCharacter(currentCharacterIndex).SetActive(true);

						// reload character
						LoadCharacter();
					}
					break;
				}
				case 20:	// iap
				{
					if(response == ResponseCode.YES)
					{
						// Only starts the store purchase; the unlock happens later in
						// OnIAPResponse.
						IAPProduct product = StoreManager.instance.GetProduct(CharacterLibrary.instance.GetCharacter(currentCharacterIndex).iapProductId);
						// go
						StoreManager.instance.Buy(product.productId, this);
					}
					break;
				}
				default:
					break;
			}
		}

		public void OnIAPResponse(string product, bool flag)
		{
			// On success the character at currentCharacterIndex is unlocked and redrawn; a failed
			// purchase changes nothing.
			if(flag)
			{
				// activate
				Character character = CharacterLibrary.instance.GetCharacter(currentCharacterIndex);
				if(character != null)
				{
					character.SetActive(true);

					// reload
					LoadCharacter();
				}
			}
		}

	} // end of class

} // end of namespace
