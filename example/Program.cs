/*
 * Drives the game from standard input. Load registers Level.Build as scene 0 and loads it. Main
 * then hands each trimmed line to Command until input ends or Application.Quit has been called.
 * Command calls a UI button, a GameManager or GameOver method, or advances Engine frames, then
 * returns a line from State. Command needs GameManager.gm and an active object named "ui", so Load
 * must run first.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does the engine's part. It loads the level, passes on the touch buttons typed one a
/// line, runs frames, and prints the state after each command.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Load();
        // Assumes the background source has played a clip while the scene loaded. Otherwise
        // lastPlayed is null here and this throws.
        Console.WriteLine("music=" + GameManager.gm.am.backgroundSource.lastPlayed.name);
        string line;
        // The quit flag is checked before the next read, so input after Exit is never consumed.
        while (!Application.quitAsked && (line = Console.ReadLine()) != null)
            Console.WriteLine(Command(line.Trim()));
        if (Application.quitAsked)
            Console.WriteLine("quit");
    }

    public static void Load()
    {
        // Cleared so that a later Load starts with quitting not asked.
        Application.quitAsked = false;
        SceneManager.scenes = new Action[] { Level.Build };
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// A button, esc (Escape pressed in one frame, released in the next) or a number of frames.
    /// </summary>
    public static string Command(string line)
    {
        var gm = GameManager.gm;
        var buttons = GameObject.Find("ui").GetComponent<UIControl>();
        var words = line.Split(' ');
        // An argument exists only with exactly two words. "Pause" alone, or "Pause  true" with two
        // spaces (three words), fails its guard, fails the number case too, and ends as unknown.
        var arg = words.Length == 2 ? words[1] : null;
        switch (words[0])
        {
            case "LDown": buttons.LDown(); break;
            case "LUp": buttons.LUp(); break;
            case "RDown": buttons.RDown(); break;
            case "RUp": buttons.RUp(); break;
            case "JDown": buttons.JDown(); break;
            case "SetDifficulty" when int.TryParse(arg, out var difficulty): gm.SetDifficulty(difficulty); break;
            case "Pause" when bool.TryParse(arg, out var pause): gm.Pause(pause); break;
            case "PlayAgain": gm.gameOver.PlayAgain(); break;
            case "Exit": gm.gameOver.Exit(); break;
            // Two frames, 0.04 s at timeScale 1. GetKeyDown sees Escape in the first frame,
            // EndFrame clears it, and GetKeyUp sees the release in the second.
            case "esc":
                Input.Press(KeyCode.Escape);
                Engine.Frame();
                Input.Release(KeyCode.Escape);
                Engine.Frame();
                break;
            // "50" runs 50 frames, 1 s at timeScale 1. A zero or negative count runs none but
            // still prints the state.
            case var word when words.Length == 1 && int.TryParse(word, out var frames):
                for (var i = 0; i < frames; i++)
                    Engine.Frame();
                break;
            default:
                return "unknown command: " + line;
        }
        return State();
    }

    static string State()
    {
        var gm = GameManager.gm;
        var player = gm.player;
        var c = player.body.GetComponent<MeshRenderer>().material.color;
        // The sound is "-" until the player source has played something.
        var state = $"t={F(Time.timeSinceLevelLoad)} pos={F(player.transform.position.x)},{F(player.transform.position.y)} "
            + $"v={F(player.rb.velocity.x)},{F(player.rb.velocity.y)} jumps={gm.nowPlayerJumpCount} "
            + $"colour={F(c.r)},{F(c.g)},{F(c.b)},{F(c.a)} god={player.isGod} alive={player.gameObject.activeSelf} "
            + $"score={gm.nowScore.text} sound={gm.am.playerSource.lastPlayed?.name ?? "-"} difficulty={(gm.jd.activeSelf ? 1 : gm.pt.activeSelf ? 2 : 3)}";
        var end = gm.gameOver;
        // new_score and new_time are true only when that text's colour equals green exactly.
        if (end.gameObject.activeSelf)
            state += $"\nend die={end.dieCount.text} score={end.scoreCount.text} time={end.timeCount.text} level={end.nandu.text} "
                + $"best_score={end.rScoreCount.text} best_time={end.rTimeCount.text} new_score={end.rScoreCount.color.Equals(Color.green)} "
                + $"new_time={end.rTimeCount.color.Equals(Color.green)} record={end.record.activeSelf}";
        return state;
    }

    /// <summary>
    /// Always a point and two decimals, whatever the machine's culture: -0.5 gives "-0.50".
    /// </summary>
    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);
}
