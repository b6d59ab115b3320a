/*
 * Builds in code the level that a scene would hold and keeps references to its parts so the host
 * can read their state. The constructor starts with Loop.Reset and then creates objects that
 * register themselves with the loop. Every cross-reference is assigned before any script runs,
 * since Awake, OnEnable and Start reach the new behaviours only on the first Loop.Frame, which Run
 * drives. Run feeds input into that loop frame by frame. PlayerAngle, PlayerHeight and the public
 * fields let the host report positions and flags.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The host's part: builds the level that a Unity scene would hold from the game's own classes,
/// with every field set as the scene would set it, and runs it frame by frame on given input.
/// </summary>
public class Scene {
    /// <summary>
    /// The planet collider's radius. Adding PlayerRadius gives the radius at which an object of the
    /// player's size rests on the surface: 10 + 0.5 = 10.5.
    /// </summary>
    public const float PlanetRadius = 10f;
    public const float PlayerRadius = 0.5f;
    /// <summary>
    /// The layer given to the collectibles and the goal.
    /// </summary>
    public const int CollectibleLayer = 7;

    /// <summary>
    /// scoreBoard is the GameObject and scoreboard (further down) is its renderer component; the
    /// names differ only in letter case.
    /// </summary>
    public GameObject planet, rock, player, mainMenu, tutorial, scoreBoard, cameraRig;
    public Rigidbody2D body;
    public PlayerControl control;
    public PlayerAnimator playerAnim;
    public Animator animator, femaleAnimator, meteoriteAnimator;
    public ColorMgr colors;
    public AudioSource music, dashSource, jumpSource, coinSource, popSource;
    public CameraHandler cameraHandler;
    public ScreenShake shake;
    public IntroCinematic intro;
    public CollectiblesTracker tracker;
    /// <summary>
    /// Filled by AddCollectible in the order Easy, Medium, Hard.
    /// </summary>
    public readonly List<Collectible> collectibles = new List<Collectible>();
    public OutroManager outro;
    public ScoreboardRenderer scoreboard;
    public GravityVizField gravityViz;

    public Scene() {
        // GameObject's constructor registers each new object with Loop, so without this reset the
        // objects, coroutines, input and physics state of an earlier Scene would stay in the loop.
        Loop.Reset();
        planet = Make("Planet", Vector3.zero, PlayerControl.DEFAULT_LAYER);
        Circle(planet, PlanetRadius, false);
        // 120 points spaced 3 degrees apart cover the full 360 degrees, on a ring of radius 8
        // inside the planet's radius of 10.
        for (int i = 0; i < 120; i++) {
            float angle = i * 3f;
            var point = Make("GravityPoint" + i, Polar(angle, 8f), 3);
            point.AddComponent<GravityPoint>();
            // Rotating by angle - 90 about z turns the point's local up to face outward. At 90
            // degrees the rotation is 0 and up is (0, 1); at 0 degrees it is -90 and up becomes
            // (1, 0).
            point.transform.rotation = Quaternion.AngleAxis(angle - 90f, Vector3.forward);
            point.transform.localScale = new Vector3(10, 10, 1);
            Circle(point, 1f, true);
        }
        // Sits at 120 degrees with its centre at 10.5, so its 1.5 collider overlaps the planet's
        // edge.
        rock = Make("Rock", Polar(120f, PlanetRadius + 0.5f), PlayerControl.DASHABLE_LAYER);
        Circle(rock, 1.5f, false);
        // Turns off contacts between the player-dashing layer and the rock's dashable layer.
        Physics2D.IgnoreLayerCollision(PlayerControl.PLAYER_DASHING_LAYER, PlayerControl.DASHABLE_LAYER);

        // Starts at the top of the planet, (0, 10.5), where its 0.5 circle just touches the
        // surface, so PlayerHeight reads 0.
        player = Make("Player", Polar(90f, PlanetRadius + PlayerRadius), PlayerControl.PLAYER_LAYER);
        player.tag = "Player";
        body = player.AddComponent<Rigidbody2D>();
        body.mass = 3;
        var sprite = Make("PlayerSprite", player.transform.position, PlayerControl.PLAYER_LAYER);
        // SetParent keeps the world position, and the sprite was made at the player's position, so
        // its local position becomes zero.
        sprite.transform.SetParent(player.transform);
        colors = player.AddComponent<ColorMgr>();
        colors.mat = new Material { name = "PlayerMaterial" };
        colors.darkBorder = new Color(0.1f, 0.1f, 0.2f, 1);
        colors.darkFill = new Color(0.2f, 0.2f, 0.3f, 1);
        colors.brightBorder = new Color(0.9f, 0.9f, 1, 1);
        colors.brightFill = new Color(1, 1, 1, 1);
        animator = player.AddComponent<Animator>();
        playerAnim = player.AddComponent<PlayerAnimator>();
        playerAnim.animator = animator;
        playerAnim.mirrorTransform = sprite.transform;
        playerAnim.playerColorMgr = colors;
        control = player.AddComponent<PlayerControl>();
        control.rigidBody = body;
        // The player gets two circles of the same radius: a solid one used as the ground check and
        // a trigger one used as the dash exit.
        control.groundCheckCollider = Circle(player, PlayerRadius, false);
        control.dashExitCollider = Circle(player, PlayerRadius, true);
        control.animationMgr = playerAnim;
        control.wobbleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
        control.soundDash = Sound("SoundDash", SoundEffectPlayerMode.MODE_STOPANDPLAY, out dashSource);
        control.soundJump = Sound("SoundJump", SoundEffectPlayerMode.MODE_STOPANDPLAY, out jumpSource);
        // Starts with user control off; Status reports this flag as control=on/off.
        control.enableUserControl = false;

        // The rig sits above the planet at (0, 14). Its child camera is 10 units back on z.
        cameraRig = Make("CameraRig", new Vector3(0, 14, 0), 0);
        cameraHandler = cameraRig.AddComponent<CameraHandler>();
        cameraHandler.trackTarget = player.transform;
        // A disabled behaviour still wakes in Loop.Frame but gets no FixedUpdate or Update until
        // it is enabled.
        cameraHandler.enabled = false;
        var camera = Make("Camera", new Vector3(0, 14, -10), 0);
        camera.transform.SetParent(cameraRig.transform);
        shake = camera.AddComponent<ScreenShake>();

        var trackerObject = Make("CollectiblesTracker", Vector3.zero, 0);
        // Tagged so scripts can find it with FindGameObjectWithTag, which returns the first active
        // object with the tag.
        trackerObject.tag = "CollectiblesTracker";
        tracker = trackerObject.AddComponent<CollectiblesTracker>();
        tracker.soundCoin = Sound("SoundCoin", SoundEffectPlayerMode.MODE_ONESHOT, out coinSource);
        // Three collectibles rest on the surface at 75, 150 and 270 degrees.
        AddCollectible("Easy", 75f);
        AddCollectible("Medium", 150f);
        AddCollectible("Hard", 270f);

        mainMenu = Make("MainMenu", Vector3.zero, 0);
        tutorial = Make("Tutorial", Vector3.zero, 0);
        tutorial.SetActive(false);
        music = Make("Music", Vector3.zero, 0).AddComponent<AudioSource>();
        music.clip = new AudioClip { name = "Music" };
        femaleAnimator = Make("Female", Polar(55f, PlanetRadius + PlayerRadius), 0).AddComponent<Animator>();
        meteoriteAnimator = Make("Meteorite", new Vector3(0, 30, 0), 0).AddComponent<Animator>();
        intro = Make("Intro", Vector3.zero, 0).AddComponent<IntroCinematic>();
        intro.player = control;
        intro.playerAnim = playerAnim;
        intro.cameraHandler = cameraHandler;
        intro.mainMenuContainer = mainMenu;
        intro.soundPop = Sound("SoundPop", SoundEffectPlayerMode.MODE_STOPANDPLAY, out popSource);
        intro.shake = shake;
        intro.introRumble = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.6f), new Keyframe(1, 0));
        intro.femaleAnimator = femaleAnimator;
        intro.meteoriteAnimator = meteoriteAnimator;
        intro.tutorial = tutorial;
        intro.music = music;
        intro.collectiblesTracker = tracker;
        // Copies the intro's musicVolume value as it stands now, before any frame runs, and starts
        // the music at once.
        music.volume = intro.musicVolume;
        music.Play();

        // The goal sits on the surface at 60 degrees, next to the Female object at 55.
        var goal = Make("Goal", Polar(60f, PlanetRadius + PlayerRadius), CollectibleLayer);
        Circle(goal, 1f, true);
        outro = goal.AddComponent<OutroManager>();
        outro.tracker = tracker;
        outro.player = control;
        outro.cameraHandler = cameraHandler;
        outro.playerAnimator = animator;
        outro.otherPlayerAnimator = femaleAnimator;
        scoreBoard = Make("Scoreboard", Vector3.zero, 0);
        scoreboard = scoreBoard.AddComponent<ScoreboardRenderer>();
        scoreboard.tracker = tracker;
        scoreboard.displayPercent = Text("Percent");
        scoreboard.displayEasy = Text("Easy");
        scoreboard.displayNormal = Text("Normal");
        scoreboard.displayHard = Text("Hard");
        scoreboard.displayTimes = Text("Times");
        // Deactivated after the renderer is added, so the renderer neither wakes nor updates until
        // the object is shown. Once shown, it wakes on the following frame.
        scoreBoard.SetActive(false);
        outro.scoreBoard = scoreBoard;

        var viz = Make("GravityViz", Vector3.zero, 0);
        viz.transform.localScale = new Vector3(12, 12, 1);
        gravityViz = viz.AddComponent<GravityVizField>();
        gravityViz.detail = 6;
    }

    /// <summary>
    /// Runs frames holding the given input: Jump and Dash are pressed in the first frame, the
    /// directions (-1, 0 or 1 on the Horizontal and Vertical axes) hold through all of them.
    /// </summary>
    public void Run(int frames, bool jump = false, bool dash = false, float horizontal = 0, float vertical = 0) {
        // Every Run sets both axes, to 0 when no direction is given. The values stay after Run
        // returns, because Frame clears only the pressed buttons.
        Input.SetAxis("Horizontal", horizontal);
        Input.SetAxis("Vertical", vertical);
        for (int i = 0; i < frames; i++) {
            // Buttons are pressed only before the first frame. Frame clears presses at its end, so
            // GetButtonDown reads true during that frame alone. With frames = 0 nothing is
            // pressed.
            if (i == 0 && jump)
                Input.Press("Jump");
            if (i == 0 && dash)
                Input.Press("Dash");
            Loop.Frame();
        }
    }

    /// <summary>The player's angle on the planet in degrees, counter-clockwise from +x.</summary>
    public float PlayerAngle() {
        var p = player.transform.position;
        // Atan2 gives -180 to 180, so the start position reads 90 and a point below the planet's
        // x-axis reads negative.
        return System.MathF.Atan2(p.y, p.x) * Mathf.Rad2Deg;
    }

    /// <summary>
    /// The height of the player's circle above the surface: 0 when resting, as at the start (10.5 -
    /// 10 - 0.5).
    /// </summary>
    public float PlayerHeight() => player.transform.position.magnitude - PlanetRadius - PlayerRadius;

    /// <summary>
    /// Polar(90, 10.5) gives about (0, 10.5, 0).
    /// </summary>
    public static Vector3 Polar(float degrees, float radius) =>
        new Vector3(System.MathF.Cos(degrees * Mathf.Deg2Rad), System.MathF.Sin(degrees * Mathf.Deg2Rad), 0) * radius;

    void AddCollectible(string type, float angle) {
        var item = Make(type + "Collectible", Polar(angle, PlanetRadius + PlayerRadius), CollectibleLayer);
        var collectible = item.AddComponent<Collectible>();
        // Each collectible gets a trigger circle of 0.5 and a scale curve running from 1 at time 0
        // to 0 at time 1.
        collectible.myCollider = Circle(item, 0.5f, true);
        collectible.scaleCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
        collectible.type = type;
        collectibles.Add(collectible);
    }

    TextMeshPro Text(string name) {
        var text = Make("Scoreboard" + name, Vector3.zero, 0);
        // Each text is a child of the scoreboard object.
        text.transform.SetParent(scoreBoard.transform);
        return text.AddComponent<TextMeshPro>();
    }

    /// <summary>
    /// Each sound gets its own object with a source and a player. The clip is named after the
    /// object, and the source is handed back so the host can inspect it.
    /// </summary>
    static ISoundEffect Sound(string name, SoundEffectPlayerMode mode, out AudioSource source) {
        var sound = Make(name, Vector3.zero, 0);
        source = sound.AddComponent<AudioSource>();
        source.clip = new AudioClip { name = name };
        var effect = sound.AddComponent<SoundEffectPlayer>();
        effect.audioSource = source;
        effect.mode = mode;
        return effect;
    }

    /// <summary>
    /// The new object is already registered with Loop by its constructor. Position is set in world
    /// space, and nothing here sets a parent.
    /// </summary>
    static GameObject Make(string name, Vector3 position, int layer) {
        var gameObject = new GameObject(name);
        gameObject.layer = layer;
        gameObject.transform.position = position;
        return gameObject;
    }

    static CircleCollider2D Circle(GameObject gameObject, float radius, bool trigger) {
        var circle = gameObject.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.isTrigger = trigger;
        return circle;
    }
}
