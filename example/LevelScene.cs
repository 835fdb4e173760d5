// The host's builder for every level scene the chapters name: one layout, with a key and locked exit on
// some levels, a tutorial on chapter 1's first six, and a cutscene start on the first level of chapters 2-4.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FMODUnity;
using Move = TutorialController.MoveType;
using Facing = TutorialController.TriggerDirection;

public static partial class Scenes
{
    static Vector2[] Box(float w, float h, float x = 0, float y = 0) =>
        new[] { new Vector2(x - w / 2, y - h / 2), new Vector2(x + w / 2, y - h / 2), new Vector2(x + w / 2, y + h / 2), new Vector2(x - w / 2, y + h / 2) };

    // A polygon platform (layer 8 Platform, 9 edge, 10 Cloud) meshed by ColliderToMesh.
    static GameObject Platform(string name, UnityEngine.Object parent, int layer, Vector3 pos, params Vector2[] points)
    {
        var go = Go(name, parent, pos);
        go.layer = layer;
        C<ColliderToMesh>(go);
        go.GetComponent<PolygonCollider2D>().SetPath(0, points);
        return go;
    }

    static BoxCollider2D Trigger(string name, Vector3 pos, float w, float h, UnityEngine.Object parent = null)
    {
        var box = C<BoxCollider2D>(Go(name, parent, pos));
        box.isTrigger = true;
        box.size = new Vector2(w, h);
        return box;
    }

    static void Level(int chapter, int level)
    {
        bool tutorial = chapter == 1 && level <= 6, cutscene = chapter > 1 && level == 1, locked = level % 4 == 3;

        // the level root and its platforms: the run goes right along the floor to the exit at x 80, meeting on the way
        // a platform, a cloud and a rotating platform a jump or double jump lands on, a ramp, a jump pad, a booster
        // throwing it up into a grab platform, a gravity field with a ceiling to run on upside down, an animated platform
        var root = Go("Level");
        var appear = Anim(root, 1.5f, false);
        Platform("Floor", root, 8, V(40, -1), Box(96, 2));
        Platform("Wall", root, 8, V(86.5f, 3), Box(1, 6));
        Platform("Slope", root, 8, V(28, 0), Vector2.zero, new Vector2(8, 0), new Vector2(4, 1.5f));
        Platform("Ceiling", root, 8, V(55, 5.5f), Box(12, 1));
        Platform("Cloud", root, 10, V(10, 7), Box(4, 0.4f));
        Platform("Edge", root, 9, V(30, 7), Box(2, 1));
        C<PlatformClip>(Platform("Moving Platform", root, 8, V(-20, 5), Box(3, 0.5f)), "offset", V(6, 0));
        C<PlatformRotation>(Platform("Rotating Platform", root, 8, V(23, 4), Box(4, 0.4f)));
        // its clip was made where the platform stands less the offset TriggerForAnimation sets, (295,-70)
        var animated = Platform("Animated Platform", root, 8, V(70, 2.75f), Box(3, 0.5f));
        C<PositionCorrection>(animated);
        var paddling = Anim(animated, 1, false);
        paddling.behaviours.Add(ScriptableObject.CreateInstance<PaddlingStateScript>());
        paddling.behaviours.Add(Set(ScriptableObject.CreateInstance<PaddlingClip>(), "parameter", "Move",
            "from", V(70 - 295, 2.75f + 70), "move", V(0, 1.5f)));
        C<AnimateTiledTexture>(C<MeshRenderer>(C<MeshFilter>(Go("Background", null, V(21, 8, 10)))), "columns", 4, "rows", 2);

        // the player, its parts hidden until the start
        var player = Go("Player", null, V(0, 1));
        (player.tag, player.layer) = ("Player", 11);
        C<BoxCollider2D>(player).size = new Vector2(1, 2);
        var controller = C<CharacterController2D_01>(player);
        var movement = C<PlayerMovementController_01>(player);
        var input = C<InputManager>(player);
        var handler = C<InputHandler>(player);
        foreach (var b in new Behaviour[] { controller, movement, input, handler }) b.enabled = false;
        C<TrailRenderer>(player);
        C<CharacterSFXEmitter>(player);
        foreach (var sound in new[] { "Jump", "Steps", "DoubleJump", "Dash", "Landing", "SwipeDown", "Slide" })
            Set(player.AddComponent<StudioEventEmitter>(), "Event", "event:/Character/" + sound);
        var sprite = C<SpriteRenderer>(Go("Sprite", player));
        var animator = Anim(sprite, 1, false);
        var particles = C<ParticleSystem>(Go("Particles", player));
        C<ParticleSystem>(Go("Reappear", particles));
        C<ParticleSystem>(Go("Reappear Sparks", particles));
        C<PlayerVFX>(player, "pauseTime", 0.3f, "speed", 10f, "easeCurve", Ease, "particles", particles,
            "sprite", sprite, "controller", controller, "inputHandler", handler, "inputManager", input, "movementController", movement,
            "trail", C<PlayerTrail>(player));

        // the camera, following once the level starts
        var bounds = Trigger("Camera Bounds", V(40, 8), 140, 36);
        bounds.gameObject.layer = 2;
        var camera = MainCamera(V(0, 2, -10));
        var follow = C<CameraController>(camera, "_player_01", player, "_platforms", root, "_startSmoothing", Vector2.one,
            "_startMargin", Vector2.one / 2, "_speedOfChange", 2f, "_afStartCameraSize", 6f, "_afStartDistanceFromTarget", new Vector2(4, 1),
            "_afStartSmoothing", Vector2.one, "_afStartMargin", Vector2.one / 2, "Bounds", bounds);
        follow.enabled = false;
        C<CameraSizeChangeFor4To3Res>(camera);

        // the start: a tap on "Tap To Start", or a cutscene
        var startHint = Go("Start Hint");
        if (cutscene)
            C<CutsceneCamera>(Go("Cutscene"), "LevelAnimation", appear, "CutsceneController", Anim(Go("Cutscene Animation")),
                "CameraController", follow, "_tutorialWrapperAtStart", startHint);
        else
        {
            var tap = Btn("Tap To Start", null);
            tap.onClick.AddListener(C<StartToPlay>(tap, "LevelAnimation", appear, "CameraController", follow, "_tutorialWrapperAtStart", startHint).PlayCharacterAndCloud);
        }

        // collectibles on the way, a key on some levels that opens the exit, and the death volume
        for (int i = 0; i < 3; i++)
        {
            var leaf = Trigger("Leaf " + (i + 1), V(new[] { 6, 20, 67 }[i], 1), 1, 1);
            var glow = C<ParticleSystem>(Go("Glow", leaf));
            C<SpriteRenderer>(leaf);
            C<ParticleController>(leaf, "_particles", new[] { glow });
            C<Collectible>(leaf, "_particle", glow, "_boxCollider", leaf, "CollectibleSound", "event:/Collectible");
        }
        var exit = Trigger("Exit", V(80, 1.5f), 1, 3);
        exit.tag = "Exit";
        var door = C<LevelEnd>(exit, "_locked", locked);
        C<ExitAndLoadNext>(exit);
        if (locked)
        {
            var stands = Go("Key Stands");
            var key = Trigger("Key", V(18, 1.5f), 1, 1, stands);
            key.tag = "Key";
            C<SpriteRenderer>(key);
            var light = C<SpriteRenderer>(Go("Key Light", key));
            Anim(light);
            C<Key>(key, "_boxCollider", key, "_trail", C<TrailRenderer>(key), "_particle", C<ParticleSystem>(Go("Key Particles", key)),
                "_light", light, "CollectibleSound", "event:/Key", "_door", door, "_travelDuration", 0.5f, "_easeCurve", Ease,
                "_stands", new[] { Go("Stand 1", stands, V(18, 1.5f)).transform, Go("Stand 2", stands, V(74, 1.5f)).transform });
        }
        C<DeathTrigger>(Trigger("Death Zone", V(40, 8), 140, 36));

        // the level pieces on the way; the camera zooms in once its start zoom has ended and changes bounds before the ceiling
        C<CheckPoint>(Trigger("Check Point", V(46, 1), 1, 2));
        C<CameraZoomTrigger>(Trigger("Camera Zoom", V(27, 4), 1, 12), "cameraSize", 6.5f, "newDistanceFromPlayer", new Vector2(4, 1),
            "newSmoothing", Vector2.one, "newMargin", Vector2.one / 2, "speedOfZoom", 2f);
        C<TriggerForChangeBoundry>(Trigger("Camera Boundary Change", V(47, 4), 1, 12), "NewBoundary", Trigger("Camera Bounds 2", V(62, 9), 70, 20));
        var birds = Trigger("Birds", V(24, 2), 1, 2);
        C<BirdJuice>(birds, "bird", Anim(Go("Bird", birds)));
        var timing = Go("Timing Switches");
        for (int i = 0; i < 2; i++)
        {
            var sw = Trigger("Timing Switch " + (i + 1), V(69 + 2 * i, 1), 1, 1, timing);
            C<SpriteRenderer>(sw);
            C<TriggerForTiming>(sw, "FixedActiveTime", 3f);
        }
        C<JumpPlatform>(Trigger("Jump Pad", V(38, 0.25f), 2, 0.5f));
        C<Booster>(Trigger("Booster", V(43, 0.5f), 1, 1), "_forceOfBooster", 20f);
        // Phase2_Level_1 keeps the player's input off, so its run has no grab platform to let go of
        if (LevelScene(chapter, level) != "Phase2_Level_1") C<GrabbablePlatform>(Trigger("Grab Platform", V(45.5f, 8), 2, 0.5f));
        C<ChangeGravityField>(Trigger("Gravity Field", V(50, 1), 1, 2));
        C<ChangeGravityField>(Trigger("Gravity Field 2", V(58, 4), 1, 2));
        C<TriggerForAnimation>(Trigger("Animation Trigger", V(-8, -1.75f), 1, 1, animated), "AnimationMustRunOnEnter", paddling.clips[0],
            "AnimatorOfPlatformParent", paddling, "AnimatorControllerParameter", "Move", "DestroyAtPassed", true);

        // a platform group built at start from a PlatformData, one platform and one cloud
        var prefabs = Go("Prefabs");
        var data = ScriptableObject.CreateInstance<PlatformData>();
        data.polygon2DPOintsGroups = new List<pointsGroup> { new pointsGroup { pointsGroupList = Box(4, 0.4f).ToList() }, new pointsGroup { pointsGroupList = Box(3, 0.4f, 3.5f, 2).ToList() } };
        (data.isCloud, data.ChildsNames, data.Childspositions) = (new[] { false, true }, new string[0], new Vector3[0]);
        C<loadLeveOnscene>(Go("Platform Loader"), "platformsParent", root.transform, "selectedPlatforms", new[] { data },
            "selectedPlatformsPosition", new[] { new Vector2(14.5f, 2.5f) },
            "PlatformPrefab", PlatformPrefab(prefabs, "Platform", 8), "CloudPrefab", PlatformPrefab(prefabs, "Cloud", 10));
        prefabs.SetActive(false);

        if (!tutorial) return;
        // each move of the level's lesson: where play freezes, the way the player faces there, and the hint shown
        var lesson = Lessons[level - 1];
        var ui = C<Canvas>(Ui("Tutorial UI", null));
        var hints = A(lesson.Length, i => C<SpriteRenderer>(Go("Hint " + (i + 1), ui)));
        var hintTexts = A(lesson.Length, i => Txt("Hint Text " + (i + 1), ui, lesson[i].hint).gameObject);
        foreach (var hint in hints)
        {
            Anim(hint);
            hint.gameObject.SetActive(false);
        }
        foreach (var text in hintTexts) text.SetActive(false);
        var tutorialObject = Go("Tutorial");
        tutorialObject.tag = "Tutorial";
        C<TutorialController>(tutorialObject, "ui", C<TutorialUI>(ui, "_overlay", Group("Tutorial Overlay", ui), "_tutorialHint", hints, "_tutorialHintText", hintTexts),
            "_player", handler, "_inputManager", input, "_playerAnimator", animator,
            "freezeAreas", A(lesson.Length, i => (Collider2D)Trigger("Freeze Area " + (i + 1), lesson[i].at, 2, 2)),
            "tutorialMove", lesson.Select(m => m.move).ToArray(), "triggerDirection", lesson.Select(m => m.facing).ToArray());
    }

    // Chapter 1's lessons, levels 1-6: the tap; a jump onto the platform and a drop through it; a jump and a double jump
    // onto the cloud; a dash; and turns on the way to the exit (the way back from a left turn faces left).
    static readonly (Move move, Vector3 at, Facing facing, string hint)[][] Lessons =
    {
        new[] { (Move.JumpAtStartOfLevel, V(9, 1), Facing.Right, "Tap") },
        new[] { (Move.Jump, V(9, 1), Facing.Right, "Swipe up"), (Move.TurnLeft, V(76, 1), Facing.Right, "Swipe left"),
            (Move.TurnRight, V(72, 1), Facing.Left, "Swipe right") },
        new[] { (Move.Jump, V(9, 1), Facing.Right, "Swipe up"), (Move.SpeedLand, V(15.5f, 3.7f), Facing.Right, "Swipe down") },
        new[] { (Move.DashRight, V(9, 1), Facing.Right, "Flick right"), (Move.TurnLeft, V(76, 1), Facing.Right, "Swipe left"),
            (Move.TurnRight, V(72, 1), Facing.Left, "Swipe right") },
        new[] { (Move.Jump, V(9, 1), Facing.Right, "Swipe up"), (Move.DoubleJump, V(12.5f, 4), Facing.Right, "Swipe up again") },
        new[] { (Move.Jump, V(9, 1), Facing.Right, "Swipe up"), (Move.DashLeft, V(76, 1), Facing.Right, "Swipe left"),
            (Move.DashRight, V(72, 1), Facing.Left, "Swipe right") },
    };

    static GameObject PlatformPrefab(GameObject parent, string name, int layer)
    {
        var go = Go(name, parent.transform);
        go.layer = layer;
        C<MeshRenderer>(C<MeshFilter>(C<PolygonCollider2D>(go)));
        return go;
    }
}
