/*
 * Builds every scene and prefab of the game in code, and registers each builder with Engine by
 * name. Register makes the shared loading prefab first, then the resources and scenes; the
 * builders read that prefab through the loading field and hand it to their controllers. Small
 * helpers each make a named object at a local position and add one kind of component. The scene
 * builders chain these helpers to fill the public fields the game's scripts read, and hook a few
 * UI events straight to handlers. Every level shares one layout.
 */
using System;
using UnityEngine;

/// <summary>
/// The scenes and prefabs of the game, built in code as the engine's scene files would hold them: the
/// fewest objects and references that each scene's scripts read, as blank placeholders. An object is
/// named after the field that holds it, with the owner's class in front where two would share a name.
/// </summary>
public static class Scenes {
    /// <summary>
    /// The loading widget prefab. Register sets it before registering any scene, and the
    /// StartSurface, ChooseLevel, Crane and win menu builders pass it to their controllers'
    /// loadingPlayerPrefs.
    /// </summary>
    public static GameObject loading;

    public static void Register() {
        loading = Engine.Prefab(() => {
            GameObject g = new GameObject("LoadingWidget");
            g.AddComponent<LoadingWidgetControl>();
            return g;
        });
        Engine.RegisterResource("Prefab/WinMenu", Engine.Prefab(WinMenu));
        Engine.RegisterResource("housead", Engine.Prefab(() => new GameObject("housead")));
        Scene("StartSurface", StartSurface);
        Scene("Help", Help);
        Scene("ChooseLevel", ChooseLevel);
        Scene("Crane", Crane);
        // Scene names run from Level1 to LevelN for N = GameData.totalLevel, all built by Level; a
        // total of 3 gives Level1, Level2 and Level3, and 0 or less gives none.
        for (int i = 1; i <= GameData.totalLevel; i++) Scene("Level" + i, Level);
    }

    static void Scene(string name, Action build) {
        // Each build first prints scene and its name on standard output, which leaves a trace of
        // every scene load.
        Engine.RegisterScene(name, () => {
            Console.WriteLine("scene " + name);
            build();
        });
    }

    /// <summary>
    /// With a parent the position is local to it; with none the object is a root, and x, y, z are
    /// its world position. Rotation and scale are set every time, so callers can count on identity
    /// and one.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        g.transform.localRotation = Quaternion.identity;
        g.transform.localScale = Vector3.one;
        return g;
    }

    /// <summary>
    /// The scale gives the box's size, for example 200 by 1 by 200 for the floor; only Area passes
    /// trigger as true.
    /// </summary>
    static GameObject Box(string name, GameObject parent, Vector3 position, Vector3 scale, bool trigger = false) {
        GameObject g = Obj(name, parent, position.x, position.y, position.z);
        g.transform.localScale = scale;
        g.AddComponent<Collider>().isTrigger = trigger;
        return g;
    }

    static tk2dUIItem Item(string name, GameObject parent) { return Obj(name, parent).AddComponent<tk2dUIItem>(); }
    static AudioSource Sound(string name, GameObject parent) { return Obj(name, parent).AddComponent<AudioSource>(); }

    static tk2dSprite Sprite(string name, GameObject parent) {
        GameObject g = Obj(name, parent);
        g.AddComponent<Renderer>();
        return g.AddComponent<tk2dSprite>();
    }

    static Camera Cam(string name, GameObject parent, float x, float y, float z) {
        return Obj(name, parent, x, y, z).AddComponent<Camera>();
    }

    /// <summary>
    /// The camera sits at z -10 as a root object with the MainCamera tag, so a lookup of the main
    /// camera by tag finds it; Help and Crane build their own cameras instead.
    /// </summary>
    static void MainCamera() {
        GameObject g = Obj("MainCamera", null, 0, 0, -10);
        g.tag = "MainCamera";
        g.AddComponent<Camera>();
        g.AddComponent<AudioSource>();
    }

    static tk2dUIToggleButton Toggle(string name, GameObject parent, bool on) {
        tk2dUIToggleButton t = Obj(name, parent).AddComponent<tk2dUIToggleButton>();
        // The on and off child sprites start with only the one matching IsOn active, so look and
        // state agree before the first toggle.
        t.IsOn = on;
        t.onStateGO = Sprite("onStateGO", t.gameObject).gameObject;
        t.offStateGO = Sprite("offStateGO", t.gameObject).gameObject;
        t.onStateGO.SetActive(on);
        t.offStateGO.SetActive(!on);
        return t;
    }

    static tk2dButton Button(string name, GameObject parent) {
        GameObject g = Sprite(name, parent).gameObject;
        return g.AddComponent<tk2dButton>();
    }

    static void StartSurface() {
        MainCamera();
        StartSurfaceControl c = Obj("StartSurfaceControl").AddComponent<StartSurfaceControl>();
        c.loadingPlayerPrefs = loading;
        c.menuGameObject = Obj("menuGameObject");
        // The three menu items are children of menuGameObject, and the sound, Bgm and back items
        // are children of settingGameObject.
        c.b_StartGame = Item("b_StartGame", c.menuGameObject);
        c.b_Setting = Item("b_Setting", c.menuGameObject);
        c.b_Help = Item("b_Help", c.menuGameObject);
        c.settingGameObject = Obj("settingGameObject", null, -3, 0.32f, 7);
        c.sound = Item("sound", c.settingGameObject);
        c.Bgm = Item("Bgm", c.settingGameObject);
        c.back = Item("back", c.settingGameObject);

        StartSurfaceButtonControl b = Obj("StartSurfaceButtonControl").AddComponent<StartSurfaceButtonControl>();
        b.t_Pic = Sprite("t_Pic", b.gameObject);
        b.t_txt = Sprite("t_txt", b.gameObject);
        b.animator = Obj("animator", b.gameObject).AddComponent<tk2dSpriteAnimator>();
        // Clicking the box item calls OpenBox on the button control; this event hook is the box's
        // only link to it.
        Item("box", b.gameObject).OnClick += () => b.OpenBox();
    }

    static void Help() {
        HelpControl h = Obj("HelpControl").AddComponent<HelpControl>();
        h.UICamera = Cam("UICamera", null, 0, 0, -10);
        h.pagesParent = Obj("pagesParent");
        Obj("page0", h.pagesParent);
        // page1 sits one pageInterval along x from page0. The value is read just after
        // AddComponent, so it is HelpControl's initial field value; 12, for example, would put
        // page1 at x 12.
        Obj("page1", h.pagesParent, h.pageInterval);
        h.b_Goback = Item("b_Goback", h.gameObject);
        h.b_moregames = Item("b_moregames", h.gameObject);
        h.b_music = Sound("b_music", h.gameObject);
    }

    static void ChooseLevel() {
        MainCamera();
        ChooseLevelControl c = Obj("ChooseLevelControl").AddComponent<ChooseLevelControl>();
        c.loadingPlayerPrefs = loading;
        c.pagesParent = Obj("pagesParent");
        // There is one button per level, with index i holding level i + 1. Each is a child of
        // pagesParent with its own item, lock sprite, number label and three star sprites.
        c.levelButtons = new LevelButtonControl[GameData.totalLevel];
        for (int i = 0; i < c.levelButtons.Length; i++) {
            // LevelButtonControl reads the level from the item's name past its seven-letter prefix.
            LevelButtonControl b = Obj("Button_" + (i + 1), c.pagesParent).AddComponent<LevelButtonControl>();
            b.button = b.gameObject.AddComponent<tk2dUIItem>();
            b.lockLevel = Sprite("lockLevel", b.gameObject);
            b.levelNum = Obj("levelNum", b.gameObject).AddComponent<tk2dTextMesh>();
            b.levelNum.text = (i + 1).ToString();
            b.star1 = Sprite("star1", b.gameObject);
            b.star2 = Sprite("star2", b.gameObject);
            b.star3 = Sprite("star3", b.gameObject);
            c.levelButtons[i] = b;
        }
        // SetLayout is called only after every button is in levelButtons.
        c.SetLayout();
        c.b_Goback = Item("b_Goback", c.gameObject);
        c.b_moregames = Item("b_moregames", c.gameObject);
    }

    static void Crane() {
        // The UI stands apart from the level, below its floor.
        GameObject ui = Obj("tk2dUIManager", null, 0, -50, 0);
        // The camera is a child of the UI root, so its world position is (0, -50, -10).
        Camera uiCamera = Cam("UIcamera", ui, 0, 0, -10);
        GameMain m = Obj("GameMain").AddComponent<GameMain>();
        m.uiManager = ui.AddComponent<tk2dUIManager>();
        m.loadingPlayerPrefs = loading;
        m.truckMenu = Obj("truckMenu", ui);
        m.craneMenu = Obj("craneMenu", ui);
        m.Timetext = Obj("Timetext", ui).AddComponent<tk2dTextMesh>();
        m.gasButton = Button("gasButton", m.truckMenu);
        m.breakeButton = Button("breakeButton", m.truckMenu);
        // TierodButton, changeViewButton and stopButton start on; controlModeChangeButton starts
        // off.
        m.TierodButton = Toggle("TierodButton", m.truckMenu, true);
        m.changeViewButton = Toggle("changeViewButton", ui, true);
        m.stopButton = Toggle("stopButton", ui, true);
        m.controlModeChangeButton = Toggle("controlModeChangeButton", ui, false);
        // The handler ignores the toggle passed in and calls OnChangeDrivingMode.
        m.controlModeChangeButton.OnToggle += t => m.OnChangeDrivingMode();
        m.bgmSound = Sound("bgmSound", m.gameObject);
        m.craneJoyStick = Obj("craneJoyStick", m.craneMenu).AddComponent<MPJoystick>();
        // The pan dial is a one-unit collider box at local (-3, -2, 0) under truckMenu. truckMenu
        // sits at the UI root's origin, so the dial's world position is (-3, -52, 0). PanCtrl gets
        // the UI camera to work with.
        GameObject dial = Box("pan", m.truckMenu, new Vector3(-3, -2, 0), Vector3.one);
        dial.AddComponent<Renderer>();
        dial.AddComponent<tk2dSprite>();
        m.pan = dial.AddComponent<PanCtrl>();
        m.pan.UIcamera = uiCamera;

        StopMenu stop = Obj("StopMenu", ui).AddComponent<StopMenu>();
        m.stopMenu = stop;
        // StopMenu and GameMain hold the same stopButton toggle.
        stop.stopButton = m.stopButton;
        stop.continueButton = Item("continueButton", stop.gameObject);
        stop.chooseButton = Item("StopMenu.chooseButton", stop.gameObject);
        stop.retryButton = Item("StopMenu.retryButton", stop.gameObject);
        stop.backButton = Item("StopMenu.backButton", stop.gameObject);
        stop.textSprite = Sprite("textSprite", stop.gameObject);
        GameOverMenu over = Obj("GameOverMenu", ui).AddComponent<GameOverMenu>();
        over.chooseButton = Item("GameOverMenu.chooseButton", over.gameObject);
        over.retryButton = Item("GameOverMenu.retryButton", over.gameObject);
        over.backButton = Item("GameOverMenu.backButton", over.gameObject);
        over.textSprit = Sprite("textSprit", over.gameObject);
        over.gameOverSound = Sound("gameOverSound", over.gameObject);
        DisplayWidgetsControl tutorial = Obj("DisplayWidgetsControl", ui).AddComponent<DisplayWidgetsControl>();
        tutorial.widgets = new GameObject[3];
        // There are three tutorial widgets, named widgets[0] to widgets[2], and one button, all
        // under the tutorial object.
        for (int i = 0; i < 3; i++) tutorial.widgets[i] = Obj("widgets[" + i + "]", tutorial.gameObject);
        tutorial.buttons = new[] { Item("buttons[0]", tutorial.gameObject) };

        // The truck: a one-unit box standing on the floor, facing +z.
        GameObject truck = Box("Car", null, new Vector3(0, 0.5f, 0), Vector3.one);
        truck.AddComponent<Rigidbody>();
        Car car = truck.AddComponent<Car>();
        // The four wheel colliders sit at x plus or minus 0.5 and z plus or minus 0.4, 0.3 below
        // the truck's centre; with the truck at y 0.5, that puts them at world height 0.2.
        car.wfl = Obj("wfl", truck, -0.5f, -0.3f, 0.4f).AddComponent<WheelCollider>();
        car.wfr = Obj("wfr", truck, 0.5f, -0.3f, 0.4f).AddComponent<WheelCollider>();
        car.wbl = Obj("wbl", truck, -0.5f, -0.3f, -0.4f).AddComponent<WheelCollider>();
        car.wbr = Obj("wbr", truck, 0.5f, -0.3f, -0.4f).AddComponent<WheelCollider>();
        car.rightLight = Obj("rightLight", truck).AddComponent<Light>();
        car.leftLight = Obj("leftLight", truck).AddComponent<Light>();
        car.motoSound = Sound("motoSound", truck);
        car.supportSound = Sound("supportSound", truck);
        car.hitSound = Sound("Car.hitSound", truck);
        car.godPoint = Obj("godPoint", truck, 0, 7.5f, -12);
        car.fistCamera = Cam("fistCamera", truck, 0, 1, 1);

        // The crane on the truck: its folded arm lies along the truck towards the rear (-z).
        GameObject craneObject = Obj("Crane", truck, 0, 2.5f, 2);
        craneObject.transform.localRotation = Quaternion.Euler(0, -90, 0);
        CraneControl k = craneObject.AddComponent<CraneControl>();
        k.moveSound = Sound("moveSound", craneObject);
        k.body = Obj("body", craneObject);
        k.hander = Obj("hander", k.body);
        // The hander's 90 about y cancels the crane's -90, so its -z runs towards the truck's
        // rear, tipped 3.71 degrees upward. The crane's origin is at world (0, 3, 2).
        // discHorizontalPoint, 8 along that -z, therefore lands near (0, 3.52, -5.98), just above
        // the disc placed at (0, 2, -6).
        k.hander.transform.localRotation = Quaternion.Euler(3.71f, 90, 0);
        k.movingHander1 = Obj("movingHander1", k.hander, 0, 0, -2);
        k.movingHander2 = Obj("movingHander2", k.hander, 0, 0, -2);
        k.movingHander3 = Obj("movingHander3", k.hander, 0, 0, -2);
        k.discHorizontalPoint = Obj("discHorizontalPoint", k.hander, 0, 0, -8);
        k.leg = Obj("leg", craneObject);
        k.powerSupport0 = Obj("powerSupport0", k.body, 0, 0, 0.5f);
        k.powerSupport1 = Obj("powerSupport1", k.leg, 0, -1, 0.5f);
        k.firestCamera = Cam("firestCamera", k.body, 0, 1, 0);
        k.moveCamera = Cam("moveCamera", k.body, 0, 2, 0);
        // Unlike the other crane cameras, discCamera is a root object, at world (0, 10, -6) over
        // the disc's start.
        k.discCamera = Cam("discCamera", null, 0, 10, -6);
        k.discShadow = Obj("discShadow", craneObject).AddComponent<Projector>();
        k.godCamera = Cam("CraneControl.godCamera", k.body, 0, 12, -4);
        k.handerRotationLimit = new Vector2(10, 60);
        k.bodyRotationSpeed = 30;
        k.handerRotationSpeed = 10;
        k.handerMovingLengthLimit = 2;
        k.cordMinLenght = 10;
        // line1 runs from 0.5 above the body to 4 along the hander; line2 runs from there to 8
        // along the hander, where discHorizontalPoint lies.
        Line("line1", k.body, new Vector3(0, 0.5f, 0), k.hander, new Vector3(0, 0, -4));
        Line("line2", k.hander, new Vector3(0, 0, -4), k.hander, new Vector3(0, 0, -8));

        GameObject disc = Box("Disc", null, new Vector3(0, 2, -6), new Vector3(0.6f, 0.2f, 0.6f));
        // A kinematic body is not moved by physics forces.
        disc.AddComponent<Rigidbody>().isKinematic = true;
        k.disc = disc.AddComponent<DiscControl>();

        RockerControl r = Obj("RockerControl").AddComponent<RockerControl>();
        r.rockerRotationLimit = 30;
        r.plane = Obj("plane", r.gameObject);
        r.cubePosition = Obj("cubePosition", r.gameObject, 1, 0, 0);
        r.rocker = Obj("rocker", r.gameObject);
        r.plane2 = Obj("plane2", r.gameObject);
        r.cubePosition2 = Obj("cubePosition2", r.gameObject, 2, 0, 0);
        r.rocker2 = Obj("rocker2", r.gameObject);
        // The rocker reads the joystick built for GameMain, plus a second stick for the disc; both
        // are under craneMenu.
        r.stick = m.craneJoyStick;
        r.discStick = Obj("discStick", m.craneMenu).AddComponent<MPJoystick>();
        r.catchButton = Item("catchButton", m.craneMenu);
        r.releaseButton = Item("releaseButton", m.craneMenu);
        foreach (tk2dUIItem item in new[] { r.catchButton, r.releaseButton }) {
            // The catch and release items both send their down and up events to the same two
            // handlers.
            item.OnDownUIItem += r.OnButtonDown;
            item.OnUpUIItem += r.OnButtonUp;
        }

        GameObject god = Obj("GameMain.godCamera", null, 0, 8, -12);
        god.AddComponent<Camera>();
        m.godCamera = god.AddComponent<CameraFollow>();
        Obj("Loader").AddComponent<Loader>();
    }

    /// <summary>
    /// The rope object itself is a root. Its two end points are children of the objects they join,
    /// so each end moves with its object, and LineControl gets their transforms.
    /// </summary>
    static void Line(string name, GameObject from, Vector3 fromPoint, GameObject to, Vector3 toPoint) {
        LineControl line = Obj(name).AddComponent<LineControl>();
        GameObject p1 = Obj(name + ".point1", from, fromPoint.x, fromPoint.y, fromPoint.z);
        GameObject p2 = Obj(name + ".point2", to, toPoint.x, toPoint.y, toPoint.z);
        p1.AddComponent<Renderer>();
        p2.AddComponent<Renderer>();
        line.point1 = p1.transform;
        line.point2 = p2.transform;
    }

    // One layout serves every level. The crane, opened, hangs its disc over the cargo behind the
    // truck; a quarter turn to the left brings it over the unload area.
    static void Level() {
        // The floor is 1 thick with its centre at -0.5, so its top is at y 0; the unit cargo cube,
        // centred at 0.5, rests on it.
        GameObject floor = Box("Terrain", null, new Vector3(0, -0.5f, 0), new Vector3(200, 1, 200));
        floor.tag = "Floor";
        GameObject cargo = Box("Cargo", null, new Vector3(0, 0.5f, -5.853f), Vector3.one);
        cargo.tag = "Cargo";
        cargo.AddComponent<Rigidbody>();
        cargo.AddComponent<Cargocontrol>();
        // Both areas lie 7.853 from the crane's pivot column at x 0, z 2: the load area straight
        // behind, at z -5.853 under the cargo, and the unload area to the left, at x -7.853.
        Area("LoadArea", new Vector3(0, 0.25f, -5.853f), false);
        Area("UnloadArea", new Vector3(-7.853f, 0.25f, 2), true);

        GameObject still = Box("JingtaiBody", null, new Vector3(6, 0.5f, 10), Vector3.one);
        still.AddComponent<JingtaiBody>().hitSound = Sound("JingtaiBody.hitSound", still);
        GameObject movable = Box("DongtaiBody", null, new Vector3(-6, 0.5f, 14), Vector3.one);
        movable.AddComponent<Rigidbody>();
        movable.AddComponent<DongtaiBody>().hitSound = Sound("DongtaiBody.hitSound", movable);
        // The barrier is 2 high and centred at y 1, so it stands on the floor.
        GameObject barrier = Box("AutoLan", null, new Vector3(8, 1, -4), new Vector3(0.5f, 2, 0.5f));
        barrier.tag = "Danger";
        barrier.AddComponent<AutoLan>();

        // The road's centre at z 10 lies midway between its two point objects at z 0 and z 20, all
        // at x 12; the arrow sits 5 past the far end.
        RoadControl road = Obj("Road", null, 12, 0.01f, 10).AddComponent<RoadControl>();
        road.gameObject.AddComponent<Renderer>();
        road.points = new[] { Obj("Road.point1", null, 12, 0, 0), Obj("Road.point2", null, 12, 0, 20) };
        foreach (GameObject p in road.points) p.AddComponent<Renderer>();
        ArrowControl arrow = Obj("Arrow", null, 12, 0.1f, 25).AddComponent<ArrowControl>();
        arrow.arrow = arrow.gameObject.AddComponent<Renderer>().material;
        arrow.offsetSpeed = 0.01f;

        // A ground decal: an 8 x 8 grid of vertices, held 0.3 above its pivot until it is laid down.
        AdjustMeshControl decal = Obj("Decal", null, -4, 1, 8).AddComponent<AdjustMeshControl>();
        Mesh mesh = new Mesh();
        mesh.vertices = new Vector3[64];
        mesh.uv = new Vector2[64];
        mesh.normals = new Vector3[64];
        for (int i = 0; i < 64; i++) {
            mesh.vertices[i] = new Vector3(i % 8 * 0.25f, 0.3f, i / 8 * 0.25f);
            mesh.uv[i] = new Vector2(i % 8 / 7f, i / 8 / 7f);
            mesh.normals[i] = Vector3.up;
        }
        // The triangle list covers only the grid's first cell: vertices 0 and 1 of the first row,
        // and 8 and 9 of the second.
        mesh.triangles = new[] { 0, 8, 1, 1, 8, 9 };
        decal.meshfilter = decal.gameObject.AddComponent<MeshFilter>();
        decal.meshfilter.mesh = mesh;

        Obj("Out", null, -10, 0.5f, -10).AddComponent<Renderer>().gameObject.AddComponent<Out>();
        Cam("LevelCamera", null, 0, 20, 0).gameObject.AddComponent<CameraConfig>();
    }

    static void Area(string name, Vector3 position, bool unload) {
        GameObject area = Box(name, null, position, new Vector3(2, 0.5f, 2), true);
        // Each area is a 2 by 0.5 by 2 trigger box whose bottom is at y 0 when it is centred at y
        // 0.25, with a marker child at its centre; isUnloadArea tells the two apart.
        area.AddComponent<CargoAreaControl>().isUnloadArea = unload;
        Obj(name + ".marker", area).AddComponent<Renderer>();
    }

    static GameObject WinMenu() {
        // This is the WinMenu prefab's factory; it returns the root so the whole menu comes with
        // it, including the shared loading prefab.
        GameWinMenu w = Obj("WinMenu").AddComponent<GameWinMenu>();
        w.s1 = Obj("s1", w.gameObject);
        w.s2 = Obj("s2", w.gameObject);
        w.s3 = Obj("s3", w.gameObject);
        w.nextButton = Item("nextButton", w.gameObject);
        w.backButton = Item("GameWinMenu.backButton", w.gameObject);
        w.resetButton = Item("resetButton", w.gameObject);
        w.chooseButton = Item("GameWinMenu.chooseButton", w.gameObject);
        w.starSound = Sound("starSound", w.gameObject);
        w.winSound = Sound("winSound", w.gameObject);
        w.loadingPlayerPrefs = loading;
        return w.gameObject;
    }
}
