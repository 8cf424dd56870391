/*
 * Tests drive the game only through Program.Load and Program.Command, then read its state back
 * through GameManager.gm. Each test gets cleared PlayerPrefs and a newly loaded level from the
 * constructor. It then feeds commands through Run, where a bare number advances play and the other
 * commands press buttons or call game actions. The assertions check position, velocity, score
 * text, sounds, colours and records after each batch of commands.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads the level as the start does, with fresh records, and plays it through the
/// start's commands.
/// </summary>
public class GameTests
{
    /// <summary>
    /// These accessors look up GameManager.gm on every use, so they follow the new objects after
    /// each Program.Load instead of keeping the old ones.
    /// </summary>
    static GameManager gm => GameManager.gm;
    static PlayerController player => gm.player;
    static Vector3 pos => player.transform.position;
    static Color colour => player.body.GetComponent<MeshRenderer>().material.color;
    /// <summary>
    /// This is null until the player's audio source has played something, so a test can compare it
    /// before any sound without throwing.
    /// </summary>
    static string sound => gm.am.playerSource.lastPlayed?.name;

    /// <summary>
    /// Tests share static game state, which is why parallel runs are turned off for the assembly.
    /// </summary>
    public GameTests()
    {
        // Wiping saved prefs first keeps best records from leaking between tests; the end-panel
        // test needs its first finish to set new records.
        PlayerPrefs.DeleteAll();
        Program.Load();
    }

    static void Run(params string[] commands)
    {
        // A reply mentioning "unknown" fails the test at once, so a mistyped command cannot pass
        // unnoticed.
        foreach (var c in commands)
            Assert.DoesNotContain("unknown", Program.Command(c));
    }

    /// <summary>
    /// This sets the transform directly, outside physics, and keeps z at 0.
    /// </summary>
    static void MoveTo(float x, float y) => player.transform.position = new Vector3(x, y, 0);

    [Fact]
    public void LevelStartDropsThePlayerOntoTheStartCheckpoint()
    {
        Assert.Equal(new Vector3(0, 4, 0), pos);
        Assert.Same(player.transform, gm.cinemachine.Follow);
        Assert.StartsWith("background", gm.am.backgroundSource.lastPlayed.name);
        // The score reads 800 after one step and 790 once the player has landed at y 0.9. It then
        // holds at 790 for the next 50 steps.
        Run("1");
        Assert.Equal("800", gm.nowScore.text);
        Run("30");
        Assert.Equal(0.9f, pos.y, 2);
        Assert.Equal("790", gm.nowScore.text);
        Run("50");
        Assert.Equal("790", gm.nowScore.text);
    }

    [Fact]
    public void ButtonsRunFaceAndStopThePlayer()
    {
        // This traces one unit per 10 held steps: 20 steps of RDown reach x 2. The 10 steps after
        // RUp add nothing, and LDown for 10 steps gives x 1.
        Run("30", "RDown", "20", "RUp", "10");
        Assert.Equal(2f, pos.x, 2);
        Assert.Equal(1, player.transform.localScale.x);
        Run("LDown", "10");
        Assert.Equal(1f, pos.x, 2);
        Assert.Equal(-1, player.transform.localScale.x);
        Run("LUp", "10");
        Assert.Equal(1f, pos.x, 2);
    }

    [Fact]
    public void TwoJumpsFromTheGroundAndLandingGivesThemBack()
    {
        Run("30", "JDown", "5");
        Assert.Equal((1, "jump1", Color.yellow), (gm.nowPlayerJumpCount, sound, colour));
        Assert.True(player.rb.velocity.y > 10);
        // The second jump spends the last charge. The third is refused: the count stays 0 and the
        // upward speed stays under 16.
        Run("JDown", "1");
        Assert.Equal((0, "jump2", Color.red), (gm.nowPlayerJumpCount, sound, colour));
        Run("JDown", "1");
        Assert.Equal((0, "jump2"), (gm.nowPlayerJumpCount, sound));
        Assert.True(player.rb.velocity.y < 16);
        Run("150");
        Assert.Equal(2, gm.nowPlayerJumpCount);
    }

    [Fact]
    public void PressingIntoTheWallInTheAirSlidesDownWithOneJumpLeft()
    {
        Run("30");
        MoveTo(10.5f, 3);
        // Held against the wall at x 11.1, the player slides at between -1 and -2. A jump there
        // keeps falling and does not spend its one remaining charge.
        Run("RDown", "20");
        Assert.Equal(11.1f, pos.x, 2);
        Assert.InRange(player.rb.velocity.y, -2, -1);
        Assert.Equal(1, gm.nowPlayerJumpCount);
        var y = pos.y;
        Run("JDown", "5");
        Assert.True(pos.y < y);
        Assert.Equal(1, gm.nowPlayerJumpCount);
    }

    [Fact]
    public void BrokenBrickDropsThePlayerAndComesBackAndBlastBrickThrowsItUp()
    {
        // The player stands on brick 6 for 20 steps, then falls through it. Sixty steps later its
        // collider is back and it is blue again. Brick 8 launches the player upward.
        var broken = gm.bricks[6];
        Run("30");
        MoveTo(6, 1);
        Run("20");
        Assert.Equal(0.9f, pos.y, 2);
        Run("20");
        Assert.True(pos.y < 0);
        Run("60");
        Assert.True(broken.GetComponent<Collider2D>().enabled);
        Assert.Equal(new Color(0, 0, 1, 1), broken.mr.material.color);

        Run("30");
        MoveTo(8, 1);
        Run("10");
        Assert.True(player.rb.velocity.y > 0 && pos.y > 1.3f);
    }

    [Fact]
    public void HazardKillsThePlayerWhoRespawnsASecondLaterAtTheCheckpoint()
    {
        var log = new StringWriter();
        // Standard error is redirected so the empty-log assert can show that dying logs no errors.
        Console.SetError(log);
        Run("30", "RDown", "40");
        Assert.Equal("die", sound);
        Assert.Empty(log.ToString());
        Assert.False(player.rb.simulated);
        Assert.All(player.dieRigi, d => Assert.True(d.gameObject.activeSelf));
        Run("RUp", "30");
        Assert.Equal("660", gm.nowScore.text);
        Assert.False(player.gameObject.activeSelf);
        Run("20");
        Assert.True(player.gameObject.activeSelf);
        Assert.Equal("resurrection", sound);
        Assert.Equal(0, pos.x, 2);
    }

    [Fact]
    public void CheckpointMakesThePlayerImmuneAndBecomesTheRespawnPoint()
    {
        // On the checkpoint, Die is ignored, so physics stays on and the score stays at 790.
        // Reaching x 10 moves the respawn point there.
        Run("30");
        Assert.True(player.isGod);
        player.Die();
        Assert.True(player.rb.simulated);
        Run("10");
        Assert.Equal("790", gm.nowScore.text);
        MoveTo(10, 1);
        Run("10");
        Assert.Equal(10, gm.resurrection.position.x);
    }

    [Fact]
    public void MovingTrapGoesToItsEndAndBack()
    {
        var trap = GameObject.Find("trap").transform;
        // The trap sits at x 7.5 after 25 steps, reaches 9 at 50 and is back at 6 by 100.
        Run("25");
        Assert.Equal(7.5f, trap.localPosition.x, 1);
        Run("25");
        Assert.Equal(9, trap.localPosition.x, 2);
        Run("50");
        Assert.Equal(6, trap.localPosition.x, 2);
    }

    [Fact]
    public void DifficultyShowsItsMarkerAndLabel()
    {
        foreach (var (difficulty, label) in new[] { (1, "简单"), (2, "普通"), (3, "困难") })
        {
            Program.Load();
            // "SetDifficulty 7" comes after the valid value, so the marker check shows that the
            // out-of-range value changed nothing.
            Run($"SetDifficulty {difficulty}", "SetDifficulty 7", "30");
            Assert.Equal(new[] { difficulty == 1, difficulty == 2, difficulty == 3 }, new[] { gm.jd.activeSelf, gm.pt.activeSelf, gm.kn.activeSelf });
            Run($"SetDifficulty {difficulty}");
            MoveTo(15, 1);
            Run("10");
            Assert.Equal(label, gm.gameOver.nandu.text);
        }
    }

    [Fact]
    public void PauseStopsTimeAndMovement()
    {
        // While paused, level time stays at 0.6 and x stays at 0 even with RDown held. After
        // unpausing, 10 steps move the player one unit.
        Run("30", "RDown", "Pause true", "20");
        Assert.Equal(0.6f, Time.timeSinceLevelLoad, 2);
        Assert.Equal(0, pos.x, 2);
        Run("Pause false", "10");
        Assert.Equal(1f, pos.x, 2);
    }

    [Fact]
    public void EscapeTwiceWithinASecondQuits()
    {
        // Two escapes 60 steps apart do not quit. Back-to-back escapes quit, and they still do
        // while paused.
        Run("esc", "60", "esc");
        Assert.False(Application.quitAsked);
        Program.Load();
        Run("esc", "esc");
        Assert.True(Application.quitAsked);
        Program.Load();
        Run("Pause true", "esc", "esc");
        Assert.True(Application.quitAsked);
    }

    [Fact]
    public void EndPanelShowsTheRunAndKeepsTheBestRecords()
    {
        string Finish()
        {
            MoveTo(15, 1);
            // Moving to x 15 ends the level, and the second line of the reply is the end report.
            return Program.Command("10").Split('\n')[1];
        }
        Run("30", "RDown", "20", "RUp", "50");
        // The first finish sets both records. A slower run with a death keeps them, and a faster
        // run with 780 replaces both.
        Assert.Equal("end die=0 score=760 time=2 level=简单 best_score=760 best_time=2 new_score=True new_time=True record=True", Finish());
        Run("PlayAgain", "30", "RDown", "40", "RUp", "100");
        Assert.Equal("end die=1 score=650 time=3 level=简单 best_score=760 best_time=2 new_score=False new_time=False record=False", Finish());
        Run("PlayAgain", "30");
        Assert.Equal("end die=0 score=780 time=0 level=简单 best_score=780 best_time=0 new_score=True new_time=True record=True", Finish());
        Run("Exit");
        Assert.True(Application.quitAsked);
    }

    [Fact]
    public void MapBuildLaysOutTheBricksOneUnitApartNamedByIndex()
    {
        Assert.Equal(16, gm.bricks.Length);
        Assert.All(gm.bricks.Select((b, i) => (b, i)), p =>
        {
            Assert.Equal(p.i.ToString(), p.b.gameObject.name);
            Assert.Equal(new Vector3(p.i, 0, 0), p.b.transform.localPosition);
        });
    }
}
