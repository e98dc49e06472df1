// Does Unity's part of a scene load: builds the scene's objects with the game's own
// components, sets their fields (as the scene file would) before Awake, and wires each button
// to its handler (as the inspector's onClick would). The tests build their scene with it too.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TeltaNix.Audio;
using TeltaNix.Bridge;
using TeltaNix.Currency;
using TeltaNix.DiffuseX;
using TeltaNix.Localization;
using TeltaNix.Manager;
using TeltaNix.Utils;
using TeltaNix.Window;

namespace Example
{
    /// <summary>
    /// Keeps the built hierarchy so that Tap and Screen can drive and read it after Load; both walk
    /// the objects in build order.
    /// </summary>
    public class Scene
    {
        /// <summary>
        /// Only objects made with no parent land here; their children are reached through
        /// GetComponentsInChildren.
        /// </summary>
        private readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>
        /// Each button made by Btn maps to the action its onClick would run; Tap looks it up here
        /// and invokes it.
        /// </summary>
        private readonly Dictionary<GameObject, Action> handlers = new Dictionary<GameObject, Action>();
        /// <summary>
        /// Parent for the next object Obj makes; null means a root. Only Under changes it.
        /// </summary>
        private Transform parent;

        /// <summary>
        /// Builds the scene of the given kind: race, story or challenge.
        /// </summary>
        public static Scene Load(string kind)
        {
            var scene = new Scene();
            // The Build call goes to Host.LoadScene as a callback, so kind is captured and the
            // scene returned here is the one Build fills.
            Host.LoadScene(() => scene.Build(kind));
            return scene;
        }

        /// <summary>
        /// Gives a named object under the current parent, or records it as a root; active false
        /// hides it at once, which also keeps it and its children out of Tap and Screen.
        /// </summary>
        private GameObject Obj(string name, bool active = true)
        {
            var obj = new GameObject(name);
            if (parent != null)
            {
                obj.transform.SetParent(parent);
            }
            else
            {
                roots.Add(obj);
            }
            obj.SetActive(active);
            return obj;
        }

        /// <summary>
        /// A fresh object carrying one component T, placed as Obj places it.
        /// </summary>
        private T Add<T>(string name, bool active = true) where T : Component, new()
        {
            return Obj(name, active).AddComponent<T>();
        }

        /// <summary>
        /// The objects made in build go under obj.
        /// </summary>
        private GameObject Under(GameObject obj, Action build)
        {
            // Saves the outer parent and restores it after build, so nested Under calls stack:
            // objects made inside Main panel's build go under it, and the next Panel goes back
            // under Canvas.
            Transform outer = parent;
            parent = obj.transform;
            build();
            parent = outer;
            return obj;
        }

        /// <summary>
        /// The Image gives the panel a line of its own in Screen, which lists an object with an
        /// Image by name.
        /// </summary>
        private GameObject Panel(string name, bool active, Action build)
        {
            GameObject panel = Obj(name, active);
            panel.AddComponent<Image>();
            return Under(panel, build);
        }

        private Text Label(string name, string text = "")
        {
            Text label = Add<Text>(name);
            label.text = text;
            return label;
        }

        /// <summary>
        /// Registers the handler under the button object; storing through the indexer lets a later
        /// assignment replace it, as the store mask does.
        /// </summary>
        private GameObject Btn(string name, Action handler, bool active = true)
        {
            GameObject button = Obj(name, active);
            button.AddComponent<Button>();
            handlers[button] = handler;
            return button;
        }

        private Slider Bar(string name, float max)
        {
            Slider slider = Add<Slider>(name);
            slider.maxValue = max;
            return slider;
        }

        /// <summary>
        /// A clip that carries only its name; the managers receive it through their clip fields.
        /// </summary>
        private static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }

        /// <summary>
        /// Managers come first, then the camera, the vehicles, the pool and spawner, and last the
        /// Canvas, whose panels are assigned into fields of GameManager, UIManager, StoreManager
        /// and others made earlier.
        /// </summary>
        private void Build(string kind)
        {
            Add<PlayerPrefsManager>("PlayerPrefsManager");
            Add<LocalizationManager>("LocalizationManager");
            AudioPlayer audio = Add<AudioPlayer>("AudioPlayer");
            // AudioPlayer's Awake looks up an AudioSource on its own object, so the source has to
            // be added here, before Awake, or PlaySFX would have none to play through.
            audio.gameObject.AddComponent<AudioSource>();
            audio.defaultClip = Clip("click");
            Add<AndroidBackQuit>("AndroidBackQuit");
            Add<GameServicesManager>("GameServicesManager");
            Add<DiffuseManager>("DiffuseManager");
            Add<ShareScreenShot>("ShareScreenShot");
            Add<ShopManager>("ShopManager");
            Add<LevelController>("LevelController");
            BridgeManager bridge = Add<BridgeManager>("BridgeManager");
            bridge.gameObject.AddComponent<AdsManager>();

            CameraManager cameraManager = Add<CameraManager>("Main Camera");
            cameraManager.gameObject.AddComponent<Camera>();
            // The garage view target sits at (0, 4, -6); MoveToTarget copies that position to the
            // camera and BackToInit returns it to where Awake found it.
            cameraManager.target = Obj("Garage view").transform;
            cameraManager.target.position = new Vector3(0, 4, -6);

            CharacterLibrary library = Add<CharacterLibrary>("CharacterLibrary");
            // Arguments are name key, pref key, health, speed, turn, coin price and IAP product
            // id; the sedan costs 0 coins.
            library.characters = new[]
            {
                Vehicle("VEHICLE_SEDAN", "SEDAN", 3, 5, 4, 0, "car_sedan"),
                Vehicle("VEHICLE_TAXI", "TAXI", 4, 6, 5, 300, "car_taxi"),
                Vehicle("VEHICLE_SPORTS", "SPORTS", 3, 9, 3, 1000, "car_sports"),
                Vehicle("VEHICLE_POLICE", "POLICE", 5, 8, 6, 2000, "car_police"),
            };

            ObjectPooling pool = Add<ObjectPooling>("Road objects");
            // The order matters: LevelController asks the pool for index 0 for an obstacle car and
            // 1 for a coin.
            pool.pooledPrefabs = new[] { Prefab("Obstacle car"), Prefab("Coin") };

            PlayerCarSpawner spawner = Add<PlayerCarSpawner>("PlayerCarSpawner");
            spawner.spawnPoint = Obj("Road").transform;
            // One car prefab per character at the same index, named after the pref key, for
            // example "SEDAN car", each with a PlayerCar so Screen can report its lane and hit
            // points.
            spawner.carPrefabs = new GameObject[library.characters.Length];
            for (int i = 0; i < library.characters.Length; i++)
            {
                spawner.carPrefabs[i] = Prefab(library.characters[i].characterPrefKey + " car");
                spawner.carPrefabs[i].AddComponent<PlayerCar>();
            }

            GameManager game = Add<GameManager>("GameManager");
            CurrencyManager currency = Add<CurrencyManager>("CurrencyManager");
            UIManager ui = Add<UIManager>("UIManager");
            StoreManager store = Add<StoreManager>("StoreManager");
            // Three product ids are the taxi, sports and police iapProductId values; the other two
            // are the ids the coin shop's buttons pass to OnPurchased.
            store.iapProducts = new List<IAPProduct>
            {
                Product("car_taxi", "$0.99"), Product("car_sports", "$1.99"), Product("car_police", "$2.99"),
                Product("coins_small", "$0.99"), Product("coins_large", "$4.99"),
            };

            // Everything on screen hangs under Canvas, so its build order is the order of Screen
            // lines and the order in which Tap counts same-named buttons.
            Under(Obj("Canvas"), () =>
            {
                // The main menu starts hidden while the settings panel starts shown.
                game.mainPanel = Panel("Main panel", false, () =>
                {
                    Label("Title", "RACING");
                    Btn("Play", game.OnStartGame);
                    Btn("Garage", game.OnOpenGarage);
                    Btn("Settings", game.OnShowSetting);
                    Btn("More games", game.OnShowMoreGame);
                    Btn("Leaderboard", game.OnShowLeaderboard);
                    Btn("Like us", game.OnShowLikeUs);
                    Btn("About us", game.OnShowAboutUs);
                });
                game.mainPanel.AddComponent<Animator>();

                game.settingPanel = Panel("Setting panel", true, () =>
                {
                    Label("Setting title", "SETTINGS");
                    Btn("Close settings", game.OnLeaveSetting);
                });

                BuildCurrency(currency, ui);
                game.characterManager = BuildGarage();
                game.stageManager = BuildStage(kind, ui);
                // Only the story scene builds the category and level lists.
                if (kind == "story")
                {
                    BuildLevelSelect();
                }

                ui.playButtons = Under(Obj("Play buttons", false), () =>
                {
                    // The lambda reads game.stageManager when tapped, which BuildStage has set by
                    // then.
                    Btn("Pause", () => game.stageManager.OnPauseGame());
                });

                WindowManager windows = Add<WindowManager>("WindowManager");
                Under(windows.gameObject, () =>
                {
                    // An empty build keeps Panel's Image and parenting; the controller's fields
                    // are filled in the Under call after, since it needs the component first.
                    CustomWindowController dialog = Panel("Dialog", true, () => { }).AddComponent<CustomWindowController>();
                    Under(dialog.gameObject, () =>
                    {
                        dialog.messageText = Label("Message");
                        dialog.confirmButton = Btn("Confirm", dialog.Confirm);
                        dialog.cancelButton = Btn("Cancel", dialog.Cancel);
                        // Tap and Close both cancel, like the Cancel button.
                        dialog.tapButton = Btn("Tap", dialog.Cancel);
                        dialog.closeButton = Btn("Close", dialog.Cancel);
                        // Btn returns the GameObject, so the button's label can be nested under
                        // it.
                        Under(dialog.confirmButton, () => dialog.confirmButtonText = Label("Confirm label"));
                        Under(dialog.cancelButton, () => dialog.cancelButtonText = Label("Cancel label"));
                    });
                });

                // the purchase mask hides itself when tapped, as its onClick is wired in the scene
                GameObject mask = Btn("Store mask", null, false);
                // The handler needs the mask variable, which only exists once Btn returns, so Btn
                // gets null and the real action replaces it in the dictionary.
                handlers[mask] = () => mask.SetActive(false);
                store.maskButton = mask.GetComponent<Button>();
                Under(mask, () => store.text = Label("Store message"));
            });
        }

        private void BuildCurrency(CurrencyManager currency, UIManager ui)
        {
            currency.currencyPrefsKey = "COINS";
            currency.coinRollingClip = Clip("coin roll");
            currency.coinSpendClip = Clip("coin spend");
            currency.coinPrefab = Prefab("Flying coin");
            currency.coinPrefab.AddComponent<Rigidbody2D>();
            currency.coinPrefab.AddComponent<CoinManager>();

            // The currency bar, the coin spawn point and the receiver all sit under the title bar,
            // which the currency manager keeps as titleBar.
            currency.titleBar = Under(Obj("Title bar"), () =>
            {
                CurrencyBarController bar = Add<CurrencyBarController>("Currency bar");
                currency.currencyBar = bar.gameObject;
                bar.freeCoinCountDuration = 5;
                bar.freeCoinCheckInterval = 1;
                Under(bar.gameObject, () =>
                {
                    bar.currencyText = Label("Coins");
                    // The free coin button, the next-free counter and the shop button start
                    // hidden.
                    bar.freeCoinObject = Btn("Free coins", bar.OnFreeCoinCollected, false);
                    bar.nextFreeObject = Obj("Next free coins", false);
                    Under(bar.nextFreeObject, () => bar.freeCoinCounter = Label("Free coins in"));
                    ui.shopButton = Btn("Shop", bar.OnClicked, false);
                });
                currency.spawnPoint = Obj("Coin spawn point");
                currency.receiver = Obj("Coin receiver");
            });

            currency.shopPanel = Panel("Coin shop", false, () =>
            {
                Label("Shop title", "COIN SHOP");
                // Each buy button passes a product id that is also in store.iapProducts.
                Btn("Buy coins_small", () => currency.OnPurchased("coins_small"));
                Btn("Buy coins_large", () => currency.OnPurchased("coins_large"));
                Btn("Close shop", currency.CloseShop);
            });
        }

        private CharacterManager BuildGarage()
        {
            // The garage panel starts shown; the two windows give text keys for a coin purchase
            // and an IAP purchase, both with YES and NO buttons.
            CharacterManager garage = Panel("Garage", true, () => { }).AddComponent<CharacterManager>();
            garage.flip = Clip("flip");
            garage.coinWindow = Window("BUY_WITH_COINS");
            garage.iapWindow = Window("BUY_WITH_IAP");
            Under(garage.gameObject, () =>
            {
                garage.characterName = Label("Vehicle");
                // Sliders run to 10, above the highest stat given in Build (speed 9).
                garage.healthSlider = Bar("Health", 10);
                garage.speedSlider = Bar("Speed", 10);
                garage.turnSlider = Bar("Turn", 10);
                garage.lockIcon = Add<Image>("Locked").gameObject;
                garage.purchaseGroup = Under(Obj("Prices"), () =>
                {
                    garage.coinPrice = Label("Coin price");
                    garage.iapPrice = Label("IAP price");
                });
                garage.selectedText = Label("Selected", "SELECTED").gameObject;
                garage.selectButton = Btn("Select", garage.OnSelectCharacter);
                garage.purchaseButton = Btn("Buy", garage.OnPurchaseCharacter);
                garage.restorePurchaseButton = Btn("Restore", garage.OnRestorePurchase);
                // Prev and Next are kept as Button components, whose interactable flag Tap checks
                // and Screen marks as (locked).
                garage.prevButton = Btn("Prev", garage.OnPrevSelected).GetComponent<Button>();
                garage.nextButton = Btn("Next", garage.OnNextSelected).GetComponent<Button>();
                Btn("Back", garage.OnLeaveCharacterPanel);
            });
            return garage;
        }

        private StageManager BuildStage(string kind, UIManager ui)
        {
            GameObject obj = Obj("Stage");
            // Story and challenge add their own subclass; the ?? chain falls back to a plain
            // StageManager, which makes the race.
            StoryStageManager story = kind == "story" ? obj.AddComponent<StoryStageManager>() : null;
            ChallengeStageManager challenge = kind == "challenge" ? obj.AddComponent<ChallengeStageManager>() : null;
            StageManager stage = story ?? challenge ?? obj.AddComponent<StageManager>();
            // race is true for any kind other than story or challenge; it decides which labels the
            // panels below get.
            bool race = story == null && challenge == null;
            if (!race)
            {
                // Only story and challenge get a StageLibrary; LevelController checks
                // StageLibrary.instance and its stage, and without one moves the road by its own
                // speed, spawnInterval and obstacleRate.
                StageLibrary library = Add<StageLibrary>("StageLibrary");
                library.maxStage = 10;
                library.minSpeedModifier = 1;
                library.maxSpeedModifier = 2;
                library.minSpawnInterval = 0.5f;
                library.maxSpawnInterval = 1;
                library.minBombSpawnRate = 0.1f;
                library.maxBombSpawnRate = 0.4f;
            }
            stage.uiManager = ui;
            stage.coinSpawn = Clip("coin spawn");
            Under(stage.gameObject, () =>
            {
                // Each panel starts hidden; the kind decides which subclass fields are filled, and
                // fields not built here stay unset.
                stage.infoPanel = Panel("Info panel", false, () =>
                {
                    Label("Info", "Steer with a touch on the left or right of the screen.");
                    if (story != null)
                    {
                        story.stageTitle = Label("Stage title");
                        story.targetTexts = Texts("Target");
                    }
                    if (challenge != null)
                    {
                        challenge.highscoreText = Label("Best coins");
                        challenge.timerText = Label("Best time");
                    }
                    Btn("Go", stage.OnConfirmInfo);
                });
                stage.playingPanel = Panel("Playing panel", false, () =>
                {
                    if (race)
                    {
                        stage.playingCoinText = Label("Coins earned");
                        stage.playingDistanceText = Label("Distance");
                        stage.playingBestDistanceText = Label("Best distance");
                    }
                    stage.playingHealthSlider = Bar("Hit points", 1);
                    if (story != null)
                    {
                        story.playingTitleText = Label("Stage coins");
                        story.playingTimerText = Label("Time");
                    }
                    if (challenge != null)
                    {
                        challenge.playingTitleText = Label("Stage coins");
                        challenge.playingTimerText = Label("Time");
                    }
                });
                stage.pausePanel = Panel("Pause panel", false, () =>
                {
                    Btn("Resume", stage.OnResumeGame);
                    Btn("Leave", stage.OnLeaveStage);
                });
                stage.winningPanel = Panel("Winning panel", false, () =>
                {
                    // only the race's StagePlaying and StageEnding fill these
                    if (race)
                    {
                        stage.screenshotLeft = Add<Image>("Screenshot start");
                        stage.screenshotRight = Add<Image>("Screenshot end");
                        stage.winningCoinText = Label("Coins");
                        stage.winningDistanceText = Label("Distance");
                        stage.winningAwardText = Label("Award");
                        stage.doubleAwardButton = Btn("Double", stage.OnDoubleReward);
                    }
                    // The coin spawn panel starts hidden inside the winning panel.
                    stage.coinSpawnPanel = Obj("Coin spawn panel", false);
                    Btn("Next", stage.OnNextStage);
                    Btn("Leave", stage.OnLeaveStage);
                    Btn("More games", stage.OnShowMoreGame);
                    if (story != null)
                    {
                        // Three star images for the story result, and three target labels with an
                        // Outline.
                        story.winningStars = new GameObject[3];
                        for (int i = 0; i < 3; i++)
                        {
                            story.winningStars[i] = Add<Image>("Star").gameObject;
                        }
                        story.winningTargetTexts = Texts("Target");
                        foreach (Text target in story.winningTargetTexts)
                        {
                            target.gameObject.AddComponent<Outline>();
                        }
                    }
                });
                // Story shows its targets again; challenge shows its final coins and time with a
                // NEW RECORD label for each.
                stage.losingPanel = Panel("Losing panel", false, () =>
                {
                    if (story != null)
                    {
                        story.losingTargetTexts = Texts("Target");
                    }
                    if (challenge != null)
                    {
                        challenge.finalScoreText = Label("Coins");
                        challenge.finalTimerText = Label("Time");
                        challenge.scoreRecord = Label("New best coins", "NEW RECORD").gameObject;
                        challenge.timerRecord = Label("New best time", "NEW RECORD").gameObject;
                    }
                    Btn("Retry", stage.OnRetryStage);
                    Btn("Leave", stage.OnLeaveStage);
                });
            });
            return stage;
        }

        /// <summary>
        /// Each call makes three new labels, name 1 to 3, under the current parent, so the info,
        /// winning and losing panels each own a separate set.
        /// </summary>
        private Text[] Texts(string name)
        {
            return new[] { Label(name + " 1"), Label(name + " 2"), Label(name + " 3") };
        }

        /// <summary>
        /// Two categories of levels, their panels and the button prefabs.
        /// </summary>
        private void BuildLevelSelect()
        {
            // Prefab keeps the template out of roots, so Screen and Tap never list it; the Name
            // label under it is the Text that CategoryButton.Awake finds and Initialize writes the
            // category name into.
            GameObject categoryButton = Prefab("Category");
            categoryButton.AddComponent<Button>();
            categoryButton.AddComponent<CategoryButton>();
            Under(categoryButton, () => Label("Name"));

            GameObject levelButton = Prefab("Level");
            levelButton.AddComponent<Button>();
            ListButton level = levelButton.AddComponent<ListButton>();
            Under(levelButton, () =>
            {
                Label("Number");
                // The done, current and locked flags and the three stars start hidden in the
                // template.
                level.doneFlag = Add<Image>("Done", false).gameObject;
                level.doingFlag = Add<Image>("Current", false).gameObject;
                level.lockFlag = Add<Image>("Locked", false).gameObject;
                level.stars = new GameObject[3];
                for (int i = 0; i < 3; i++)
                {
                    level.stars[i] = Add<Image>("Star", false).gameObject;
                }
            });

            CategoryLibrary library = Add<CategoryLibrary>("CategoryLibrary");
            // Both categories share the two button prefabs; City has 6 items and Desert 4.
            library.categories = new[]
            {
                new Category { categoryName = "City", categoryButtonPrefab = categoryButton, listButtonPrefab = levelButton, itemCount = 6, prefKey = "CITY" },
                new Category { categoryName = "Desert", categoryButtonPrefab = categoryButton, listButtonPrefab = levelButton, itemCount = 4, prefKey = "DESERT" },
            };

            // The category panel holds the Stars label and the Categories container.
            CategoryManager categories = Panel("Category select", true, () => { }).AddComponent<CategoryManager>();
            Under(categories.gameObject, () =>
            {
                categories.progressText = Label("Stars");
                categories.panel = Obj("Categories");
            });

            ListManager list = Panel("Level select", true, () => { }).AddComponent<ListManager>();
            list.itemCountPerPage = 4;
            list.flip = Clip("flip");
            Under(list.gameObject, () =>
            {
                list.progressText = Label("Stars");
                list.panel = Obj("Levels");
                list.prevButton = Btn("Prev page", list.OnPrevSelected).GetComponent<Button>();
                list.nextButton = Btn("Next page", list.OnNextSelected).GetComponent<Button>();
            });
        }

        private static Character Vehicle(string name, string prefKey, float health, float speed, float turn, int coinPrice, string iapProductId)
        {
            return new Character
            {
                characterName = name, characterPrefKey = prefKey, health = health, speed = speed, turn = turn,
                coinPrice = coinPrice, iapProductId = iapProductId,
            };
        }

        private static IAPProduct Product(string productId, string price)
        {
            return new IAPProduct { productId = productId, price = price };
        }

        private static CustomWindow Window(string textKey)
        {
            return new CustomWindow { textKey = textKey, confirmKey = "YES", cancelKey = "NO" };
        }

        private static GameObject Prefab(string name)
        {
            // The Image goes on the object Host.Prefab returns, so the prefab gets a line in
            // Screen.
            GameObject prefab = Host.Prefab(new GameObject(name));
            prefab.AddComponent<Image>();
            return prefab;
        }

        /// <summary>
        /// Taps the n-th button of that name, as its onClick would: only when it is active and
        /// interactable. A list or category button calls its own OnClicked.
        /// </summary>
        public bool Tap(string name, int n = 1)
        {
            // Walks active objects in build order and counts only buttons with the name: for n 2,
            // the first match drops n to 1 and is skipped, the second drops it to 0 and is taken.
            // An n of 0 or less takes the first match.
            foreach (GameObject obj in Active())
            {
                Button button = obj.GetComponent<Button>();
                // --n runs only for a named button, so other objects don't use up the count.
                if (button == null || !Named(obj, name) || --n > 0)
                {
                    continue;
                }
                // A chosen button that is not interactable ends the search with false, even when a
                // later button has the same name.
                if (!button.interactable)
                {
                    return false;
                }
                // A registered handler comes first; a list or category button made from a prefab
                // has none, so its own OnClicked runs; a button with neither still counts as
                // tapped.
                if (handlers.ContainsKey(obj))
                {
                    handlers[obj]();
                }
                else if (obj.GetComponent<ListButton>() != null)
                {
                    obj.GetComponent<ListButton>().OnClicked();
                }
                else if (obj.GetComponent<CategoryButton>() != null)
                {
                    obj.GetComponent<CategoryButton>().OnClicked();
                }
                return true;
            }
            return false;
        }

        private static bool Named(GameObject obj, string name)
        {
            // Instantiate's (Clone) suffix is dropped and case is ignored, so "tap level" matches
            // a clone named Level(Clone).
            return string.Equals(obj.name.Replace("(Clone)", ""), name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// GetComponentsInChildren without includeInactive skips inactive objects, so hidden panels
        /// and everything under them never appear; each root comes before its children.
        /// </summary>
        private IEnumerable<GameObject> Active()
        {
            foreach (GameObject root in roots)
            {
                foreach (Transform transform in root.GetComponentsInChildren<Transform>())
                {
                    yield return transform.gameObject;
                }
            }
        }

        /// <summary>
        /// What is on screen: the active objects' texts, sliders, images and buttons, the cars on
        /// the road, one line each.
        /// </summary>
        public List<string> Screen()
        {
            var lines = new List<string>();
            foreach (GameObject obj in Active())
            {
                string indent = "";
                // Two spaces per ancestor, so a button under Main panel under Canvas starts with
                // four spaces.
                for (Transform t = obj.transform.parent; t != null; t = t.parent)
                {
                    indent += "  ";
                }
                string name = obj.name.Replace("(Clone)", "");
                Vector3 at = obj.transform.position;
                // Only the first matching branch writes a line. PlayerCar comes first because car
                // prefabs also carry an Image, and objects with none of these components, such as
                // Canvas, print nothing.
                if (obj.GetComponent<PlayerCar>() != null)
                {
                    PlayerCar car = obj.GetComponent<PlayerCar>();
                    lines.Add(indent + name + ": lane " + car.lane + ", hit points " + car.hitPoint + "/" + car.carHitPoint);
                }
                else if (obj.GetComponent<Button>() != null)
                {
                    lines.Add(indent + "[" + name + "]" + (obj.GetComponent<Button>().interactable ? "" : " (locked)"));
                }
                else if (obj.GetComponent<Text>() != null)
                {
                    lines.Add(indent + name + ": " + obj.GetComponent<Text>().text);
                }
                else if (obj.GetComponent<Slider>() != null)
                {
                    lines.Add(indent + name + ": " + obj.GetComponent<Slider>().value + "/" + obj.GetComponent<Slider>().maxValue);
                }
                else if (obj.transform.parent != null && obj.transform.parent.GetComponent<ObjectPooling>() != null)
                {
                    // Pooled road objects keep their lane in position.x and metres ahead in
                    // position.y, as LevelController places them; F0 rounds y, so 37.6 prints as
                    // 38.
                    lines.Add(indent + name + ": lane " + (CarLane)(int)at.x + ", " + at.y.ToString("F0") + " m ahead");
                }
                else if (obj.GetComponent<Image>() != null)
                {
                    Sprite sprite = obj.GetComponent<Image>().sprite;
                    // An image without a sprite shows only its name, like a panel.
                    lines.Add(indent + name + (sprite != null ? ": " + sprite.name : ""));
                }
            }
            return lines;
        }
    }
}
