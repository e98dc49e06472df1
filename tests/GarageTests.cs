/*
 * Drives the garage, the coin balance and the store through the game's own scene by tapping
 * buttons by their labels and reading the lines shown on screen. Each test starts a fresh game
 * through GameTest, and the tests expect 500 coins and the Sedan selected at that point. Store
 * traffic goes through AndroidJavaObject, whose recorded calls and answerBuy switch the tests use.
 * Store callbacks are fed by hand as "state|product" and "product<TAB>price" strings.
 */
using UnityEngine;
using TeltaNix.Bridge;
using TeltaNix.Currency;
using TeltaNix.Manager;
using Xunit;

namespace Tests
{
    public class GarageTests : GameTest
    {
        private static CharacterManager Garage
        {
            get { return GameManager.instance.characterManager; }
        }

        private void OpenGarage()
        {
            // The one-second wait gives the garage time to appear before a test reads the screen.
            Start();
            Tap("Garage");
            Wait(1);
        }

        [Fact]
        public void BrowseBuyWithCoinsThroughTheDialogAndSelect()
        {
            OpenGarage();
            Assert.True(Shows("Vehicle: Sedan"));
            Assert.True(Shows("Selected: SELECTED"));
            // Prev from Sedan wraps back to the last vehicle, Police car. Two Next taps then pass
            // Sedan again and reach Taxi, which selectedSkin later shows is index 1.
            Tap("Prev");
            Assert.True(Shows("Vehicle: Police car"));
            Tap("Next");
            Tap("Next");
            Assert.True(Shows("Vehicle: Taxi"));
            Assert.True(Shows("Health: 4/10"));
            Assert.True(Shows("Turn: 5/10"));
            Assert.True(Shows("Locked"));
            Assert.True(Shows("Coin price: 300"));
            Assert.False(Shows("[Select]"));

            Tap("Buy");
            Assert.True(Shows("Message: Unlock this car for 300 coins?"));
            // Cancel must leave both the lock and the 500 coins untouched. Confirming after a
            // second Buy then spends the price: 500 - 300 = 200.
            Tap("Cancel");
            Assert.True(Shows("Locked"));
            Assert.Equal(500, CurrencyManager.instance.balance);

            Tap("Buy");
            Tap("Confirm");
            Assert.False(Shows("Locked"));
            Assert.Equal(200, CurrencyManager.instance.balance);

            Tap("Select");
            Assert.True(Shows("Selected: SELECTED"));
            Assert.Equal(1, GameManager.instance.selectedSkin);
            // Selecting replaces the player with a clone of the taxi prefab, so the name carries
            // "(Clone)" and the hit points match the Health of 4 shown earlier.
            Assert.Equal("TAXI car(Clone)", GameManager.instance.currentPlayer.name);
            Assert.Equal(4, GameManager.instance.currentPlayer.hitPoint);
        }

        [Fact]
        public void CoinsEarnedAndSpentAreKeptAcrossARestartAndNoMoreThanTheBalanceIsSpent()
        {
            Start();
            // 500 + 100 - 50 gives 550. A charge of 551 is one coin more than the balance, so it
            // is refused and the balance stays 550.
            CurrencyManager.instance.Earn(100);
            Assert.True(CurrencyManager.instance.Consume(50));
            Assert.False(CurrencyManager.instance.Consume(551));
            Assert.Equal(550, CurrencyManager.instance.balance);

            // The second Start reuses the same save folder, so 550 must be read back from the save
            // rather than reset to 500.
            Start();
            Assert.Equal(550, CurrencyManager.instance.balance);
        }

        [Fact]
        public void AnInAppPurchaseIsAnsweredUnpaid()
        {
            OpenGarage();
            Tap("Next");
            Tap("Next");
            Assert.True(Shows("IAP price: $1.99"));
            // With answerBuy left unset, the bridge records the buy and the purchase ends as
            // failed, so the car stays locked. Tapping the store mask then hides it.
            Tap("Buy");
            Assert.True(Shows("Message: Unlock this car for $1.99?"));
            Tap("Confirm");
            Assert.Contains("buy car_sports", AndroidJavaObject.calls);
            Assert.True(Shows("Store message: Purchase failed."));
            Assert.True(Shows("Locked"));
            Tap("Store mask");
            Assert.False(Shows("[Store mask]"));
        }

        [Fact]
        public void AnAcceptedPurchaseUnlocksTheVehicleAndBlocksAnotherUntilItEnds()
        {
            OpenGarage();
            Tap("Next");
            Tap("Next");
            AndroidJavaObject.answerBuy = true;
            Tap("Buy");
            Tap("Confirm");
            Assert.True(Shows("Store message: Purchasing..."));

            // While a purchase is pending, neither another Buy nor a Restore reaches the bridge,
            // so the recorded call count must not grow.
            int calls = AndroidJavaObject.calls.Count;
            StoreManager.instance.Buy("car_police");
            StoreManager.instance.Restore();
            Assert.Equal(calls, AndroidJavaObject.calls.Count);
            Assert.True(Shows("Store message: Purchasing..."));

            // State 0 with the pending product id completes the purchase and unlocks the taxi.
            StoreManager.instance.OnTransactionUpdated("0|car_sports");
            Assert.True(Shows("Store message: Purchase succeeded."));
            Assert.False(Shows("Locked"));
            Assert.True(Shows("[Select]"));
        }

        [Fact]
        public void TheStoreCallbacksFollowTheTransactionStateAndIgnoreWhatTheyCannotRead()
        {
            OpenGarage();
            StoreManager store = StoreManager.instance;
            Character taxi = CharacterLibrary.instance.GetCharacter(1);

            // The first two strings lack a product or carry an unknown state. The states that
            // follow map as 1 to a failed purchase, 3 to a failed restore and 2 to a restore, and
            // only state 2 unlocks the taxi.
            store.OnTransactionUpdated("0");
            store.OnTransactionUpdated("7|car_taxi");
            store.OnTransactionUpdated("1|car_taxi");
            Assert.Equal("Purchase failed.", store.text.text);
            store.OnTransactionUpdated("3|car_taxi");
            Assert.Equal("Restore failed.", store.text.text);
            Assert.False(taxi.IsActive());
            store.OnTransactionUpdated("2|car_taxi");
            Assert.Equal("Purchases restored.", store.text.text);
            Assert.True(taxi.IsActive());

            // A price update with no tab, or one naming an unknown product, must not disturb the
            // police car's price. The valid update is then shown on the police car's page.
            store.OnPriceLocaleUpdated("car_police");
            store.OnPriceLocaleUpdated("car_police\t3,49 EUR");
            store.OnPriceLocaleUpdated("unknown\t1 EUR");
            Assert.Equal("3,49 EUR", store.GetProduct("car_police").price);
            Tap("Prev");
            Assert.True(Shows("IAP price: 3,49 EUR"));
        }

        [Fact]
        public void FreeCoinsComeFromARewardedVideoInTheCurrencyBar()
        {
            OpenGarage();
            // The Free coins button is absent at first. After seven seconds it can be tapped, and
            // the reward adds 100 coins, taking the balance from 500 to 600 in both the balance
            // and the currency bar.
            Assert.False(Shows("[Free coins]"));
            Wait(7);
            Tap("Free coins");
            Wait(1);
            Assert.Equal(600, CurrencyManager.instance.balance);
            Assert.True(Shows("Coins: 600"));
        }

        [Fact]
        public void TheCoinShopOpensFromTheGarageAndItsPurchaseGoesToTheStore()
        {
            Start();
            // The Shop button is absent in the main menu and only appears in the garage. Buying a
            // coin pack closes the shop and hands the purchase to the store.
            Assert.False(Shows("[Shop]"));
            Tap("Garage");
            Wait(1);
            Tap("Shop");
            Assert.True(Shows("Coin shop"));
            Tap("Close shop");
            Assert.False(Shows("Coin shop"));

            Tap("Shop");
            Tap("Buy coins_small");
            Assert.False(Shows("Coin shop"));
            Assert.Contains("buy coins_small", AndroidJavaObject.calls);
            Assert.True(Shows("Store message: Purchase failed."));
        }
    }
}
