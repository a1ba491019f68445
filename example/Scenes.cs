// The host's part of the engine: scenes and prefabs built in code from blank placeholders, with
// the objects, names and fields that the game's scripts use, wired as they expect.
using System;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// The prefab names for the vehicles. Each one is built by Vehicle with the same parts,
    /// differing only in its name.
    /// </summary>
    public static readonly string[] Vehicles = { "BluePlaneVehicle", "WhitePlaneVehicle", "OrangePlaneVehicle", "BlackPlaneVehicle", "MotorcycleCSM" };

    public static void Register()
    {
        // Scene 0 holds only the Loading object. Scene 1 is built by MainScene.
        Engine.Scenes[0] = () => Obj("Loading").AddComponent<LoadingScript>();
        Engine.Scenes[1] = MainScene;
        for (int n = 1; n <= 20; n++)
        {
            // The copy gives each lambda its own number, because a for-loop variable is shared by
            // all iterations. This registers "lev_1" to "lev_20".
            int level = n;
            Engine.Prefab("lev_" + n, () => Level(level));
        }
        foreach (string name in Vehicles) Engine.Prefab(name, () => Vehicle(name));
    }

    /// <summary>
    /// The parent is set before localPosition is zeroed, so a new object sits at its parent's
    /// origin. With active false, it starts inactive from creation.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// x and y are screen fractions from 0 to 1. The inset is centred on that point: for example, w
    /// = 120 and h = 80 give the rectangle (-60, -40, 120, 80), so the element spans 60 px either
    /// side and 40 px above and below.
    /// </summary>
    static T Gui<T>(string name, Transform parent, float x, float y, float w = 120f, float h = 80f, bool active = true) where T : GUIElement, new()
    {
        GameObject go = Obj(name, parent, active);
        go.transform.position = new Vector3(x, y, 0f);
        T element = go.AddComponent<T>();
        element.pixelInset = new Rect(-w / 2f, -h / 2f, w, h);
        return element;
    }

    /// <summary>
    /// Labels get a zero-size inset, so only their position matters.
    /// </summary>
    static GUIText Text(string name, Transform parent, float x, float y, string text = "")
    {
        GUIText label = Gui<GUIText>(name, parent, x, y, 0f, 0f);
        label.text = text;
        return label;
    }

    /// <summary>
    /// The GUI texture gives the button its screen area, and role sets one of MenuButton's flags to
    /// pick what the button is.
    /// </summary>
    static MenuButton Button(string name, Transform parent, float x, float y, Action<MenuButton> role)
    {
        MenuButton button = Gui<GUITexture>(name, parent, x, y).gameObject.AddComponent<MenuButton>();
        role(button);
        return button;
    }

    /// <summary>
    /// Every box gets a renderer, but a collider only when asked. In a level, Ground and Obstacle
    /// keep theirs, so the plane's trigger touching them counts as a crash in BodyTrigger. Coin,
    /// start point and hoops get none.
    /// </summary>
    static GameObject Box(string name, Transform parent, Vector3 position, Vector3 scale, bool collider = true)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = position;
        go.transform.localScale = scale;
        go.AddComponent<MeshRenderer>();
        if (collider) go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>Scene 1: cameras, Persistent, the menus, the in-game screens and the HUD.</summary>
    static void MainScene()
    {
        // Built first, so level select reads F6 before Persistent turns testing on.
        GameObject levelSelect = Obj("LevelSelect", null, false);
        // The tag lets Camera.main find this camera, which Program.Aim and Look rely on. At y 500
        // and z -10, facing +z, it looks straight at the level grid, whose rows sit between y 504
        // and 497.4 at z 0.
        GameObject mainCamera = Obj("Main Camera");
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0f, 500f, -10f);
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<CameraFollow2D>();
        // A small marker with no collider, held 2 below and 6 in front of the main camera. It
        // starts hidden and is handed to Persistent as pointerThing.
        GameObject pointer = Box("Pointer", mainCamera.transform, new Vector3(0f, -2f, 6f), Vector3.one * 0.3f, false);
        pointer.SetActive(false);
        // Starts disabled. Program reads its enabled flag as "exit popup showing".
        Camera second = Obj("Second Camera").AddComponent<Camera>();
        second.enabled = false;

        // Toast and its shadow sit at the same spot and start hidden.
        Persistent persistent = Obj("Persistent").AddComponent<Persistent>();
        persistent.hitSound = new AudioClip();
        persistent.pointerThing = pointer;
        persistent.secondCamera = second;
        persistent.toast1 = Text("Toast", persistent.transform, 0.5f, 0.7f);
        persistent.toast2 = Text("ToastShadow", persistent.transform, 0.5f, 0.7f);
        persistent.toast1.gameObject.SetActive(false);
        persistent.toast2.gameObject.SetActive(false);

        // Built before the intro, so the exit popup's Continue reads the back key first.
        Menu_Ingame screens = Obj("Menu_Ingame").AddComponent<Menu_Ingame>();
        // Every in-game screen is a child of Menu_Ingame. All of them start inactive except the
        // exit popup.
        Transform t = screens.transform;
        // Each screen's buttons are its children, so they appear and disappear with it.
        screens.WinScreen = Obj("WinScreen", t, false);
        Button("Next", screens.WinScreen.transform, 0.65f, 0.4f, b => b.nextButton = true);
        Button("WinMenu", screens.WinScreen.transform, 0.35f, 0.4f, b => b.menuButton = true);
        screens.WinScreenLastLevel = Obj("WinScreenLastLevel", t, false);
        Button("LastMenu", screens.WinScreenLastLevel.transform, 0.5f, 0.4f, b => b.menuButton = true);
        screens.RestartScreen = Obj("RestartScreen", t, false);
        Button("ScoreRestart", screens.RestartScreen.transform, 0.65f, 0.3f, b => b.restartButton = true);
        Button("ScoreMenu", screens.RestartScreen.transform, 0.35f, 0.3f, b => b.menuButton = true);
        // The medal, best and score labels each come with a shadow at the same spot. Program.Look
        // prints only the non-shadow ones.
        screens.medalText1 = Text("Medal", screens.RestartScreen.transform, 0.5f, 0.7f);
        screens.medalText2 = Text("MedalShadow", screens.RestartScreen.transform, 0.5f, 0.7f);
        screens.bestScore1 = Text("Best", screens.RestartScreen.transform, 0.5f, 0.6f);
        screens.bestScore2 = Text("BestShadow", screens.RestartScreen.transform, 0.5f, 0.6f);
        screens.myScore1 = Text("Score", screens.RestartScreen.transform, 0.5f, 0.5f);
        screens.myScore2 = Text("ScoreShadow", screens.RestartScreen.transform, 0.5f, 0.5f);
        screens.MenuBackground = Gui<GUITexture>("MenuBackground", t, 0.5f, 0.5f, 600f, 400f, false).gameObject;
        screens.enjoyScreen = Obj("EnjoyScreen", t, false);
        Button("YesEnjoy", screens.enjoyScreen.transform, 0.35f, 0.4f, b => b.yesEnjoyButton = true);
        Button("NoEnjoy", screens.enjoyScreen.transform, 0.65f, 0.4f, b => b.noRateButton = true);
        screens.rateScreen = Obj("RateScreen", t, false);
        Button("YesRate", screens.rateScreen.transform, 0.35f, 0.4f, b => b.yesRateButton = true);
        Button("NoRate", screens.rateScreen.transform, 0.65f, 0.4f, b => b.noRateButton = true);
        // The click guard has a zero-size area and starts inactive.
        screens.clickGuard = Gui<GUITexture>("ClickGuard", t, 0f, 0f, 0f, 0f, false).gameObject;
        screens.RestartScreenBasic = Obj("RestartScreenBasic", t, false);
        Button("Restart", screens.RestartScreenBasic.transform, 0.65f, 0.4f, b => b.restartButton = true);
        Button("FailMenu", screens.RestartScreenBasic.transform, 0.35f, 0.4f, b => b.menuButton = true);
        screens.restartText1 = Text("CrashText", screens.RestartScreenBasic.transform, 0.5f, 0.6f);
        screens.restartText2 = Text("CrashTextShadow", screens.RestartScreenBasic.transform, 0.5f, 0.6f);
        screens.ControlChangeScreen = Obj("ControlChangeScreen", t, false);
        Button("SetDigital", screens.ControlChangeScreen.transform, 0.3f, 0.5f, b => b.setControlDigital = true);
        Button("SetAnalog", screens.ControlChangeScreen.transform, 0.5f, 0.5f, b => b.setControlAnalog = true);
        Button("SetTilt", screens.ControlChangeScreen.transform, 0.7f, 0.5f, b => b.setControlTilt = true);
        Button("CloseControls", screens.ControlChangeScreen.transform, 0.5f, 0.25f, b => b.closeControlSwitch = true);
        screens.ControlChangeVerifyScreen = Obj("ControlChangeVerifyScreen", t, false);
        Button("VerifyYes", screens.ControlChangeVerifyScreen.transform, 0.4f, 0.35f, b => b.yesVerifyControlSwitch = true);
        Button("VerifyNo", screens.ControlChangeVerifyScreen.transform, 0.6f, 0.35f, b => b.noVerifyControlSwitch = true);
        // The exit popup is drawn by the second camera, and its buttons answer only while it is on.
        screens.backScreen = Obj("ExitPopup", t);
        Button("Continue", screens.backScreen.transform, 0.35f, 0.45f, b => b.preExit_ContinueButton = true);
        Button("Exit", screens.backScreen.transform, 0.65f, 0.45f, b => b.preExit_ExitButton = true);
        Button("RateMe", screens.backScreen.transform, 0.5f, 0.25f, b => b.rateMeButton = true);

        // The intro gets the inactive LevelSelect object built at the top, and Persistent keeps a
        // reference to the intro.
        Menu_Intro intro = Obj("Intro").AddComponent<Menu_Intro>();
        persistent.introMenu = intro.gameObject;
        intro.levelSelect = levelSelect;
        Button("Digital", intro.transform, 0.35f, 0.5f, b => b.digitalButton = true);
        Button("Analogue", intro.transform, 0.65f, 0.5f, b => b.analogueButton = true);
        intro.moreGamesButton = Button("MoreGames", intro.transform, 0.5f, 0.2f, b => b.moreGamesButton = true).gameObject;
        Button("AdButton", intro.transform, 0.9f, 0.9f, b => b.adButton = true);

        Menu_LevelSelect menu = levelSelect.AddComponent<Menu_LevelSelect>();
        menu.screen_menu = Obj("LevelMenu", levelSelect.transform);
        // A 5-by-4 grid of boxes named "1" to "20". The column (n-1)%5 gives x = -6, -3, 0, 3 or
        // 6, and the row (n-1)/5 gives y = 504, 501.8, 499.6 or 497.4. For example, n = 7 gives
        // column 1 and row 1, so (-3, 501.8). Because the names are plain numbers, "tap 7" finds
        // this box.
        for (int n = 1; n <= 20; n++)
            Box(n.ToString(), menu.screen_menu.transform, new Vector3(-6f + 3f * ((n - 1) % 5), 504f - 2.2f * ((n - 1) / 5), 0f), new Vector3(2f, 1.5f, 0.2f));
        // The undo box sits left of the grid's first column, at x -9.
        Box("undo", menu.screen_menu.transform, new Vector3(-9f, 504.5f, 0f), new Vector3(1.5f, 1f, 0.2f));
        IAB_ButtonHandler vehicles = Obj("Vehicles", levelSelect.transform).AddComponent<IAB_ButtonHandler>();
        vehicles.isIAB3D = false;
        // Three containers along the bottom at x 0.2, 0.4 and 0.7. The third is 400 px wide and
        // holds the three parts of package 2 at x 0.6, 0.7 and 0.8. The locks are small squares
        // just above packages 1 and 2.
        vehicles.IAB_Container_0 = Gui<GUITexture>("IAB_Container_0", vehicles.transform, 0.2f, 0.1f, 200f, 100f).gameObject;
        vehicles.IAB_Container_1 = Gui<GUITexture>("IAB_Container_1", vehicles.transform, 0.4f, 0.1f, 200f, 100f).gameObject;
        vehicles.IAB_Container_2 = Gui<GUITexture>("IAB_Container_2", vehicles.transform, 0.7f, 0.1f, 400f, 100f).gameObject;
        vehicles.IAB_Package_0 = Gui<GUITexture>("IAB_Package_0", vehicles.transform, 0.2f, 0.1f);
        vehicles.IAB_Package_1 = Gui<GUITexture>("IAB_Package_1", vehicles.transform, 0.4f, 0.1f);
        vehicles.IAB_Package_2_1 = Gui<GUITexture>("IAB_Package_2_1", vehicles.transform, 0.6f, 0.1f);
        vehicles.IAB_Package_2_2 = Gui<GUITexture>("IAB_Package_2_2", vehicles.transform, 0.7f, 0.1f);
        vehicles.IAB_Package_2_3 = Gui<GUITexture>("IAB_Package_2_3", vehicles.transform, 0.8f, 0.1f);
        vehicles.IAB_Package_1_Lock = Gui<GUITexture>("IAB_Package_1_Lock", vehicles.transform, 0.4f, 0.15f, 40f, 40f);
        vehicles.IAB_Package_2_Lock = Gui<GUITexture>("IAB_Package_2_Lock", vehicles.transform, 0.7f, 0.15f, 40f, 40f);

        // The loading screen and the in-game screen sit at the root of the scene, outside
        // LevelSelect, and start inactive.
        menu.loadingScreen = Gui<GUITexture>("LoadingScreen", null, 0f, 0f, 0f, 0f, false).gameObject;
        menu.loadingScreen.AddComponent<Fullscreen>();
        menu.screen_ingame = Obj("IngameScreen", null, false);
        menu.moreGamesButton = Gui<GUITexture>("MoreGamesIngame", menu.screen_ingame.transform, 0.92f, 0.92f);
        menu.moreGamesButton.gameObject.AddComponent<MoreGamesButton>();

        ControlHandler controls = Obj("Controls").AddComponent<ControlHandler>();
        Transform c = controls.transform;
        // The six digital control buttons start hidden. Left and up controls are on the left,
        // brake and throttle on the right.
        controls.btnUp = Gui<GUITexture>("Up", c, 0.1f, 0.42f, 140f, 120f, false);
        controls.btnDown = Gui<GUITexture>("Down", c, 0.1f, 0.15f, 140f, 120f, false);
        controls.btnLeft = Gui<GUITexture>("Left", c, 0.7f, 0.15f, 140f, 120f, false);
        controls.btnRight = Gui<GUITexture>("Right", c, 0.88f, 0.15f, 140f, 120f, false);
        controls.btnBrake = Gui<GUITexture>("Brake", c, 0.7f, 0.42f, 140f, 120f, false);
        controls.btnThrottle = Gui<GUITexture>("Throttle", c, 0.88f, 0.42f, 140f, 120f, false);
        // These three are built with Button so they get a MenuButton flag, then hidden just below.
        controls.btnControls = Button("SwitchControls", c, 0.5f, 0.92f, b => b.switchControls = true).guiTexture;
        controls.btnExit = Button("ExitIngame", c, 0.06f, 0.92f, b => b.exitIngame = true).guiTexture;
        controls.btnRestart = Button("RestartIngame", c, 0.17f, 0.92f, b => b.restartIngame = true).guiTexture;
        foreach (GUITexture button in new[] { controls.btnControls, controls.btnExit, controls.btnRestart }) button.gameObject.SetActive(false);
        // The analogue stick is a 240-pixel square on the left. It starts hidden, with Joystick
        // reading touches on it.
        controls.joystick = Gui<GUITexture>("Joystick", c, 0.15f, 0.28f, 240f, 240f, false).gameObject;
        controls.joystick.AddComponent<Joystick>();

        BatteryIndicator battery = Obj("Battery").AddComponent<BatteryIndicator>();
        // The five battery indicators are stacked at one spot and all start hidden.
        battery.indicator_0 = Gui<GUITexture>("Battery0", battery.transform, 0.32f, 0.92f, 80f, 40f, false).gameObject;
        battery.indicator_1 = Gui<GUITexture>("Battery1", battery.transform, 0.32f, 0.92f, 80f, 40f, false).gameObject;
        battery.indicator_2 = Gui<GUITexture>("Battery2", battery.transform, 0.32f, 0.92f, 80f, 40f, false).gameObject;
        battery.indicator_3 = Gui<GUITexture>("Battery3", battery.transform, 0.32f, 0.92f, 80f, 40f, false).gameObject;
        battery.indicator_4 = Gui<GUITexture>("Battery4", battery.transform, 0.32f, 0.92f, 80f, 40f, false).gameObject;

        // iPhoneTextCS is added before the label is deactivated, so its Awake, which sets
        // iPhoneTextCS.self, runs only once the label is shown.
        GUIText hud = Text("HUDText", null, 0.5f, 0.84f);
        menu.phoneText = hud.gameObject.AddComponent<iPhoneTextCS>();
        menu.phoneText.subFont = Text("HUDTextShadow", hud.transform, 0.5f, 0.84f).gameObject;
        hud.gameObject.SetActive(false);
        // The only root-level label that stays active.
        Text("menu_instruction", null, 0.5f, 0.97f, "Tap a level to fly");
    }

    /// <summary>A level: ground, start point, hoops from id 0 to the last, a coin and an obstacle.</summary>
    static GameObject Level(int n)
    {
        GameObject level = Obj("lev_" + n);
        Transform t = level.transform;
        // Centred at z 400 and 1200 long, the ground spans z -200 to 1000 and 400 wide. Its top
        // surface is at y 0.
        Box("Ground", t, new Vector3(0f, -0.5f, 400f), new Vector3(400f, 1f, 1200f));
        Box("StartPoint", t, Vector3.zero, Vector3.one, false).AddComponent<StartPoint>();
        Obj("StartTrigger", t).AddComponent<StartTrigger>();
        Obj("DeleteTestStuff", t).AddComponent<DeleteTestStuff>();
        Box("Coin", t, new Vector3(3f, 2f, 20f), Vector3.one * 0.5f, false).AddComponent<Coin>();
        // The obstacle is 4 by 12 by 4 centred at y 6, so it rises from the ground to 12. Being at
        // x 8 to 12, it stands beside the hoop at z 70, not in its path.
        Box("Obstacle", t, new Vector3(10f, 6f, 70f), new Vector3(4f, 12f, 4f));
        // One set of materials per level, shared by all its hoops.
        Material on = new Material { color = new Color(0f, 1f, 0f, 1f) };
        Material onYellow = new Material { color = new Color(1f, 1f, 0f, 1f) };
        Material off = new Material { color = new Color(0.5f, 0.5f, 0.5f, 1f) };
        // Integer division adds a hoop every three levels: levels 1 to 3 get 3 hoops, 4 to 6 get
        // 4, and level 20 gets 9.
        int hoops = 3 + (n - 1) / 3;
        for (int i = 0; i < hoops; i++)
        {
            // Only level 3 has a landing hoop, and it is its last.
            bool landing = n == 3 && i == hoops - 1;
            // Hoops are 30 apart starting at z 40. Their height alternates between 4 and 6. A
            // landing hoop sits low at y 1.
            GameObject hoop = Box("Hoop" + i, t, landing ? new Vector3(0f, 1f, 40f + 30f * i) : new Vector3(0f, 4f + 2f * (i % 2), 40f + 30f * i), Vector3.one, false);
            hoop.tag = "HoopTrigger";
            // The hoop's sphere is a trigger, so it is not solid and BodyTrigger hands the contact
            // to LoopScript instead of crashing. The landing hoop's radius is 5 instead of 3.
            SphereCollider ring = hoop.AddComponent<SphereCollider>();
            ring.isTrigger = true;
            ring.radius = landing ? 5f : 3f;
            LoopScript loop = hoop.AddComponent<LoopScript>();
            loop.id = i;
            loop.isLast = i == hoops - 1;
            loop.isLanding = landing;
            // In level 3 the toast goes on the hoop just before the landing one.
            loop.popToast = n == 3 && i == hoops - 2;
            loop.materialON = on;
            loop.materialONYellow = onYellow;
            loop.materialOFF = off;
            // Ring boxes without colliders. Program.Look reads outerRing's active state as "lit".
            loop.innerRing = Box("InnerRing", hoop.transform, Vector3.zero, Vector3.one, false);
            loop.outerRing = Box("OuterRing", hoop.transform, Vector3.zero, Vector3.one, false);
        }
        return level;
    }

    /// <summary>A vehicle: the controller, the body with its solid box, the trigger, wheels and parts.</summary>
    static GameObject Vehicle(string name)
    {
        GameObject vehicle = Obj(name);
        // The controller sits on its own child. The physics body it drives is the Body object's
        // Rigidbody.
        Motorcycle_Controller controller = Obj("Controller", vehicle.transform).AddComponent<Motorcycle_Controller>();
        GameObject body = Box("Body", vehicle.transform, new Vector3(0f, 0.8f, 0f), Vector3.one);
        // Relative to the vehicle's root, the body is centred at 0.8, and the wheels below reach
        // down to 0. That is 0.8 - 0.6 for the wheel centre, minus the 0.2 radius. The trigger
        // shell's bottom stays 0.6 above that.
        body.GetComponent<BoxCollider>().size = new Vector3(2.4f, 0.3f, 1.6f);
        body.AddComponent<AudioSource>();
        controller.body = body.AddComponent<Rigidbody>();
        GameObject trigger = Obj("Trigger", body.transform);
        // The shell is slightly larger than the solid box and is a trigger. BodyTrigger ignores
        // colliders under the same root, so the plane's own box and wheels never count as a crash.
        BoxCollider shell = trigger.AddComponent<BoxCollider>();
        shell.size = new Vector3(2.5f, 0.4f, 1.8f);
        shell.isTrigger = true;
        trigger.AddComponent<BodyTrigger>();
        // The wheels are kinematic, so the physics step does not move them on their own.
        controller.frontWheel = Wheel("FrontWheel", body.transform, 0.5f);
        controller.rearWheel = Wheel("RearWheel", body.transform, -0.5f);
        // Two camera targets behind and above the body: (0, 2, -8) and a higher (0, 3, -9).
        controller.camTargPos = Obj("CamTarg", body.transform);
        controller.camTargPos.transform.localPosition = new Vector3(0f, 2f, -8f);
        controller.camTargPosUP = Obj("CamTargUp", body.transform);
        controller.camTargPosUP.transform.localPosition = new Vector3(0f, 3f, -9f);
        controller.propellor = Box("Propeller", body.transform, new Vector3(0f, 0f, 0.9f), Vector3.one * 0.2f, false);
        controller.aileronL = Box("AileronL", body.transform, new Vector3(-1f, 0f, -0.3f), Vector3.one * 0.2f, false);
        controller.aileronR = Box("AileronR", body.transform, new Vector3(1f, 0f, -0.3f), Vector3.one * 0.2f, false);
        controller.elevators = Box("Elevators", body.transform, new Vector3(0f, 0.1f, -0.8f), Vector3.one * 0.2f, false);
        controller.rudder = Box("Rudder", body.transform, new Vector3(0f, 0.3f, -0.8f), Vector3.one * 0.2f, false);
        controller.groundMaterial = new Material { color = new Color(1f, 0f, 0f, 1f) };
        controller.flightMaterial = new Material { color = new Color(0f, 1f, 0f, 1f) };
        return vehicle;
    }

    static Rigidbody Wheel(string name, Transform body, float z)
    {
        GameObject wheel = Obj(name, body);
        wheel.transform.localPosition = new Vector3(0f, -0.6f, z);
        wheel.AddComponent<SphereCollider>().radius = 0.2f;
        Rigidbody rb = wheel.AddComponent<Rigidbody>();
        rb.isKinematic = true;
        return rb;
    }
}
