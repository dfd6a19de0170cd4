/*
 * Builds each of the game's four scenes in code as a tree of GameObjects, and fills the scripts'
 * public fields with the objects, components, sprites, fonts and clips they read. Build chooses
 * the scene by name and throws for an unknown one. Each scene starts with one sound handler, which
 * is passed into each script that has a sound handler field, and ends with a resolution adjuster
 * listing the scene's canvases. The helpers Script, Canvas, Object, Text and Button feed the Roots
 * and Scripts lists: an object made without a parent becomes a root, and each script gets its own
 * root named after its type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The game's four scenes, built in code as the Unity scenes hold them: the objects the scripts'
// public fields name, with the components the scripts look up on them. Art and sounds are blank.
public sealed class Scene
{
    public readonly string Name;
    /// <summary>
    /// Parentless objects in creation order: each script's holder and each canvas. Prefabs never
    /// enter this list.
    /// </summary>
    public readonly List<GameObject> Roots = new List<GameObject>();
    /// <summary>
    /// Scripts in the order Script added them; the sound handler is always first and the resolution
    /// adjuster always last.
    /// </summary>
    public readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();

    private Scene(string name)
    {
        Name = name;
    }

    public static Scene Build(string name)
    {
        Scene scene = new Scene(name);
        // Made before the switch so all four scenes get their sound handler first, and one
        // instance serves every script in the scene.
        Common_SoundsHandler sounds = scene.Sounds();
        switch (name)
        {
            case Common_StaticData.Levels.MAIN_MENU:
                scene.MainMenu(sounds);
                break;
            case Common_StaticData.Levels.SINGLE_PLAYER:
                scene.SinglePlayer(sounds);
                break;
            case Common_StaticData.Levels.HOW_TO_PLAY:
                // These two scenes have a single canvas whose buttons are made by name but kept in
                // no field.
                scene.Script<HP_TransitionHandler>().soundHandlerM = sounds;
                scene.Adjuster(scene.Canvas("HowToPlayCanvas", "How to play: tap a cell of the radar scope to aim, tap it again or press Fire to shoot.", ("backButton", "Back")));
                break;
            case Common_StaticData.Levels.CREDITS:
                scene.Script<CR_TransitionHandler>().soundHandlerM = sounds;
                scene.Adjuster(scene.Canvas("CreditsCanvas", "Credits", ("backButton", "Back"), ("unityButton", "Unity"), ("gimpButton", "GIMP"), ("fontButton", "Fonts"),
                    ("iconsButton", "Icons"), ("clipartButton", "Clipart"), ("soundsSiteButton", "Sounds"), ("backgroundButton", "Background"), ("emailButton", "Contact us")));
                break;
            default:
                // Only the four Common_StaticData.Levels names are accepted; for any other name,
                // the sound handler already made is dropped along with the scene.
                throw new KeyNotFoundException("No scene " + name);
        }
        return scene;
    }

    private void MainMenu(Common_SoundsHandler sounds)
    {
        MM_TransitionHandler menu = Script<MM_TransitionHandler>();
        MM_FlakAmmoStore store = Script<MM_FlakAmmoStore>();
        menu.soundHandlerM = sounds;
        // menu.ammoStoreM and the store wired below are the same script instance.
        menu.ammoStoreM = store;
        menu.scoreFontM = new Font("scoreFont");
        menu.loginImageM = new Sprite("signedIn");
        menu.logoutImageM = new Sprite("signedOut");

        // Canvas returns the Canvas component, so its gameObject is taken as the parent for the
        // menu's controls.
        GameObject main = Canvas("MainMenuCanvas", "Flak Defense").gameObject;
        // The login button and text start blank; nothing here fills them.
        menu.loginBtnM = Button(main, "loginButton", string.Empty);
        menu.loginTextM = Text(main, "loginText", string.Empty);
        menu.newGameBtnM = Button(main, "newGameButton", "New Game");
        menu.howToPlayBtnM = Button(main, "howToPlayButton", "How to Play");
        menu.creditsBtnM = Button(main, "creditsButton", "Credits");
        menu.ammoStoreBtnM = Button(main, "ammoStoreButton", "Ammo Store");
        menu.highScoresBtnM = Button(main, "highScoresButton", "High Scores");
        menu.achievementsBtnM = Button(main, "achievementsButton", "Achievements");
        menu.quitBtnM = Button(main, "quitButton", "Quit");
        menu.shareBtnM = Button(main, "shareButton", "Share");
        menu.rateBtnM = Button(main, "rateButton", "Rate");
        // SoundsButtons adds its own script; the menu receives references to the same button and
        // slider, so two scripts hold one pair of controls.
        Common_SoundsButtonsHandler soundsButtons = SoundsButtons(main, sounds);
        menu.soundsBtnM = soundsButtons.soundsButtonM;
        menu.soundsVolumeSliderM = soundsButtons.soundsVolumeSliderM;

        // Each popup canvas is its own root with a title and named buttons; only the Canvas
        // component is kept, not the buttons.
        menu.invalidScreenAspectRatioCanvasM = Canvas("InvalidScreenRatioCanvas", "This screen's aspect ratio is not supported.", ("quitButton", "Quit"));
        menu.confirmQuitCanvasM = Canvas("ConfirmQuitCanvas", "Quit Flak Defense?", ("yesButton", "Yes"), ("noButton", "No"));
        menu.localHighScoresCanvasM = Canvas("LocalHighScoresCanvas", "High Scores", ("resetButton", "Reset"), ("closeButton", "Close"));
        menu.ammoStoreCanvasM = Canvas("AmmoStoreCanvas", "Ammo Store", ("purchaseButton", "Buy"), ("cancelButton", "Cancel"));

        // The store's texts and +/- buttons go under the ammo store canvas, after its title and
        // its Buy and Cancel buttons.
        GameObject storePanel = menu.ammoStoreCanvasM.gameObject;
        store.soundHandlerM = sounds;
        store.creditsTextM = Text(storePanel, "creditsText", string.Empty);
        store.fastBulletsInventoryTextM = Text(storePanel, "fastBulletsInventoryText", string.Empty);
        store.fastBulletsCostInfoM = Text(storePanel, "fastBulletsCostInfo", string.Empty);
        store.addFastBulletsClipBtnM = Button(storePanel, "addFastBulletsClipButton", "+");
        store.removeFastBulletsClipBtnM = Button(storePanel, "removeFastBulletsClipButton", "-");
        store.fastBulletsCartQtyM = Text(storePanel, "fastBulletsCartQty", string.Empty);
        store.fastBulletsCartCostM = Text(storePanel, "fastBulletsCartCost", string.Empty);
        store.HEBulletsInventoryTextM = Text(storePanel, "HEBulletsInventoryText", string.Empty);
        store.HEBulletsCostInfoM = Text(storePanel, "HEBulletsCostInfo", string.Empty);
        store.addHEBulletsClipBtnM = Button(storePanel, "addHEBulletsClipButton", "+");
        store.removeHEBulletsClipBtnM = Button(storePanel, "removeHEBulletsClipButton", "-");
        store.HEBulletsCartQtyM = Text(storePanel, "HEBulletsCartQty", string.Empty);
        store.HEBulletsCartCostM = Text(storePanel, "HEBulletsCartCost", string.Empty);
        store.totalBulletsCartCostM = Text(storePanel, "totalBulletsCartCost", string.Empty);

        // One adjuster covers the main canvas and all four popups.
        Adjuster(main.GetComponent<Canvas>(), menu.invalidScreenAspectRatioCanvasM, menu.confirmQuitCanvasM, menu.localHighScoresCanvasM, menu.ammoStoreCanvasM);
    }

    private void SinglePlayer(Common_SoundsHandler sounds)
    {
        SP_GameManager manager = Script<SP_GameManager>();
        SP_TransitionHandler transition = Script<SP_TransitionHandler>();
        manager.soundHandlerM = sounds;
        transition.soundHandlerM = sounds;
        // The transition script reaches the manager through this field, and both share the scene's
        // sound handler.
        transition.gameManagerM = manager;
        transition.scoreFontM = new Font("scoreFont");

        // An empty title still creates a blank title Text as the canvas's first child.
        GameObject game = Canvas("GameCanvas", string.Empty).gameObject;
        manager.leftRadarSearchLineM = Object(game, "leftRadarSearchLine");
        manager.rightRadarSearchLineM = Object(game, "rightRadarSearchLine");
        // GetComponent is used with no AddComponent first, so these lines need a new object to
        // come with a RectTransform.
        manager.leftRadarSearchLineM.GetComponent<RectTransform>().anchoredPosition = new Vector2(-144.0f, -960.0f);
        manager.rightRadarSearchLineM.GetComponent<RectTransform>().anchoredPosition = new Vector2(-144.0f, -960.0f);
        manager.planeVizualizationPanelM = Object(game, "planeVizualizationPanel");
        manager.flakVizualizationPanelM = Object(game, "flakVizualizationPanel");
        // The flak battery image is nested in the flak panel, not directly in the canvas.
        manager.flakBatteryImageM = Object(manager.flakVizualizationPanelM, "flakBattery").AddComponent<Image>();
        manager.flakBatteryImageM.transform.localPosition = new Vector3(0.0f, -1020.0f, 0.0f);

        // Prefabs come from the static Prefab helper: they have no parent, are not in Roots, and
        // each has an Image whose sprite shares the prefab's name.
        manager.crosshairPrefabM = Prefab("crosshair");
        manager.availableCrosshairSpriteM = new Sprite("crosshair");
        manager.unavailableCrosshairSpriteM = new Sprite("crosshairUnavailable");
        manager.defaultBulletPrefabM = Prefab("defaultBullet");
        manager.fastBulletPrefabM = Prefab("fastBullet");
        manager.HEBulletPrefabM = Prefab("HEBullet");
        manager.explosionPrefabM = Prefab("explosion");
        manager.explosionPrefabM.AddComponent<Animator>();
        manager.explosionAnimateStateNameM = "Explode";
        manager.hitExplosionSpriteM = new Sprite("hitExplosion");
        manager.missExplosionSpriteM = new Sprite("missExplosion");
        manager.defaultPlaneSilhouettePrefabM = Prefab("airplane");
        manager.defaultPlaneSilhouetteShadow1PrefabM = Prefab("airplaneShadow1");
        manager.defaultPlaneSilhouetteShadow2PrefabM = Prefab("airplaneShadow2");

        manager.gameInfoPanelM = Object(game, "gameInfoPanel");
        manager.gameInfoPanelM.AddComponent<Animator>();
        manager.blinkGameInfoPanelAnimateStateNameM = "Blink";
        // One icon per game life, numbered from 1: with a count of 3 they are life1, life2 and
        // life3, each with a life sprite.
        manager.gameLivesIconsM = new GameObject[Common_StaticData.MiscellaneousGameSettings.GAME_LIVES_NUM];
        for (int i = 0; i < manager.gameLivesIconsM.Length; i++)
        {
            manager.gameLivesIconsM[i] = Object(manager.gameInfoPanelM, "life" + (i + 1));
            manager.gameLivesIconsM[i].AddComponent<Image>().sprite = new Sprite("life");
        }
        // The Score and Credits labels are kept in no field; only the value texts beside them are.
        Text(manager.gameInfoPanelM, "scoreLabel", "Score");
        manager.gameScoreTextM = Text(manager.gameInfoPanelM, "scoreText", string.Empty);
        Text(manager.gameInfoPanelM, "creditsLabel", "Credits");
        manager.gameCreditsTextM = Text(manager.gameInfoPanelM, "creditsText", string.Empty);
        // The transition's login icon and text live on the manager's info panel.
        transition.loginIconImageM = Object(manager.gameInfoPanelM, "loginIcon").AddComponent<Image>();
        transition.loginTextM = Text(manager.gameInfoPanelM, "loginText", string.Empty);
        transition.loginSpriteM = new Sprite("signedIn");
        transition.logoutSpriteM = new Sprite("signedOut");

        // The chained assignment gives the manager and the transition the same Fire button.
        manager.fireButtonM = transition.fireButtonM = Button(game, "fireButton", "Aim!");
        manager.defaultFlakBulletsButtonM = Button(game, "defaultBulletsButton", "Default");
        // The fast and HE buttons start unlabelled, unlike Default.
        manager.fastFlakBulletsButtonM = Button(game, "fastBulletsButton", string.Empty);
        manager.HEFlakBulletsButtonM = Button(game, "HEBulletsButton", string.Empty);
        // The same three Button objects the manager holds, in the order default, fast, HE.
        transition.bulletTypesButtonsM = new[] { manager.defaultFlakBulletsButtonM, manager.fastFlakBulletsButtonM, manager.HEFlakBulletsButtonM };
        transition.exitButtonM = Button(game, "exitButton", "Exit");
        Common_SoundsButtonsHandler soundsButtons = SoundsButtons(game, sounds);
        transition.soundsButtonM = soundsButtons.soundsButtonM;
        transition.soundsVolumeSliderM = soundsButtons.soundsVolumeSliderM;

        transition.endPlayCanvasM = Canvas("EndPlayCanvas", string.Empty);
        // This is the canvas's title Text, created empty by Canvas; the Yes and No buttons are
        // added only after this lookup.
        transition.endPlayTextM = transition.endPlayCanvasM.GetComponentInChildren<Text>();
        transition.endPlayYesButtonM = Button(transition.endPlayCanvasM.gameObject, "yesButton", "Yes");
        transition.endPlayNoButtonM = Button(transition.endPlayCanvasM.gameObject, "noButton", "No");
        // It has the same name as the main menu's high-score canvas, but here it has an Ok button
        // and a name prompt instead of Reset and Close.
        transition.localHighScoresCanvasM = Canvas("LocalHighScoresCanvas", "New High Score! Type your name.", ("okButton", "Ok"));

        Adjuster(game.GetComponent<Canvas>(), transition.endPlayCanvasM, transition.localHighScoresCanvasM);
    }

    private Common_SoundsHandler Sounds()
    {
        Common_SoundsHandler sounds = Script<Common_SoundsHandler>();
        // The AudioSource sits on the handler's own root object; each clip is blank and carries
        // only a name.
        sounds.soundsSourceM = sounds.gameObject.AddComponent<AudioSource>();
        sounds.clickSoundM = new AudioClip("click");
        sounds.cannonFireSoundM = new AudioClip("cannonFire");
        sounds.bulletHitExplosionSoundM = new AudioClip("hitExplosion");
        sounds.bulletMissExplosionSoundM = new AudioClip("missExplosion");
        sounds.rotatingTurretSoundM = new AudioClip("rotatingTurret");
        sounds.aircraftBombingSoundM = new AudioClip("aircraftBombing");
        return sounds;
    }

    private Common_SoundsButtonsHandler SoundsButtons(GameObject canvas, Common_SoundsHandler sounds)
    {
        Common_SoundsButtonsHandler soundsButtons = Script<Common_SoundsButtonsHandler>();
        soundsButtons.soundsHandler = sounds;
        soundsButtons.soundsOnImageM = new Sprite("soundsOn");
        soundsButtons.soundsOffImageM = new Sprite("soundsOff");
        // The button and slider go under the given canvas, while the script stays on its own root;
        // each call makes a new script.
        soundsButtons.soundsButtonM = Button(canvas, "soundsButton", string.Empty);
        soundsButtons.soundsVolumeSliderM = Object(canvas, "soundsVolumeSlider").AddComponent<Slider>();
        return soundsButtons;
    }

    private void Adjuster(params Canvas[] canvases)
    {
        // Each call adds one adjuster and stores the canvas array as passed.
        Script<Common_ResolutionAdjuster>().canvasesToAdjustM = canvases;
    }

    private T Script<T>() where T : MonoBehaviour, new()
    {
        // Each script gets a fresh root named after its type, so an SP_GameManager sits on a root
        // called SP_GameManager, and is recorded in Scripts.
        T script = Object(null, typeof(T).Name).AddComponent<T>();
        Scripts.Add(script);
        return script;
    }

    // A canvas with its title text and its buttons.
    private Canvas Canvas(string name, string title, params (string Name, string Label)[] buttons)
    {
        GameObject canvas = Object(null, name);
        // The scaler and title Text are added before the buttons, so the title is always the first
        // child; the Canvas component comes last and is returned.
        canvas.AddComponent<CanvasScaler>();
        Text(canvas, "title", title);
        // Each tuple gives a button's object name and its label.
        foreach ((string buttonName, string label) in buttons)
        {
            Button(canvas, buttonName, label);
        }
        return canvas.AddComponent<Canvas>();
    }

    private GameObject Object(GameObject parent, string name)
    {
        GameObject gameObject = new GameObject(name);
        // Only parentless objects are recorded; children are reached through their parent's
        // transform.
        if (parent == null)
        {
            Roots.Add(gameObject);
        }
        else
        {
            gameObject.transform.SetParent(parent.transform);
        }
        return gameObject;
    }

    private static GameObject Prefab(string name)
    {
        // Static and outside Roots, so a prefab is never part of a scene's tree.
        GameObject prefab = new GameObject(name);
        prefab.AddComponent<Image>().sprite = new Sprite(name);
        return prefab;
    }

    private Text Text(GameObject parent, string name, string text)
    {
        // The Text lives on a new child object of parent, or on a new root when parent is null.
        Text label = Object(parent, name).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private Button Button(GameObject parent, string name, string label)
    {
        // The label is a child Text named after the button, so fireButton gets fireButtonText; the
        // Image is added before the Button component.
        GameObject button = Object(parent, name);
        button.AddComponent<Image>();
        Text(button, name + "Text", label);
        return button.AddComponent<Button>();
    }
}
