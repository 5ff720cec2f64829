/*
 * Builds the WorldMap scene in code: the audio manager, save service and skin manager come first,
 * then a canvas holding the dressing-room menu button and popup, the age gate, the video-ad panel,
 * the Facebook button and, last, the WorldMap component. The canvas stays inactive while children
 * are added and fields assigned, then is activated once at the end. The menu button and the popup
 * are given the same two BoneAnimations as their regular and Garfield prefabs. The popup's isOn
 * flag is driven by the button listeners and by the purchase handler. WorldMap is wired to the
 * save service and age gate made here.
 */
using QuameVio.KittyPawp;
using SmoothMoves;
using Store;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static KittyPawp.Example.Prefabs;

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
            // The save service is kept in a local because WorldMap's saveService field is set to
            // this same instance near the end.
            SaveService saveService = new GameObject("SaveService").AddComponent<SaveService>();
            Prefabs.KittySkinManager();

            // Built inactive and wired, then woken at once, as a loaded scene is.
            GameObject canvas = new GameObject("Canvas");
            // Unity does not run Awake or OnEnable on components under an inactive GameObject, so
            // every field assigned below is in place before those calls happen.
            canvas.SetActive(false);
            Prefabs.Localization(canvas);

            // Each BoneAnimation is created once and shared by the menu button and the popup.
            BoneAnimation kitty = KittyArt("Kitty");
            BoneAnimation garfield = KittyArt("Garfield");

            DressingRoomButton menuButton = Add<DressingRoomButton>(canvas, "DressingRoomButton");
            // The background Image sits on the button's own GameObject, next to the Button added
            // later.
            menuButton.backgroundImage = menuButton.gameObject.AddComponent<Image>();
            menuButton.regularBackgroundSprite = new Sprite { name = "RegularBackground" };
            menuButton.garfieldBackgroundSprite = new Sprite { name = "GarfieldBackground" };
            // newKittyObject is the GameObject of a "NEW!" label made under the button.
            menuButton.newKittyObject = Label(menuButton.gameObject, "NewKitty", "NEW!").gameObject;
            Transform menuPlacement = Prefabs.Child(menuButton.gameObject, "AnimationPlacement").transform;
            // The Set calls nest: each outer call takes the object the inner call returned, so all
            // three named fields go to the menu button.
            Prefabs.Set(Prefabs.Set(Prefabs.Set(menuButton, "boneAnimationPrefab", kitty), "garfieldBoneAnimationPrefab", garfield), "animationPlacement", menuPlacement);

            DressingRoomPopup popup = DressingRoom(canvas, kitty, garfield);
            // The popup gets a back reference to the menu button it was opened from.
            popup.dressingRoomButton = menuButton;
            // The buttons' scene calls: the menu button opens the store, its close button shuts it.
            menuButton.gameObject.AddComponent<Button>().onClick.AddListener(() => popup.isOn = true);
            popup.closeButton.onClick.AddListener(() => popup.isOn = false);
            // A purchase request goes to the app store; once it has answered, the store reopens on
            // the kitty that the popup remembered.
            popup.RequestEvent += (skin, price) =>
            {
                // The store is turned off before the request and turned on again when
                // RequestPurchase returns.
                popup.isOn = false;
                AppStore.RequestPurchase(skin, price);
                popup.isOn = true;
            };

            // The age gate is kept for WorldMap's ageGatePopup field.
            ConfirmPopup ageGate = Prefabs.AgeGate(canvas);

            VideoAd(canvas);

            Button facebookButton = NamedButton(canvas, "Facebook");
            // Unity throws when assigning a tag that is not defined in the project's tag list, so
            // "facebook" must exist there.
            facebookButton.gameObject.tag = "facebook";
            // WorldMap is added to the canvas itself, after every other child, so all of its
            // fields can be set before activation.
            WorldMap worldMap = canvas.AddComponent<WorldMap>();
            Prefabs.Set(Prefabs.Set(Prefabs.Set(worldMap, "facebookButton", facebookButton), "saveService", saveService), "ageGatePopup", ageGate);
            // The social service is built from fixed player values.
            worldMap.socialService = new KittyPawpSocialService("player-1", "Player", "player@example.com");
            // Activation runs Awake on everything added above, in one pass.
            canvas.SetActive(true);
        }

        /// <summary>
        /// Builds the dressing-room popup with its labels, buttons and groups, and returns it with
        /// its three animation fields set.
        /// </summary>
        static DressingRoomPopup DressingRoom(GameObject canvas, BoneAnimation kitty, BoneAnimation garfield)
        {
            DressingRoomPopup popup = Add<DressingRoomPopup>(canvas, "DressingRoomPopup");
            GameObject root = popup.gameObject;
            // The root starts inactive, so activating the canvas does not show the popup.
            root.SetActive(false);
            root.AddComponent<Animator>();
            popup.title = Label(root, "Title", "Dressing Room");
            popup.kittyName = Label(root, "KittyName", string.Empty);
            // Unlike the other labels, the gold name is a bare TextMeshProUGUI that is given a new
            // font here.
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
            // The buy button, both price labels and the coin icon sit under buyGroup, so they
            // share that one parent object.
            popup.buyButton = NamedButton(popup.buyGroup, "Buy");
            popup.moneyPriceText = Label(popup.buyGroup, "MoneyPrice", string.Empty);
            popup.virtualPriceText = Label(popup.buyGroup, "VirtualPrice", string.Empty);
            popup.virtualCurrencyIcon = Prefabs.Child(popup.buyGroup, "CoinIcon");
            popup.redeemGroup = Prefabs.Child(root, "RedeemGroup");
            popup.redeemButton = NamedButton(popup.redeemGroup, "Redeem");
            // selectedGroup and comingSoonImage are the GameObjects of plain labels.
            popup.selectedGroup = Label(root, "Selected", "Selected").gameObject;
            popup.comingSoonImage = Label(root, "ComingSoon", "Coming soon").gameObject;
            popup.specialEventGroup = Prefabs.Child(root, "SpecialEvent");
            popup.specialEventTimerText = Label(popup.specialEventGroup, "Timer", string.Empty);
            Transform placement = Prefabs.Child(root, "AnimationPlacement").transform;
            // The outermost Set returns the popup, with its two prefab fields and its placement
            // set.
            return Prefabs.Set(Prefabs.Set(Prefabs.Set(popup, "boneAnimationPrefab", kitty), "garfieldBoneAnimationPrefab", garfield), "animationPlacement", placement);
        }

        /// <summary>
        /// Makes a named prefab object with a SkinnedMeshRenderer added ahead of the BoneAnimation
        /// component it returns.
        /// </summary>
        static BoneAnimation KittyArt(string name)
        {
            GameObject art = Prefabs.Prefab(name);
            art.AddComponent<SkinnedMeshRenderer>();
            return art.AddComponent<BoneAnimation>();
        }
    }
}
