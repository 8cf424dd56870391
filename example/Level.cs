/*
 * Builds scene 0 by making bare objects with Make, adding the game's scripts and filling their
 * fields directly: public fields by assignment, private serialized ones by reflection through Set.
 * The templates are built first under an inactive holder, then the map, checkpoints, hazards,
 * audio and UI, and the GameManager last, so that every object it is handed already exists. The
 * finish checkpoint's callback is bound only once that GameManager is there.
 */
using System.Collections.Generic;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0, the level: builds what the scene holds, with the values a designer sets in the
/// inspector. Units are world units, y up; the bricks and the wall are on the ground layer.
/// </summary>
public static class Level
{
    /// <summary>
    /// A layer index, not a mask: the mask built from it is 1 &lt;&lt; 6 = 64.
    /// </summary>
    const int Ground = 6;

    public static void Build()
    {
        // Prefabs stay under an inactive holder so that they never run themselves.
        var prefabs = Make("prefabs", null, 0, 0);
        // An inactive holder also keeps its children's colliders out of Physics2D and its children
        // out of GameObject.Find, because both look only at objects active in the hierarchy.
        prefabs.SetActive(false);

        var brickObject = Make("brick", prefabs, 0, 0, 1, 1);
        brickObject.layer = Ground;
        var brick = brickObject.AddComponent<Brick>();
        brick.mr = brickObject.AddComponent<MeshRenderer>();
        brick.toColor = Color.green;

        var playerObject = Make("player", prefabs, 0, 0, 0.8f, 0.8f);
        var player = playerObject.AddComponent<PlayerController>();
        player.rb = playerObject.AddComponent<Rigidbody2D>();
        player.body = Make("body", playerObject, 0, 0);
        // The player's box is 0.8 high, so its bottom edge is at local y -0.4. This 0.2-high
        // trigger is centred on that edge and spans -0.5 to -0.3. It belongs to the player's own
        // Rigidbody2D, found through the parent, so physics never pushes it out and never pairs it
        // with the player's box.
        var groundCheck = Make("ground check", playerObject, 0, -0.4f, 0.6f, 0.2f, true);
        groundCheck.AddComponent<Monitoring>();
        player.groundCheckOrigin = groundCheck.transform;
        player.dieRigi = new List<Rigidbody2D>();
        // Each piece has its own body but starts inactive, so it neither falls nor collides until
        // something activates it.
        for (var i = 0; i < 3; i++)
        {
            var piece = Make("debris", playerObject, 0, 0, 0.2f, 0.2f);
            player.dieRigi.Add(piece.AddComponent<Rigidbody2D>());
            piece.SetActive(false);
        }
        // GetField looks only on the player's runtime type. A renamed field gives null there, and
        // SetValue then throws, which stops Build.
        Set(player, "mr", player.body.AddComponent<MeshRenderer>());
        Set(player, "u", Make("u", playerObject, 0, 0).transform);
        // Only bit 6 is set, so the value is 64.
        Set(player, "groundLayerMask", (LayerMask)(1 << Ground));

        var map = Make("map", null, 0, 0).AddComponent<MapBuild>();
        map.brickPrefab = brickObject;
        map.count = 16;
        map.ToolNew();
        // The array follows hierarchy order: the map's own object first, then its children depth
        // first in the order they were attached. The two lines below assume it holds at least nine
        // bricks.
        var bricks = map.GetComponentsInChildren<Brick>();
        bricks[6].brickType = BrickType.Broken;
        bricks[8].brickType = BrickType.Blast;

        // Checkpoints are 1×1 triggers at y 1. Only start's transform is kept, as the respawn
        // point.
        var start = Checkpoint("start", 0);
        Checkpoint("middle", 10);
        var finish = Checkpoint("finish", 15);

        Make("saw", null, 4, 1, 0.6f, 0.6f, true).AddComponent<Die>().isRotate = true;
        var trap = Make("trap", null, 6, 5, 0.6f, 0.6f, true);
        trap.AddComponent<Die>();
        var move = trap.AddComponent<MoveTrap>();
        move.endPos = new Vector3(9, 5, 0);
        move.moveSpeed = 1;
        move.isRotate = true;
        move.rotatePos = new Vector3(0, 0, 1);
        move.rotateSpeed = 90;
        // This 40×1 trigger covers x -13 to 27 and y -6.5 to -5.5.
        Make("pit", null, 7, -6, 40, 1, true).AddComponent<Die>();
        // A solid box with its bottom at 0.5 and its top at 4.5.
        Make("wall", null, 12, 2.5f, 1, 4).layer = Ground;

        var audio = Make("audio", null, 0, 0);
        var am = audio.AddComponent<AudioManager>();
        // Two separate sources, so a player sound never replaces the background clip that Program
        // reads back.
        am.backgroundSource = audio.AddComponent<AudioSource>();
        am.playerSource = audio.AddComponent<AudioSource>();
        am.backgroundClips = new[] { Clip("background 1"), Clip("background 2") };
        am.die = Clip("die");
        am.resurrection = Clip("resurrection");
        am.jump1 = Clip("jump1");
        am.jump2 = Clip("jump2");

        var ui = Make("ui", null, 0, 0);
        ui.AddComponent<UIControl>();
        var panel = Make("end panel", ui, 0, 0);
        var gameOver = panel.AddComponent<GameOver>();
        gameOver.dieCount = Text("die count", panel);
        gameOver.scoreCount = Text("score count", panel);
        gameOver.timeCount = Text("time count", panel);
        gameOver.rScoreCount = Text("record score", panel);
        gameOver.rTimeCount = Text("record time", panel);
        gameOver.nandu = Text("difficulty", panel);
        gameOver.record = Make("record", panel, 0, 0);
        gameOver.record.SetActive(false);
        // While the panel is inactive, Program.State prints no end line.
        panel.SetActive(false);

        var gm = Make("game", null, 0, 0).AddComponent<GameManager>();
        gm.cinemachine = Make("camera", null, 0, 0).AddComponent<CinemachineVirtualCamera>();
        gm.playerPrefab = player;
        gm.am = am;
        gm.resurrection = start.transform;
        gm.bricks = bricks;
        gm.gameOver = gameOver;
        gm.nowScore = Text("score", ui);
        gm.jd = Make("jd", ui, 0, 0);
        gm.pt = Make("pt", ui, 0, 0);
        // Of jd, pt and kn only jd stays active, which State reports as difficulty 1.
        gm.kn = Make("kn", ui, 0, 0);
        gm.pt.SetActive(false);
        gm.kn.SetActive(false);
        finish.callback = gm.GameOver;
    }

    /// <summary>
    /// An object at local (x, y) under parent, with a box of w × h when w is above 0.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x, float y, float w = 0, float h = 0, bool trigger = false)
    {
        var g = new GameObject(name);
        // A null parent leaves the object at the root.
        g.transform.parent = parent?.transform;
        g.transform.localPosition = new Vector3(x, y, 0);
        // With the default w of 0 there is no collider at all.
        if (w > 0)
        {
            var box = g.AddComponent<BoxCollider2D>();
            box.size = new Vector2(w, h);
            box.isTrigger = trigger;
        }
        return g;
    }

    static Resurrection Checkpoint(string name, float x)
    {
        var g = Make(name, null, x, 1, 1, 1, true);
        var r = g.AddComponent<Resurrection>();
        r.mr = g.AddComponent<MeshRenderer>();
        r.toColor = Color.yellow;
        return r;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static Text Text(string name, GameObject parent) => Make(name, parent, 0, 0).AddComponent<Text>();

    /// <summary>
    /// A private serialized field, set as the scene loader sets it.
    /// </summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
