using QuameVio.KittyPawp;
using SmoothMoves;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace KittyPawp.Example
{
    /// <summary>
    /// The WorldMap scene as its scene file would hold it: the skin store with its menu button,
    /// the rewarded-video panel, the Facebook button and the age gate.
    /// </summary>
    public static class WorldMapScene
    {
        public static void Build()
        {
            Prefabs.AudioManager();
            SaveService saveService = new GameObject("SaveService").AddComponent<SaveService>();
            Kitties();

            // Built inactive and wired, then woken at once, as a loaded scene is.
            GameObject canvas = new GameObject("Canvas");
            canvas.SetActive(false);
            Localization localization = new GameObject("Localization").AddComponent<Localization>();
            localization.parentObjects = new[] { canvas };
            localization.locales = new[] { "en" };
            localization.fonts = new[] { new Font() };
            localization.tmproFonts = new[] { new TextMeshProFont() };

            BoneAnimation kitty = KittyArt("Kitty");
            BoneAnimation garfield = KittyArt("Garfield");

            DressingRoomButton menuButton = Add<DressingRoomButton>(canvas, "DressingRoomButton");
            menuButton.backgroundImage = menuButton.gameObject.AddComponent<Image>();
            menuButton.regularBackgroundSprite = new Sprite { name = "RegularBackground" };
            menuButton.garfieldBackgroundSprite = new Sprite { name = "GarfieldBackground" };
            menuButton.newKittyObject = Label(menuButton.gameObject, "NewKitty", "NEW!").gameObject;
            Transform menuPlacement = Prefabs.Child(menuButton.gameObject, "AnimationPlacement").transform;
            Prefabs.Set(Prefabs.Set(Prefabs.Set(menuButton, "boneAnimationPrefab", kitty), "garfieldBoneAnimationPrefab", garfield), "animationPlacement", menuPlacement);

            DressingRoomPopup popup = DressingRoom(canvas, kitty, garfield);
            popup.dressingRoomButton = menuButton;
            // The buttons' scene calls: the menu button opens the store, its close button shuts it.
            menuButton.gameObject.AddComponent<Button>().onClick.AddListener(() => popup.isOn = true);
            popup.closeButton.onClick.AddListener(() => popup.isOn = false);

            ConfirmPopup ageGate = Add<ConfirmPopup>(canvas, "AgeGatePopup");
            ageGate.gameObject.SetActive(false);
            ageGate.gameObject.AddComponent<Animator>();
            Label(ageGate.gameObject, "Question", "Are you 13 or older?");
            Prefabs.Set(Prefabs.Set(ageGate, "confirmButton", NamedButton(ageGate.gameObject, "Yes")), "cancelButton", NamedButton(ageGate.gameObject, "No"));

            VideoAd videoAd = Add<VideoAd>(canvas, "VideoAd");
            GameObject panel = Prefabs.Child(videoAd.gameObject, "Panel");
            panel.transform.localPosition = new Vector3(0f, -600f, 0f);
            videoAd.baseTransform = panel.transform;
            videoAd.watchText = Label(panel, "WatchText", string.Empty);
            videoAd.watchButton = NamedButton(panel, "Watch");
            videoAd.buttonText = Label(videoAd.watchButton.gameObject, "ButtonText", string.Empty);
            videoAd.lifesIcon = Prefabs.Child(panel, "LifeIcon");
            videoAd.bubblesIcon = Prefabs.Child(panel, "BubblesIcon");
            videoAd.rowsIcon = Prefabs.Child(panel, "RowsIcon");

            WorldMap worldMap = canvas.AddComponent<WorldMap>();
            Prefabs.Set(Prefabs.Set(Prefabs.Set(worldMap, "facebookButton", NamedButton(canvas, "Facebook")), "saveService", saveService), "ageGatePopup", ageGate);
            worldMap.socialService = new KittyPawpSocialService("player-1", "Player", "player@example.com");
            canvas.SetActive(true);
        }

        /// <summary>
        /// The free kitty, two sold for coins, garfield sold for money, one coming soon, one whose
        /// sale has ended and one that is only a challenge prize.
        /// </summary>
        static void Kitties()
        {
            KittySkinManager manager = new GameObject("KittySkinManager").AddComponent<KittySkinManager>();
            manager.kittyNames = new[] { "default", "tabby", "siamese", "garfield", "tuxedo", "calico", "ginger" };
            manager.kittyTitles = new[] { "Kitty", "Tabby", "Siamese", "Garfield", "Tuxedo", "Calico", "Ginger" };
            manager.kittyDescriptions = new[] { "Always there", "Striped", "Blue eyes", "Loves lasagna", "Dressed up", "Three colours", "Challenge winner" };
            manager.kittyPrices = new[] { 0, 300, 500, -199, 800, 400, 0 };
            manager.kittyOrders = new[] { 0, 1, 2, 3, 4, 5, 6 };
            manager.kittyStartsAt = new[] { "", "", "", "", "2099-01-01", "2015-01-01", "" };
            manager.kittyEndsAt = new[] { "", "", "", "", "", "2015-02-01", "" };
            manager.kittyProductIds = new[] { "", "", "", "com.kittypawp.garfield", "", "", "" };
            manager.kittiesAvailableForPurchase = new[] { "default", "tabby", "siamese", "garfield", "tuxedo", "calico" };
            manager.kittyMaterials = new Material[manager.kittyNames.Length];
            for (int i = 0; i < manager.kittyNames.Length; i++)
            {
                manager.kittyMaterials[i] = new Material { name = manager.kittyNames[i] };
            }
        }

        static DressingRoomPopup DressingRoom(GameObject canvas, BoneAnimation kitty, BoneAnimation garfield)
        {
            DressingRoomPopup popup = Add<DressingRoomPopup>(canvas, "DressingRoomPopup");
            GameObject root = popup.gameObject;
            root.SetActive(false);
            root.AddComponent<Animator>();
            popup.title = Label(root, "Title", "Dressing Room");
            popup.kittyName = Label(root, "KittyName", string.Empty);
            popup.kittyNameGold = Add<TextMeshProUGUI>(root, "KittyNameGold");
            popup.kittyNameGold.font = new TextMeshProFont();
            popup.kittyDescription = Label(root, "KittyDescription", string.Empty);
            popup.priceText = Label(root, "Price", string.Empty);
            popup.closeButton = NamedButton(root, "Close");
            popup.leftButton = NamedButton(root, "<");
            popup.rightButton = NamedButton(root, ">");
            popup.selectButton = NamedButton(root, "Select");
            popup.playButton = NamedButton(root, "Play");
            popup.buyGroup = Prefabs.Child(root, "BuyGroup");
            popup.buyButton = NamedButton(popup.buyGroup, "Buy");
            popup.moneyPriceText = Label(popup.buyGroup, "MoneyPrice", string.Empty);
            popup.virtualPriceText = Label(popup.buyGroup, "VirtualPrice", string.Empty);
            popup.virtualCurrencyIcon = Prefabs.Child(popup.buyGroup, "CoinIcon");
            popup.redeemGroup = Prefabs.Child(root, "RedeemGroup");
            popup.redeemButton = NamedButton(popup.redeemGroup, "Redeem");
            popup.selectedGroup = Label(root, "Selected", "Selected").gameObject;
            popup.comingSoonImage = Label(root, "ComingSoon", "Coming soon").gameObject;
            popup.specialEventGroup = Prefabs.Child(root, "SpecialEvent");
            popup.specialEventTimerText = Label(popup.specialEventGroup, "Timer", string.Empty);
            Transform placement = Prefabs.Child(root, "AnimationPlacement").transform;
            return Prefabs.Set(Prefabs.Set(Prefabs.Set(popup, "boneAnimationPrefab", kitty), "garfieldBoneAnimationPrefab", garfield), "animationPlacement", placement);
        }

        static BoneAnimation KittyArt(string name)
        {
            GameObject art = Prefabs.Prefab(name);
            art.AddComponent<SkinnedMeshRenderer>();
            return art.AddComponent<BoneAnimation>();
        }

        /// <summary>
        /// A UI object: it has a RectTransform, as on a canvas.
        /// </summary>
        static T Add<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = Prefabs.Child(parent, name);
            child.AddComponent<RectTransform>();
            return child.AddComponent<T>();
        }

        static Text Label(GameObject parent, string name, string text)
        {
            Text label = Add<Text>(parent, name);
            label.text = text;
            return label;
        }

        /// <summary>
        /// A button labelled with its name.
        /// </summary>
        static Button NamedButton(GameObject parent, string name)
        {
            Button button = Add<Button>(parent, name);
            button.gameObject.AddComponent<Text>().text = name;
            return button;
        }
    }
}
