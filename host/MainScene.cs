/*
 * Builds the main game scene in code. It makes a canvas, a Managers object holding the game's
 * manager components, one board for each BoardManager.Board, the car cannon with its first car, an
 * explosion, the camera rig and the coins. Top-level objects are made inactive and collected in
 * roots. BuildMain fills their fields and button handlers, then switches the roots on, so each
 * component's Awake runs with its fields already set. Board and Controls attach slide and fade
 * animations to each board, and the BoardAnims gathered along the way become BoardManager.boards
 * in creation order. LanteraVideoAsset fills its private fields by reflection through Set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The main scene: camera, managers, the car cannon with its pooled car, coins, explosions, and
    /// the canvas with one board for each BoardManager.Board, in enum order.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// One CarBody is built per shop item. Together with ShopPages this sets the coin
        /// multiplier: 16 / 4 = 4 items per page.
        /// </summary>
        public const int ShopItems = 16;
        public const int ShopPages = 4;
        /// <summary>
        /// Assigned at the start of BuildMain, before any Board or Ui call that parents to it;
        /// Board places every board directly under this canvas.
        /// </summary>
        static RectTransform canvas;
        /// <summary>
        /// Holds every top-level object that BuildMain switches on at the end. It is cleared at the
        /// start of each build, so a later build never activates objects from an earlier one.
        /// </summary>
        static readonly List<GameObject> roots = new List<GameObject>();

        /// <summary>
        /// Creates a parentless object that is already inactive and registered in roots. Components
        /// added to it stay asleep until the final activation loop.
        /// </summary>
        static GameObject Root(string name)
        {
            var go = Node(name, null);
            // An inactive GameObject does not run Awake on components added to it. Their fields
            // can therefore be filled first.
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        /// <summary>
        /// Position and size are in the parent's local space, with a default size of 200 by 80.
        /// </summary>
        static RectTransform Ui(string name, Transform parent, float x = 0f, float y = 0f, float w = 200f, float h = 80f)
        {
            var go = new GameObject(name);
            var rect = go.AddComponent<RectTransform>();
            // Passing false keeps the local values set below, rather than preserving a world
            // position taken from a parentless start.
            rect.SetParent(parent, false);
            rect.localPosition = new Vector3(x, y, 0f);
            rect.sizeDelta = new Vector2(w, h);
            return rect;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            var t = Ui(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            return t;
        }

        static Image Picture(string name, Transform parent)
        {
            return Ui(name, parent).gameObject.AddComponent<Image>();
        }

        /// <summary>
        /// The Image gives the button a graphic. The caption, when given, becomes a child Text
        /// named Label.
        /// </summary>
        static Button Btn(string name, Transform parent, Action handler, string caption = null)
        {
            var rect = Ui(name, parent);
            rect.gameObject.AddComponent<Image>();
            var button = rect.gameObject.AddComponent<Button>();
            // onClick takes a UnityAction, not a System.Action, so the handler is wrapped in a
            // lambda.
            button.onClick.AddListener(() => handler());
            // With a null caption no Label child is made. The Restore button relies on this and
            // gets its two texts added separately.
            if (caption != null) Label("Label", rect, caption);
            return button;
        }

        /// <summary>
        /// Panels slide down by default, while Controls passes up for each control.
        /// </summary>
        static GuiRectAnim Slide(Transform t, GuiRectAnim.AnimDirection direction = GuiRectAnim.AnimDirection.down)
        {
            var anim = t.gameObject.AddComponent<GuiRectAnim>();
            anim.myDirection = direction;
            return anim;
        }

        static GuiImageAnim Fade(Image image)
        {
            return image.gameObject.AddComponent<GuiImageAnim>();
        }

        /// <summary>
        /// A board: a dimmer and one sliding panel; its controls slide in too.
        /// </summary>
        static RectTransform Board(BoardManager.Board board, List<BoardAnim> boards, out BoardAnim anim, bool dimmer = false)
        {
            // Every board is full canvas size (1080 by 1920) and is named from the enum value, for
            // example the shop value gives "shopBoard".
            var go = Ui(board + "Board", canvas, 0f, 0f, 1080f, 1920f);
            anim = go.gameObject.AddComponent<BoardAnim>();
            var panel = Ui("Panel", go, 0f, 0f, 1000f, 1600f);
            // Only the inner 1000 by 1600 panel slides. The board itself stays fixed so the dimmer
            // can cover the whole screen.
            anim.guiRectAnims = new[] { Slide(panel) };
            // Without a dimmer the array is empty rather than null. The same holds for
            // controllsAnims below.
            anim.guiImageAnims = dimmer ? new[] { Fade(Picture("Dimmer", go)) } : new GuiImageAnim[0];
            anim.controllsAnims = new GuiRectAnim[0];
            // The list order follows the order of Board calls, and that order is what BoardManager
            // receives.
            boards.Add(anim);
            return panel;
        }

        /// <summary>
        /// Replaces, rather than appends to, the board's control animations. Each control gets its
        /// own GuiRectAnim sliding up.
        /// </summary>
        static void Controls(BoardAnim board, params Component[] controls)
        {
            board.controllsAnims = Array.ConvertAll(controls, c => Slide(c.transform, GuiRectAnim.AnimDirection.up));
        }

        static void BuildMain()
        {
            // Clearing roots here matters because Root and the cannon code add to it.
            roots.Clear();

            var canvasGo = Root("Canvas");
            canvas = canvasGo.AddComponent<RectTransform>();
            // Same size as every board, so a board at (0, 0) fills the canvas exactly.
            canvas.sizeDelta = new Vector2(1080f, 1920f);
            canvasGo.AddComponent<Canvas>();

            var managers = Root("Managers");
            var game = managers.AddComponent<GameManager>();
            managers.AddComponent<CurrencyManager>();
            managers.AddComponent<Skidmarks>();
            managers.AddComponent<EventManager>();

            var colors = managers.AddComponent<FallingBallColorManager>();
            colors.bgGradientMaterial = new Material((Shader)null) { name = "BgGradient" };
            colors.colors = new[]
            {
                new FallingBallColorManager.ColorSettings { gradientUp = new Color(0.4f, 0.7f, 1f), gradientDown = new Color(0.1f, 0.3f, 0.6f) },
                new FallingBallColorManager.ColorSettings { gradientUp = new Color(1f, 0.7f, 0.4f), gradientDown = new Color(0.6f, 0.3f, 0.1f) },
            };
            // The dimmer wakes after the managers its Awake finds.

            var sfx = managers.AddComponent<FallingBallSfxManager>();
            // One clip per ClipType value. Filling by index casts i back to ClipType, so the names
            // line up only when the enum's values run 0 to n-1.
            sfx.clips = new AudioClip[Enum.GetValues(typeof(FallingBallSfxManager.ClipType)).Length];
            for (int i = 0; i < sfx.clips.Length; i++) sfx.clips[i] = AudioClip.Create(((FallingBallSfxManager.ClipType)i).ToString(), 1f);

            var boards = new List<BoardAnim>();
            BoardAnim anim;

            var level = managers.AddComponent<LevelManager>();
            var hud = Ui("Hud", canvas);
            level.levelTxt = Label("LevelText", hud);
            level.levelStepsFill = Picture("LevelStepsFill", hud);
            level.fillTrans = level.levelStepsFill.transform;
            // Four chunk indicators, matching the four chunk images of the continue popup.
            level.chunkIndicators = new GameObject[4];
            for (int i = 0; i < 4; i++) level.chunkIndicators[i] = Picture("ChunkIndicator" + i, hud).gameObject;
            level.specialChunkIndicator = Picture("SpecialChunkIndicator", hud).gameObject;
            level.levelStepsFillTriggers = new[] { 0f, 0.25f, 0.5f, 0.75f, 1f, 1f };

            // mainMenu
            var menu = Board(BoardManager.Board.mainMenu, boards, out anim);
            var tapToPlay = Label("TapToPlay", menu, "TAP TO PLAY");
            tapToPlay.gameObject.AddComponent<TapToPlayAnim>();
            // Menu buttons call straight into the components made above, so those components must
            // exist before these lines run.
            var shopButton = Btn("Shop", menu, () => game.ButtonShowShop());
            var noAdsButton = Btn("NoAds", menu, () => game.Button_NoAds());
            // Each on and off pair calls the same switch method. Both objects are handed to sfx
            // through the four arrays below.
            var soundOn = Btn("SoundOn", menu, () => sfx.SwitchSoundEnabled());
            var soundOff = Btn("SoundOff", menu, () => sfx.SwitchSoundEnabled());
            var vibrationOn = Btn("VibrationOn", menu, () => sfx.SwitchVibrationEnabled());
            var vibrationOff = Btn("VibrationOff", menu, () => sfx.SwitchVibrationEnabled());
            sfx.sfxOnGameObject = new[] { soundOn.gameObject };
            sfx.sfxOffGameObject = new[] { soundOff.gameObject };
            sfx.vibrationOnGameObject = new[] { vibrationOn.gameObject };
            sfx.vibrationOffGameObject = new[] { vibrationOff.gameObject };
            // Only vibrationOff starts hidden here.
            vibrationOff.gameObject.SetActive(false);
            var version = Label("Version", menu);
            version.gameObject.AddComponent<DisplayAppVersion>();
            var hand = Ui("Hand", menu).gameObject.AddComponent<HandAnim>();
            hand.frame0 = new[] { Picture("Frame0", hand.transform) };
            hand.frame1 = new[] { Picture("Frame1", hand.transform) };

            // continueGamePopup
            var cont = Board(BoardManager.Board.continueGamePopup, boards, out anim, true);
            // The controller sits on Managers, not on the popup. Its fields point into the popup's
            // panel.
            var continueController = managers.AddComponent<ContinueGameController>();
            continueController.gameoverPopupTimer = Picture("Timer", cont);
            continueController.chunks = new Image[4];
            for (int i = 0; i < 4; i++) continueController.chunks[i] = Picture("Chunk" + i, cont);
            continueController.parkedTxt = Label("Completed", cont);
            continueController.levelTxt = Label("Level", cont);
            // Wrapping each button in Slide gives the controller a GuiRectAnim to hold, with the
            // default down direction.
            continueController.noThanxButton = Slide(Btn("Restart", cont, () => continueController.Button_Restart(), "NO, THANKS").transform);
            continueController.continueButton = Slide(Btn("Continue", cont, () => continueController.Button_Resume(), "CONTINUE").transform);
            continueController.noAdsButton = Slide(Btn("PopupNoAds", cont, () => game.Button_NoAds(), "NO ADS").transform);
            continueController.timerCircle = Slide(Ui("TimerCircle", cont));
            var stats = Ui("Stats", cont);
            // The stats panel slides as a whole, carrying the three value labels made as its
            // children.
            continueController.statsPanel = Slide(stats);
            continueController.parkedCarsValue = Label("ParkedCars", stats);
            continueController.missesValue = Label("NearMisses", stats);
            continueController.coinsValue = Label("Coins", stats);

            // shop
            var shopPanel = Board(BoardManager.Board.shop, boards, out anim);
            var shop = managers.AddComponent<ShopManager>();
            // The shop's content is filled in by BuildShop, which also receives the board's
            // BoardAnim.
            BuildShop(shop, shopPanel, anim);

            // loadingScreen
            var loading = Board(BoardManager.Board.loadingScreen, boards, out anim, true);
            var loadingTxt = Label("Loading", loading, "LOADING");
            var loadingAnim = loadingTxt.gameObject.AddComponent<LoadingTxtAnim>();
            loadingAnim.txt = "LOADING";
            // Four suffixes, of zero to three dots, handed to LoadingTxtAnim with the base text.
            loadingAnim.suffixes = new[] { "", ".", "..", "..." };

            // gameplay
            var gameplay = Board(BoardManager.Board.gameplay, boards, out anim);
            var coinsText = Label("CoinsDisplay", gameplay);
            coinsText.gameObject.AddComponent<CoinsDisplay>();
            var points = managers.AddComponent<PointsManager>();
            points.pointTxt = Label("Points", gameplay);
            points.animCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            var combo = managers.AddComponent<ComboController>();
            combo.comboParent = Ui("Combo", gameplay);
            combo.comboTxt = Label("ComboText", combo.comboParent);
            combo.comboBg = Picture("ComboBg", combo.comboParent);
            // Built with Node instead of Root but handled the same way: made inactive and added to
            // roots, so it wakes in the final loop.
            var cannon = Node("CarsCannon", null);
            cannon.SetActive(false);
            roots.Add(cannon);
            var cars = cannon.AddComponent<CarsCannon>();
            cars.wowTxtText = Label("Wow", gameplay);
            cars.wowTxtAnim = Slide(cars.wowTxtText.transform);
            // The first car is built under the cannon and stays inactive with it until the roots
            // are switched on.
            cars.firstCarObject = CarObject(cannon.transform);
            cars.buforLength = 42;
            var nearMiss = managers.AddComponent<NearMissAnimManager>();
            // Parented to the canvas rather than the gameplay panel, so it sits outside every
            // board.
            var nearMissTxt = Ui("NearMiss", canvas);
            nearMissTxt.gameObject.AddComponent<NearMissTxtAnim>();
            Picture("NearMissBg", nearMissTxt);
            Label("NearMissText", nearMissTxt, "NEAR MISS!");
            nearMiss.firstObject = nearMissTxt.gameObject;

            // resultScreen
            var result = Board(BoardManager.Board.resultScreen, boards, out anim, true);
            var resultController = managers.AddComponent<ResultScreenController>();
            BuildResult(resultController, result);

            // waitForPM
            var wait = Board(BoardManager.Board.waitForPM, boards, out anim, true);
            Label("Wait", wait, "PLEASE WAIT");

            // dailyBonus
            var daily = Board(BoardManager.Board.dailyBonus, boards, out anim, true);
            // This board and rateMePopup set dontHideOther; no other board does.
            anim.dontHideOther = true;
            var dailyBonus = managers.AddComponent<DailyBonusManager>();
            BuildDailyBonus(dailyBonus, daily);

            // rateMePopup
            var rate = Board(BoardManager.Board.rateMePopup, boards, out anim, true);
            anim.dontHideOther = true;
            var rateMe = managers.AddComponent<RateMeController>();
            Label("RateMe", rate, "DO YOU LIKE THE GAME?");
            Btn("RateYes", rate, () => rateMe.Button_YES(), "YES");
            Btn("RateNo", rate, () => rateMe.Button_NO(), "NO");

            // loadingAd
            var loadingAd = Board(BoardManager.Board.loadingAd, boards, out anim, true);
            Label("LoadingAd", loadingAd, "LOADING AD");

            // Boards were added in the order of the Board calls above, which the class summary
            // requires to be the enum's order. A new board must be inserted at its enum position.
            managers.AddComponent<BoardManager>().boards = boards.ToArray();

            var plugins = managers.AddComponent<PluginsBinding>();
            plugins.debugObject = Label("Debug", canvas).gameObject;
            var debugInfo = plugins.debugObject.AddComponent<DisplayDebugInfo>();
            debugInfo.bgImage = Picture("DebugBg", plugins.debugObject.transform);
            plugins.editorEndGameAdTest = Ui("EditorEndGameAdTest", canvas).gameObject;
            // The price texts are children of the two NoAds buttons, one on the menu and one on
            // the continue popup.
            plugins.priceTexts = new[] { Label("NoAdsPrice", noAdsButton.transform) };
            plugins.priceTexts2 = new[] { Label("PopupNoAdsPrice", continueController.noAdsButton.transform) };
            // Holds one slot with no Text made for it.
            plugins.priceTexts3 = new Text[1];
            // The same two NoAds buttons whose price texts are set above.
            plugins.noAdsObjectsToDisableAfterRemovingAds = new[] { noAdsButton.gameObject, continueController.noAdsButton.gameObject };
            plugins.objectToDisableInReview = new[] { shopButton.gameObject };
            // The Restore button is made with no caption. Its text and shadow labels are added as
            // its children on the next two lines.
            plugins.restorePurchaseButtonObject = Btn("Restore", menu, () => plugins.RestoreInapps()).gameObject;
            plugins.restorePurchaseButtonTxt = Label("RestoreText", plugins.restorePurchaseButtonObject.transform, "RESTORE PURCHASES");
            plugins.restorePurchaseButtonTxtShadow = Label("RestoreShadow", plugins.restorePurchaseButtonObject.transform, "RESTORE PURCHASES");

            var banner = managers.AddComponent<BannerController>();
            // Three boards listed for the banner.
            banner.boardsWithBanner = new[] { BoardManager.Board.mainMenu, BoardManager.Board.continueGamePopup, BoardManager.Board.resultScreen };
            banner.editorBannerTest = Ui("EditorBannerTest", canvas).gameObject;
            var bannerBg = Picture("BannerBG", canvas);
            Fade(bannerBg);
            banner.bannerBG = bannerBg.gameObject;

            var crosspromo = managers.AddComponent<CrosspromoController>();
            crosspromo.boardsWithCrosspromoVideo = new[] { BoardManager.Board.mainMenu, BoardManager.Board.resultScreen };
            // Two positions, as many as boardsWithCrosspromoVideo.
            crosspromo.positions = new[] { new Vector2(-20f, 300f), new Vector2(-20f, 300f) };

            var bonus = Ui("BonusEffect", canvas);
            // Two child pictures, as many as the two curves given to BonusEffectController below.
            for (int i = 0; i < 2; i++) Picture("Bonus" + i, bonus);
            var bonusEffect = bonus.gameObject.AddComponent<BonusEffectController>();
            bonusEffect.anims = new[] { new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)), new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f)) };

            var explosions = managers.AddComponent<ExplosionManager>();
            // The first explosion hangs under Managers, with a child Fire particle system.
            explosions.firstExplosion = Node("Explosion", managers.transform);
            Add<ParticleSystem>(Node("Fire", explosions.firstExplosion.transform));
            Add<Explosion>(explosions.firstExplosion);


            var pm = Node("PM", managers.transform);
            pm.AddComponent<CrossRoad.PM>();
            managers.AddComponent<Bindings.LocalNotificationBinding>();
            managers.AddComponent<Utils.ApplicationPauseHelper>();

            var rig = Root("Camera Rig");
            // The rig starts 40 up and 20 back, tilted 50 degrees down around X.
            rig.transform.position = new Vector3(0f, 40f, -20f);
            rig.transform.rotation = Quaternion.Euler(50f, 0f, 0f);
            var cam = rig.AddComponent<FallingBallCamera>();
            cam.gradientParentTrans = Node("Gradient", rig.transform).transform;
            // deltaPos, deltaRot and stateSpeed all hold five entries.
            cam.deltaPos = new[] { new Vector3(0f, 60f, -60f), new Vector3(0f, 60f, -50f), new Vector3(0f, 70f, -60f), new Vector3(0f, 50f, -50f), new Vector3(0f, 60f, -50f) };
            cam.deltaRot = new[] { new Vector3(45f, 0f, 0f), new Vector3(50f, 0f, 0f), new Vector3(50f, 0f, 0f), new Vector3(40f, 0f, 0f), new Vector3(50f, 0f, 0f) };
            cam.stateSpeed = new[] { 4f, 4f, 2f, 2f, 3f };
            var cameraGo = Node("Main Camera", rig.transform);
            cameraGo.AddComponent<Camera>().orthographic = false;
            cameraGo.AddComponent<CameraShake>().camTransform = cameraGo.transform;
            var gradient = cam.gradientParentTrans.gameObject;
            // Gradient is a child of the rig, so switching it off keeps its components asleep when
            // the rig root wakes in the loop below. It is switched on only afterwards, once colors
            // on Managers is awake.
            gradient.SetActive(false);
            Add<SpriteRenderer>(gradient);
            Add<GradientMaskController>(gradient).colorManager = colors;
            var coins = Root("Coins");
            var coinsController = coins.AddComponent<CoinsController>();
            coinsController.firstCoinObject = CoinObject(coins.transform);
            // Roots wake in the order they were added: Canvas, Managers, CarsCannon, Camera Rig,
            // Coins. Walking a copy keeps the loop intact if roots changes during activation.
            foreach (var root in roots.ToArray()) root.SetActive(true);
            gradient.SetActive(true);
        }

        static GameObject CarObject(Transform parent)
        {
            var go = Node("Car", parent);
            var collider = Add<CapsuleCollider>(go);
            // Direction 2 lays the capsule along Z, the same axis as the 4-unit length of each
            // body mesh.
            collider.direction = 2;
            var body = Add<Rigidbody>(go);
            // A kinematic body is not moved by forces or gravity, so the car moves only when its
            // transform is set.
            body.isKinematic = true;
            body.useGravity = false;
            var car = Add<Car>(go);
            car.carParent = Node("CarParent", go.transform).transform;
            car.body = Node("Body", car.carParent).transform;
            car.body.localRotation = Quaternion.Euler(0f, -90f, 0f);
            car.stopLightGlow = Glow("StopLightGlow", go.transform, false);
            car.stopLightOn = Color.red;
            car.stopLightOff = new Color(0.3f, 0f, 0f);
            var disabled = Node("DisabledBodies", go.transform).transform;
            var wheels = new List<Transform>();
            // All 16 bodies are built side by side under car.body; only the mesh sizes and
            // multipliers differ by index.
            for (int i = 0; i < ShopItems; i++)
            {
                var bodyGo = Node("CarBody" + i, car.body);
                var carBody = Add<CarBody>(bodyGo);
                // Each body mesh gets two materials, named CarBody and CarStoplight.
                carBody.bodyTrans = Mesh("Mesh", bodyGo.transform, new Vector3(2f, 1.5f, 4f), "CarBody", "CarStoplight").transform;
                carBody.wheelsTrans = new Transform[4];
                // Wheels 0 and 1 sit at x = -0.9 and wheels 2 and 3 at x = 0.9. Even wheels sit at
                // z = 1.4 and odd wheels at z = -1.4; for example, wheel 3 is at (0.9, 0, -1.4).
                for (int w = 0; w < 4; w++) carBody.wheelsTrans[w] = Node("Wheel" + w, bodyGo.transform, w < 2 ? -0.9f : 0.9f, 0f, w % 2 == 0 ? 1.4f : -1.4f).transform;
                carBody.capsuleColliderHeight = 4f;
                carBody.capsuleColliderRadius = 1f;
                // Integer division per page: i from 0 to 3 gives 1, 4 to 7 gives 2, and 12 to 15
                // gives 4. For example, i = 9 gives 1 + 9 / 4 = 3.
                carBody.myCoinMultiplier = 1 + i / (ShopItems / ShopPages);
                carBody.glowObject = Node("Glow", bodyGo.transform);
                carBody.disabledBodyParent = disabled;
                wheels.AddRange(carBody.wheelsTrans);
            }
            // 16 bodies with 4 wheels each gives 64 transforms. skidmarksPoints gets the same
            // array, not a copy.
            car.wheels = wheels.ToArray();
            car.skidmarksPoints = car.wheels;
            return go;
        }

        static void Set(object target, string field, object value)
        {
            // Looks up only non-public instance fields declared on the object's own type. A
            // misspelt or inherited field makes GetField return null, and SetValue then throws.
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// The cross-promo video: a canvas with the video's container, its title, picture and store
        /// button, and the controller with its VideoPlayer.
        /// </summary>
        static GameObject LanteraVideoAsset()
        {
            var root = Node("LanteraVideoPrefab", null);
            var canvasRect = root.AddComponent<RectTransform>();
            canvasRect.sizeDelta = new Vector2(1080f, 1920f);
            root.AddComponent<Canvas>();
            // The container is 276 by 316 inside a canvas of the full 1080 by 1920.
            var container = Ui("Container", canvasRect, 0f, 0f, 276f, 316f);
            var ad = container.gameObject.AddComponent<Lantera.LanteraVideoAd>();
            Set(ad, "container", container);
            Set(ad, "cGroup", container.gameObject.AddComponent<CanvasGroup>());
            Set(ad, "videoTitle", Label("Title", container));
            var picture = Ui("Video", container).gameObject.AddComponent<RawImage>();
            Set(ad, "videoTexture", picture);
            // Renamed after creation, so the object is called CrossPromoVideo rather than Video.
            picture.name = "CrossPromoVideo";
            // The store button sits on the video picture itself, so a tap on the picture is the
            // button press.
            Set(ad, "openStoreBtn", picture.gameObject.AddComponent<Button>());
            var controller = Node("Controller", container).AddComponent<Lantera.LanteraVideoAdController>();
            controller.gameObject.AddComponent<UnityEngine.Video.VideoPlayer>();
            Set(ad, "lanteraVideoAdController", controller);
            return root;
        }

        static GameObject CoinObject(Transform parent)
        {
            var go = Node("Coin", parent);
            // Trigger collider: it reports overlaps without blocking the car.
            Add<BoxCollider>(go).isTrigger = true;
            var fbx = Node("Fbx", go.transform);
            // Called without material names, Mesh names the single material after the node, so X1,
            // X10 and both White children each get one.
            var x1 = Mesh("X1", fbx.transform, Vector3.one);
            Mesh("White", x1.transform, Vector3.one);
            var x10 = Mesh("X10", fbx.transform, Vector3.one);
            Mesh("White", x10.transform, Vector3.one);
            // The text sits 2 units above the coin.
            Add<TextMesh>(Node("Txt", go.transform, 0f, 2f, 0f));
            var coin = Add<Coin>(go);
            // Spins about Y only.
            coin.rotSpeed = new Vector3(0f, 180f, 0f);
            return go;
        }
    }
}
