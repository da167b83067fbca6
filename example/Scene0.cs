/*
 * Assembles scene 0 in code, wiring each manager's public fields to freshly made objects. Build
 * runs inside Engine.LoadScene while loading is set, so no script wakes until every reference is
 * assigned; afterwards every active non-prefab object is woken. Templates go through Prefab, which
 * takes them and their children out of Engine.objects, so they never update and never appear in
 * Show.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene 0 as the game's scene holds it. Art and sounds are blank placeholders.
/// </summary>
public static class Scene0
{
    /// <summary>
    /// The root of the UI panels. Commands.Show lists its direct children.
    /// </summary>
    public static GameObject canvas;

    /// <summary>
    /// With a null parent the object stays at the root. The position is local, so it is measured
    /// from the parent when there is one.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static T Add<T>(string name, Transform parent = null) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger = false, string tag = "Untagged")
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        go.tag = tag;
        return box;
    }

    /// <summary>
    /// Marks the object and all its children as prefabs and removes them from Engine.objects. As a
    /// result, Wake skips them and no frame sends them messages.
    /// </summary>
    static GameObject Prefab(GameObject go)
    {
        Engine.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// An inactive label is still built and referenced, only hidden. EarnedCoins starts this way,
    /// and WatchForCoins activates it when a reward is paid.
    /// </summary>
    static Text Label(string name, Transform parent, bool active = true)
    {
        var text = Add<Text>(name, parent);
        text.gameObject.SetActive(active);
        return text;
    }

    /// <summary>
    /// Every road kind gets colliders 37.4 long, the same value set as roads.distanciaPistas. Only
    /// the ground width differs between kinds.
    /// </summary>
    static GameObject Road(string name, float groundWidth)
    {
        var road = Make(name);
        // A 4-high trigger centred at y 2, so it spans y 0 to 4 over the road.
        Box(road, new Vector3(12, 4, 37.4f), true).center = new Vector3(0, 2, 0);
        var data = road.AddComponent<RoadData>();
        // Solid ground tagged Normal, spanning y -1 to 0. The bridge passes a width of 4 for a
        // narrow deck.
        Box(Make("Ground", road.transform), new Vector3(groundWidth, 1, 37.4f), false, "Normal").center = new Vector3(0, -0.5f, 0);
        // Water spans y -3 to -2 under the full 12 width. Beside the 4-wide bridge deck, it is the
        // collider below.
        Box(Make("Water", road.transform), new Vector3(12, 1, 37.4f), false, "Water").center = new Vector3(0, -2.5f, 0);
        data.spawns = Make("Spawns", road.transform);
        // Six obstacle spawn points: three lanes at x -3, 0 and 3, in two rows at z -8 and 8.
        foreach (float z in new[] { -8f, 8f })
        {
            foreach (float x in new[] { -3f, 0f, 3f })
            {
                Make("Spawn", data.spawns.transform, x, 0, z).AddComponent<SpawnInfo>();
            }
        }
        data.coinSpawns = Make("CoinSpawns", road.transform);
        foreach (float z in new[] { -16f, -12f, 0f, 12f, 16f })
        {
            Make("CoinSpawn", data.coinSpawns.transform, 0, 0, z).AddComponent<SpawnInfo>();
        }
        return Prefab(road);
    }

    static GameObject Vehicle(GameObject go, float speed)
    {
        go.AddComponent<Rigidbody>();
        go.AddComponent<TrafficIA>().speed = speed;
        return go;
    }

    public static void Build()
    {
        // The canvas is made first, because the panels below are parented to it.
        canvas = Make("Canvas");
        var gm = Add<GameManager>("GameManager");
        gm.applicationFrameRate = 60;
        gm.rateURL = "https://example.com/rate";
        gm.rewardAnim = gm.gameObject.AddComponent<Animator>();
        gm.scoreAnim = Add<Animator>("ScoreAnim");
        gm.dailyRewardController = gm.gameObject.AddComponent<DailyRewardController>();
        gm.dailyRewardController.rewardIntervalHours = 24;
        gm.dailyRewardController.minRewardValue = 10;
        gm.dailyRewardController.maxRewardValue = 50;
        gm.watchforCoins = gm.gameObject.AddComponent<WatchForCoinsController>();
        gm.watchforCoins.rewardIntervalMinutes = 5;
        Add<WatchForCoins>("Ads");

        gm.startGamePanel = Make("StartPanel", canvas.transform);
        gm.bestTxt = Label("Best", gm.startGamePanel.transform);
        gm.gamePanel = Make("GamePanel", canvas.transform);
        gm.scoreTxt = Label("Score", gm.gamePanel.transform);
        gm.monedasTxt = Label("Coins", gm.gamePanel.transform);
        gm.dailyRewardTxt = Label("DailyReward", gm.gamePanel.transform);
        gm.watchForCoinsTxt = Label("WatchForCoins", gm.gamePanel.transform);
        gm.watchUI = Make("WatchButton", canvas.transform);
        gm.earnedCoinsTxt = Label("EarnedCoins", canvas.transform, false);
        gm.gameOverPanel = Make("GameOverPanel", canvas.transform);
        gm.crashedText = Label("Crashed", gm.gameOverPanel.transform);
        gm.crashImage = Add<RawImage>("CrashImage", gm.gameOverPanel.transform);
        gm.rewardUI = Make("RewardPanel", canvas.transform);
        // The reward panel starts hidden, as does its RewardDone child.
        gm.rewardUI.SetActive(false);
        Make("RewardBackdrop", gm.rewardUI.transform);
        Make("RewardDone", gm.rewardUI.transform).SetActive(false);
        Label("RewardAmount", gm.rewardUI.transform);

        gm.optionsPanel = Make("OptionsPanel", canvas.transform);
        // The Image makes Show list this panel only while the Image is enabled. The other panels
        // have no Image and show whenever they are active.
        gm.optionsPanel.AddComponent<Image>();
        var options = Add<OptionsController>("OptionsController");
        options.Sound = Option("SoundButton", gm.optionsPanel.transform);
        options.Music = Option("MusicButton", gm.optionsPanel.transform);
        options.Shadows = Option("ShadowButton", gm.optionsPanel.transform);
        Add<Button>("CloseButton", gm.optionsPanel.transform);

        var sounds = Add<AudioSource>("SoundController").gameObject.AddComponent<SoundController>();
        sounds.crash = Sound("crash");
        sounds.coin = Sound("coin");
        sounds.reward = Sound("reward");
        sounds.tap = Sound("tap");
        var vehicles = Add<VehicleManager>("VehicleManager");
        vehicles.engineSound = Add<AudioSource>("Engine", vehicles.transform);
        vehicles.soundtrack = Add<AudioSource>("Soundtrack", vehicles.transform);
        // Engine.Wake plays a source with playOnAwake, so the soundtrack is listed as playing from
        // the first show.
        vehicles.soundtrack.clip = new AudioClip { name = "soundtrack" };
        vehicles.soundtrack.playOnAwake = true;

        // Its 1-high box spans y 0 to 1, resting on the ground's top at y 0.
        var player = Make("Player", null, 0, 0.5f, 0);
        player.AddComponent<Rigidbody>().drag = 2;
        Box(player, new Vector3(1.6f, 1, 3), false, "Player");
        var car = player.AddComponent<PlayerController>();
        car.crashForce = 50;
        car.maxSpeed = 30;
        car.kms = 5;
        car.rotSpeed = 1;
        car.LeftTire = Make("LeftTire", player.transform, -0.7f, -0.2f, -1);
        car.righTire = Make("RightTire", player.transform, 0.7f, -0.2f, -1);
        car.carSkidFX = player.AddComponent<AudioSource>();
        car.carSkidFX.clip = new AudioClip { name = "skid" };
        var skid = Make("SkidMark");
        skid.AddComponent<TrailRenderer>();
        skid.AddComponent<RoadDestroyer>();
        car.skidMarkTrailer = Prefab(skid);
        var sonido = player.AddComponent<Sonido>();
        sonido.engineSound = new AudioClip { name = "engine" };
        sonido.minPitch = 0.8f;
        sonido.maxPitch = 1.6f;

        var roads = Add<RoadManager>("RoadManager");
        roads.roadCollider = Make("RoadCollider");
        roads.roadAmount = 6;
        roads.minObstacles = 1;
        roads.maxObstacles = 4;
        roads.cantidadMonedas = 3;
        roads.minMonedas = 2;
        roads.maxMonedas = 5;
        roads.coinFrequency = 0.8f;
        roads.distanciaPistas = 37.4f;
        roads.pistasParent = Make("Roads").transform;
        roads.obstaclesParent = Make("Obstacles").transform;
        roads.coinsParent = Make("Coins").transform;
        roads.coinMaxAmount = 20;
        roads.minRoads = 5;
        roads.maxRoads = 10;
        roads.currentPlane = new[] { "Land", "Bridge", "Desert" };
        roads.LandRoads = new[] { Road("LandRoad", 12) };
        roads.BridgeRoads = new[] { Road("BridgeRoad", 4) };
        roads.DesertRoads = new[] { Road("DesertRoad", 12) };

        var rock = Make("Rock");
        Box(rock, new Vector3(2, 1, 1), false, "Obstacle");
        var fence = Make("Fence");
        Box(fence, new Vector3(3, 1, 0.5f), false, "Cerca");
        var car2 = Make("Traffic");
        Box(car2, new Vector3(1.6f, 1, 3), false, "Obstacle");
        var rig = Make("Rig");
        Box(rig, new Vector3(1.6f, 1, 2), false, "Obstacle");
        // The trailer is a child 3.5 behind the rig, with its own Rigidbody. Making the rig a
        // prefab also makes the trailer one.
        var trailer = Make("Trailer", rig.transform, 0, 0, -3.5f);
        Box(trailer, new Vector3(1.6f, 1, 4), false, "Trailer");
        trailer.AddComponent<Rigidbody>();
        // Each template becomes a prefab on its first entry, and later entries reuse the same
        // reference. Rock appears three times, fence and traffic twice and the rig once, so an
        // even draw over these 8 entries picks rock 3 times in 8.
        roads.obstacles = new[] { Prefab(rock), rock, rock, Prefab(fence), fence, Prefab(Vehicle(car2, 5)), car2, Prefab(Vehicle(rig, 4)) };

        var coin = Make("Coin");
        Box(coin, new Vector3(1, 1, 1), true, "Coin");
        var rotate = coin.AddComponent<Rotate>();
        rotate.angle = new Vector3(0, 1, 0);
        rotate.speed = 90;
        roads.coin = Prefab(coin);

        // The camera starts 5 up and 10 behind the origin.
        var cam = Make("Main Camera", null, 0, 5, -10);
        cam.AddComponent<PlayerFollow>().target = player.transform;
        cam.GetComponent<PlayerFollow>().zPOS = 10;
        var sharer = cam.AddComponent<ScreenshotSharer>();
        // The sharer's camera renders into this 600 by 400 texture. The sharer's crash picture
        // goes to the game-over panel's RawImage.
        sharer.screenshotRT = new RenderTexture(600, 400, 24);
        sharer.cam = cam.AddComponent<Camera>();
        sharer.cam.targetTexture = sharer.screenshotRT;
        sharer.crashedIMG = gm.crashImage;

        Add<IconPreview>("IconPreview").icons = new[] { new Sprite { name = "car" }, new Sprite { name = "coin" }, new Sprite { name = "road" } };
    }

    /// <summary>
    /// Each option is a Button with an Image, paired with its own "on" and "off" sprites.
    /// </summary>
    static OptionsController.Option Option(string name, Transform panel)
    {
        var button = Add<Button>(name, panel);
        button.gameObject.AddComponent<Image>();
        return new OptionsController.Option { button = button, Activated = new Sprite { name = "on" }, Desactivated = new Sprite { name = "off" } };
    }

    static SoundController.Sonidos Sound(string name)
    {
        return new SoundController.Sonidos { effect = new AudioClip { name = name } };
    }
}
