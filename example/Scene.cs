// Builds the game scene in code, as the engine would load it; the art is blank placeholders.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public partial class Game
{
    // The world: ground 7 high, the sea 5 high south of z = 5, the Flight area 8 above the ground.
    public const float Ground = 7f, Sea = 5f, SeaEdge = 5f, FlightHeight = 8f;
    /// <summary>
    /// The cart's start is on land: z = 10 is north of SeaEdge, so the ground height 7 applies. The
    /// camera, the player and the test plane are placed from it.
    /// </summary>
    public static readonly Vector3 CartStart = new Vector3(35, Ground, 10);

    /// <summary>
    /// Set once here and read by the show command in Screen.cs. scene is the root that top-level
    /// objects hang under, and canvas is the root the screen dump walks.
    /// </summary>
    public readonly GameObject scene, canvas, player, camera;
    /// <summary>
    /// Holds each prefab under its name and is filled by Prefab; a second prefab with the same name
    /// would replace the first entry.
    /// </summary>
    public readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    /// <summary>
    /// The only link between a button object and what it does: the click command looks a key up by
    /// name and calls its action, and Describe prints every key in brackets.
    /// </summary>
    readonly Dictionary<GameObject, Action> buttons = new Dictionary<GameObject, Action>();
    /// <summary>
    /// Given to Blink and compared by reference in Show: when the Hull renders with this very
    /// material, the cart counts as blinking.
    /// </summary>
    readonly Material ghost = new Material("Ghost");
    /// <summary>
    /// Kept so the type command can write into them directly.
    /// </summary>
    readonly InputField nameField, commentField;

    /// <summary>
    /// A property, not a stored field, so each button lambda reads GameManager.instance when it is
    /// pressed, not when the scene is built.
    /// </summary>
    public GameManager manager => GameManager.instance;

    /// <summary>
    /// Builds everything under one inactive root and wires the references between components by
    /// hand. Only then does it switch the root on and run a first frame.
    /// </summary>
    public Game(string scoreUrl, bool withTestObjects = false)
    {
        // Drops any earlier scene, coroutines, invokes, input and cursor and sets the frame count
        // back to 0, so a second Game starts from nothing.
        Engine.Reset();
        // Index 3 is the area the surface below lifts by FlightHeight. An agent whose mask holds
        // Walkable (bit 0) gets the plain ground, because NavMesh.Height picks the lowest area in
        // the mask.
        NavMesh.areas["Flight"] = 3;
        // Height by position and area: at z = 10 the ground gives 7, or 15 on area 3; at z = 2 the
        // sea gives 5, or 13 on area 3.
        NavMesh.surface = (x, z, area) => (z < SeaEdge ? Sea : Ground) + (area == 3 ? FlightHeight : 0);
        scene = new GameObject("Scene");
        // Kept inactive until every reference below is set; the end of the constructor switches it
        // on.
        scene.SetActive(false);
        // In the order their Awake needs: the GameManager's instance first, post-processing before the effects.
        var managerObject = Make("GameManager", scene);
        var gm = managerObject.AddComponent<GameManager>();
        var spawner = managerObject.AddComponent<Spawner>();
        var levelDefs = managerObject.AddComponent<LevelDefs>();
        var audio = managerObject.AddComponent<AudioManager>();
        for (int i = 0; i < 4; i++) managerObject.AddComponent<AudioSource>();
        managerObject.AddComponent<PostprocessingEffectControl>();
        var effects = managerObject.AddComponent<CollectableEffects>();
        var scoreStore = managerObject.AddComponent<ScoreStore>();
        var holder = Make("Prefabs", scene);
        // Its children stay out of play, since Engine.Frame updates only behaviours on objects
        // active in the hierarchy. Copies made from them still start active, because Engine.Clone
        // copies the prefab's own active flag, not the holder's.
        holder.SetActive(false);

        // Prefabs
        var cloud = Prefab("Cloud", holder);
        cloud.AddComponent<SelfDestroy>().liveTime = 1f;
        var flatHat = Prefab("FlatHat", holder);
        flatHat.AddComponent<SelfDestroy>().liveTime = 5f;
        var collectables = new List<GameObject>();
        // Each collectable's name and spawn weight; the seven weights add up to 60.
        foreach (var (name, probability) in new[] { ("Pilz", 10f), ("Nacho", 5f), ("Tequila", 10f), ("Dokument", 5f), ("Kraut", 10f), ("Zucker", 10f), ("Wasser", 10f) })
        {
            var item = Prefab(name, holder);
            var collectable = item.AddComponent<Collectable>();
            collectable.collectableName = name;
            collectable.spawnProbability = probability;
            collectable.lifeTime = 10f;
            collectable.disappearCloud = cloud;
            Sphere(item, 0.5f, true);
            collectables.Add(item);
        }
        var sombrero = Prefab("Sombrero", holder);
        var hat = sombrero.AddComponent<SombreroBehaviour>();
        hat.flatHat = flatHat;
        hat.disappearCloud = cloud;
        // The same seven prefabs, in the order of the list above.
        hat.collectables = collectables.ToArray();
        hat.audioClips = new[] { Clip("Flap"), Clip("Bang"), Clip("Arrive") };
        // One arc over the curve's time: 0 at the start, a peak of 1 at the middle, and back to 0
        // at the end.
        hat.flightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0));
        // 8 units a second at 0.5 above the area height: about 0.13 units a frame at 1/60 s,
        // standing at 7.5 on the ground.
        Agent(sombrero, 8f, 0.5f);
        sombrero.AddComponent<AudioSource>();
        Sphere(sombrero, 1f, false);
        var fucktus = Prefab("Fucktus", holder);
        fucktus.AddComponent<FucktusGrow>();
        Agent(fucktus, 3.5f, 0f);
        Look(Make("Stinki", fucktus, 0, 1, 0)).transform.localScale = new Vector3(1, 1, 0.1f);
        // A UI element, so it needs a RectTransform. It goes to the minimap as its sombrero icon
        // and waits under the inactive holder.
        var icon = new GameObject("SombreroIcon", typeof(RectTransform));
        icon.transform.SetParent(holder.transform);

        // Main camera, placed where it follows the cart from
        camera = Make("Main Camera", scene, CartStart.x, CartStart.y + 7f, CartStart.z - 10.5f);
        camera.transform.rotation = Quaternion.Euler(12, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();

        // The cart with its gun, the hat stack, the near zone and the stars
        player = Make("Player", scene, CartStart.x, CartStart.y, CartStart.z);
        player.AddComponent<PlayerControl>();
        var gun = player.AddComponent<GunAnimations>();
        player.AddComponent<Blink>().ghostMat = ghost;
        player.AddComponent<PlayerTouchCheck>();
        Sphere(player, 1.2f, true).center = new Vector3(0, 0.8f, 0);
        var engineSound = player.AddComponent<AudioSource>();
        engineSound.clip = Clip("Engine");
        engineSound.loop = true;
        // Speed 14 gives about 0.23 units a frame; a baseOffset of 0 keeps the cart on the area
        // height itself.
        Agent(player, 14f, 0f);
        Look(Make("Hull", player, 0, 0.5f, 0));
        // The gun chain: Head and PistolArm sit on the cart, the barrel Lauf is 0.6 ahead of the
        // arm, and the WaterBeam is 0.3 beyond that. Show reports shooting while this beam's
        // particle system plays.
        gun.head = Look(Make("Head", player, 0, 2f, -0.3f)).transform;
        gun.pistolArm = Look(Make("PistolArm", player, 0.5f, 1.3f, 0.3f)).transform;
        gun.lauf = Make("Lauf", gun.pistolArm.gameObject, 0, 0, 0.6f).transform;
        var beam = Make("WaterBeam", gun.lauf.gameObject, 0, 0, 0.3f);
        gun.bulletBeam = beam.AddComponent<ParticleSystem>();
        beam.AddComponent<GunParticleCollision>();
        // AIM, 4.3 up, serves as both stackTop and headTop of the stack below.
        var aim = Make("AIM", player, 0, 4.3f, 0);
        var stackObject = Make("SombreroStack", player, 0, 3.3f, 0);
        // Scaled to 0.05 and turned -90 degrees about x, so its children are placed in that
        // shrunk, rotated frame.
        stackObject.transform.localScale = new Vector3(0.05f, 0.05f, 0.05f);
        stackObject.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        var stackCollider = Make("StackCollider", stackObject);
        Sphere(stackCollider, 0.4f, true);
        stackCollider.AddComponent<StackTouchCheck>();
        var stack = stackObject.AddComponent<SombreroStack>();
        stack.stackTop = stack.headTop = aim.transform;
        stack.sombreroCollider = stackCollider.transform;
        var near = Make("NearZone", player);
        // A trigger of radius 8 around the cart, read by NearCheck.
        Sphere(near, 8f, true);
        near.AddComponent<NearCheck>();
        var stars = Make("Stars", player, 0, 3f, 0);
        var starRotation = stars.AddComponent<StarRotation>();
        starRotation.rotationSpeed = 90f;
        // Three stars side by side, all hidden; Show takes the first star's own active flag to
        // mean the stars are on.
        foreach (var x in new[] { -1f, 0f, 1f }) Look(Make("Star", stars, x, 0, 0.5f)).SetActive(false);
        // Show prints this component's offset as the camera's zoom.
        camera.AddComponent<CameraFollow>().player = player.transform;

        // The world: terrain, sea and wells
        var terrain = Make("Terrain", scene);
        terrain.AddComponent<Terrain>().terrainData = new TerrainData { size = new Vector3(200, 20, 200) };
        // Center (100, 3.5, 102.5) and size (200, 7, 195) span x 0 to 200, y 0 to 7 and z 5 to
        // 200. The top is at Ground and the south edge is at SeaEdge.
        Box(terrain, new Vector3(100, Ground / 2, 102.5f), new Vector3(200, Ground, 195));
        var sea = Make("Sea", scene, 100, 0, -20);
        sea.AddComponent<WaterRotation>();
        // From the Sea object at (100, 0, -20), this box spans x -50 to 250, y 0 to 5 and z -45 to
        // 5. It meets the terrain box at z = 5, with its top at Sea.
        Box(sea, new Vector3(0, Sea / 2, 0), new Vector3(300, Sea, 50));
        // The two wells stand 8 high at x 15 and x 60; the gun is given their transforms.
        gun.brunnenNewMex = Look(Make("BrunnenNewMex", scene, 15, 8, 30)).transform;
        gun.brunnenArizona = Look(Make("BrunnenArizona", scene, 60, 8, 30)).transform;

        // The canvas
        canvas = Make("Canvas", scene);
        var permanentButtons = Make("PermanentButtons", canvas);
        // A button's name is also the word the click command matches, and each lambda calls
        // through manager at press time.
        Button("PermanentButtReaction", permanentButtons, () => manager.PermanentButtReaction());
        Button("ShowHighScoreScreen", permanentButtons, () => manager.ShowHighScoreScreen());
        var startImage = Make("StartImage", canvas);
        var gameOverImage = Make("GameOverImage", canvas);
        var mainMenu = Make("MainMenu", canvas);
        Button("NewGame", mainMenu, () => manager.NewGame());
        var continueButton = Button("Play", mainMenu, () => manager.Play());
        Button("ShowHowToPlayScreen", mainMenu, () => manager.ShowHowToPlayScreen());
        Button("ShowHowToPlayText", mainMenu, () => manager.ShowHowToPlayText());
        Button("ShowCreditsText", mainMenu, () => manager.ShowCreditsText());
        var howToPlayImage = Make("HowToPlayImage", canvas);
        // Four buttons are named ShowStartScreen, and the click command takes the first of them
        // that is active in the hierarchy.
        Button("ShowStartScreen", howToPlayImage, () => manager.ShowStartScreen());
        var howToPlayText = Make("HowToPlayText", canvas);
        howToPlayText.AddComponent<HowToPlayText>().textField = Label("Text", howToPlayText);
        Button("ShowStartScreen", howToPlayText, () => manager.ShowStartScreen());
        var creditsText = Make("CreditsText", canvas);
        creditsText.AddComponent<CreditsText>().textField = Label("Text", creditsText);
        Button("ShowStartScreen", creditsText, () => manager.ShowStartScreen());
        var messageBoard = Make("MessageBoard", canvas);
        // Hidden at the start. Its messages also go to LevelDefs, so both components hold the same
        // four objects.
        messageBoard.SetActive(false);
        var messages = new[] { Make("Level0Message", messageBoard), Make("Level1Message", messageBoard), Make("Level2Message", messageBoard), Make("Level3Message", messageBoard) };
        (levelDefs.level0Message, levelDefs.level1Message, levelDefs.level2Message, levelDefs.level3Message) = (messages[0], messages[1], messages[2], messages[3]);
        messageBoard.AddComponent<MessageBoard>().messages = messages;
        Button("ContinueWithNextLevel", messageBoard, () => manager.ContinueWithNextLevel());

        var gamePanel = Make("GamePanel", canvas);
        var timeText = Label("Time", gamePanel);
        var levelText = Label("Level", gamePanel);
        var scoreText = Label("Score", gamePanel);
        var sombreroText = Label("Sombreros", gamePanel);
        var waterBar = Make("Water", gamePanel).AddComponent<Slider>();
        var hearts = Make("Hearts", gamePanel);
        // Seven hearts; the screen dump shows this row as the number of hearts still active.
        for (int i = 0; i < 7; i++) Make("Heart", hearts);
        var lifeDisplay = hearts.AddComponent<LifeDisplay>();
        var miniMap = new GameObject("Minimap", typeof(RectTransform));
        miniMap.transform.SetParent(gamePanel.transform);
        ((RectTransform)miniMap.transform).sizeDelta = new Vector2(200, 200);
        var minimap = miniMap.AddComponent<Minimap>();
        minimap.terrain = terrain.GetComponent<Terrain>();
        minimap.playerIcon = Make("PlayerIcon", miniMap).transform;
        minimap.sombreroIcon = icon;
        // This button calls the minimap itself, not the GameManager.
        Button("ToggleVisibility", gamePanel, () => minimap.ToggleVisibility());
        // The star spinner on the cart is shared with the collectable effects. Time panels follow
        // for only five of the seven collectables; Nacho and Wasser get none.
        effects.starRotation = starRotation;
        (effects.pilzPanel, effects.pilzTimeText) = EffectPanel("Pilz", gamePanel);
        (effects.tequilaPanel, effects.tequilaTimeText) = EffectPanel("Tequila", gamePanel);
        (effects.dokumentPanel, effects.dokumentTimeText) = EffectPanel("Dokument", gamePanel);
        (effects.krautPanel, effects.krautTimeText) = EffectPanel("Kraut", gamePanel);
        (effects.zuckerPanel, effects.zuckerTimeText) = EffectPanel("Zucker", gamePanel);

        var highScoreScreen = Make("HighScoreScreen", canvas);
        var playedTime = Field("PlayedTime", highScoreScreen);
        var date = Field("Date", highScoreScreen);
        // Read by ScoreStore and written by the type command.
        nameField = Make("Name", highScoreScreen).AddComponent<InputField>();
        commentField = Make("Comment", highScoreScreen).AddComponent<InputField>();
        // The score server's base address, passed in from Program.
        scoreStore.path = scoreUrl;
        scoreStore.playerNameInputField = nameField;
        scoreStore.playerCommentInputField = commentField;
        scoreStore.infoText = Label("List", highScoreScreen);
        scoreStore.warnText = Label("Warning", highScoreScreen);
        Button("SaveScoreList", highScoreScreen, () => scoreStore.SaveScoreList());
        Button("ShowStartScreen", highScoreScreen, () => manager.ShowStartScreen());

        // The GameManager object
        spawner.sombreroPrefab = sombrero;
        spawner.target = player.transform;
        // Eight clips, each 1 s long except DrunkTrumpet and Lose, which are 2 s.
        audio.actionSounds = new[] { Clip("Collected"), Clip("Bang"), Clip("Plop"), Clip("LaCucaracha"), Clip("DrunkTrumpet", 2f), Clip("Lose", 2f), Clip("Pain"), Clip("Cash") };
        gm.fucktusPrefab = fucktus;
        gm.player = player;
        gm.sombreroStack = stackObject.transform;
        gm.sombreroStackCollider = stackCollider.transform;
        gm.permanentButtons = permanentButtons;
        // Named so that Show's cursor line prints MousePointer while this texture is the cursor.
        gm.mousePointer = new Texture2D(32, 32) { name = "MousePointer" };
        (gm.timeText, gm.levelText, gm.scoreText, gm.sombreroText, gm.waterBar, gm.lifeDisplay) = (timeText, levelText, scoreText, sombreroText, waterBar, lifeDisplay);
        (gm.highScoreScreenTimeField, gm.highScoreScreenScoreField) = (date, playedTime);
        (gm.startImage, gm.gameOverImage, gm.howToPlayImage, gm.howToPlayText, gm.creditsText) = (startImage, gameOverImage, howToPlayImage, howToPlayText, creditsText);
        (gm.messageBoard, gm.mainMenue, gm.continueButton, gm.gamePanel, gm.miniMap, gm.highScoreScreen) = (messageBoard, mainMenu, continueButton, gamePanel, miniMap, highScoreScreen);

        // Built while the scene is still inactive, so the test objects are switched on together
        // with it.
        if (withTestObjects) BuildTestObjects(holder, collectables.ToArray(), cloud, flatHat, fucktus);
        scene.SetActive(true);
        // Runs one frame before the first command, so Start and a first Update have run and time
        // reads 1/60 s.
        Engine.Frame();
    }

    // Beside the game scene: the test spawner with its target, a mover, a clickable plane and the probability test.
    void BuildTestObjects(GameObject holder, GameObject[] collectables, GameObject cloud, GameObject flatHat, GameObject fucktus)
    {
        // A second hat prefab under the same holder, so it too stays out of play until it is
        // copied.
        var testHat = Prefab("TestSombrero", holder);
        var flying = testHat.AddComponent<TestFlyingSombrero>();
        flying.flatHat = flatHat;
        flying.disappearCloud = cloud;
        flying.collectables = collectables;
        // The same arc as the game hat's, plus a fourth key that carries the curve down to -4 at
        // time 2.
        flying.flightCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0), new Keyframe(2, -4));
        testHat.AddComponent<TestSombrero>();
        Agent(testHat, 3.5f, 0.5f);
        // A target object on the ground at (20, 7, 20).
        var target = Look(Make("TestPlayer", scene, 20, Ground, 20));
        target.AddComponent<TestPlayer>();
        var spawner = Make("TestSpawner", scene).AddComponent<TestSpawner>();
        spawner.sombreroPrefab = testHat;
        spawner.target = target.transform;
        spawner.setOnTarget = Make("LandingPoint", target, 0, 1.5f, 0).transform;
        Look(Make("Mover", scene, 50, Ground, 20)).AddComponent<Move>();
        var plane = Look(Make("TestPlane", scene, CartStart.x, Ground, 32));
        // A thin 8 by 8 box whose top lies at 7.1, just above the ground at 7.
        Box(plane, new Vector3(0, 0.05f, 0), new Vector3(8, 0.1f, 8));
        plane.AddComponent<PlaneClick>().fucktusPrefab = fucktus;
        // Uses the canvas field, which the constructor sets before it calls this method.
        var panel = Make("ProbabilityTest", canvas);
        var test = panel.AddComponent<ProbabilityTest>();
        (test.textField1, test.textField2, test.textField3, test.textField4, test.textField5) = (Field("Probability1", panel), Field("Probability2", panel), Field("Probability3", panel), Field("Probability4", panel), Field("Probability5", panel));
        (test.valueField1, test.valueField2, test.valueField3, test.valueField4, test.valueField5) = (Field("Share1", panel), Field("Share2", panel), Field("Share3", panel), Field("Share4", panel), Field("Share5", panel));
        (test.gesamtProbText, test.gesamtValText) = (Field("TotalProbability", panel), Field("Counts", panel));
    }

    /// <summary>
    /// Sets the parent first and then localPosition, so x, y and z are relative to the parent. For
    /// example, Make("Head", player, 0, 2, -0.3) sits at (35, 9, 9.7) while the cart rests
    /// unrotated at its start.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject;
    }

    // Prefabs are kept under an inactive holder, out of play.
    GameObject Prefab(string name, GameObject holder) => prefabs[name] = Look(Make(name, holder));

    // A blank placeholder for the art.
    static GameObject Look(GameObject gameObject)
    {
        // Show lists only top-level objects with an enabled Renderer, and this is where objects
        // get one.
        gameObject.AddComponent<Renderer>().sharedMaterial = new Material(gameObject.name);
        return gameObject;
    }

    static SphereCollider Sphere(GameObject gameObject, float radius, bool isTrigger)
    {
        var sphere = gameObject.AddComponent<SphereCollider>();
        sphere.radius = radius;
        sphere.isTrigger = isTrigger;
        return sphere;
    }

    static void Box(GameObject gameObject, Vector3 center, Vector3 size)
    {
        var box = gameObject.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
    }

    static void Agent(GameObject gameObject, float speed, float baseOffset)
    {
        var agent = gameObject.AddComponent<NavMeshAgent>();
        agent.speed = speed;
        agent.baseOffset = baseOffset;
    }

    /// <summary>
    /// Mono at 44100 samples a second, so 2 seconds gives 88200 samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);

    /// <summary>
    /// Label makes a TextMeshPro label and Field a legacy UI Text; Describe prints either one as
    /// its name followed by its text.
    /// </summary>
    static TextMeshProUGUI Label(string name, GameObject parent) => Make(name, parent).AddComponent<TextMeshProUGUI>();
    static Text Field(string name, GameObject parent) => Make(name, parent).AddComponent<Text>();

    static (GameObject, TextMeshProUGUI) EffectPanel(string name, GameObject parent)
    {
        // A panel named, for example, PilzPanel, holding a label named PilzTime; both are returned
        // for the effect fields.
        var panel = Make(name + "Panel", parent);
        return (panel, Label(name + "Time", panel));
    }

    /// <summary>
    /// No UI component is added. The button is just an object whose press the dictionary holds, and
    /// the click command is what runs it.
    /// </summary>
    GameObject Button(string method, GameObject parent, Action press)
    {
        var button = Make(method, parent);
        buttons[button] = press;
        return button;
    }
}
