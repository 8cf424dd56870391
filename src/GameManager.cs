/*
 * Central game state, reached through the static gm field. Awake spawns the player three units
 * above the respawn point, points the camera at it and sets the starting score to 50 per brick.
 * Brick landings and deaths subtract from that score, and Respawn brings the player back after a
 * death. GameOver compares the run with the records kept in PlayerPrefs. Update watches Escape for
 * a two-press quit, and Pause freezes time.
 */
using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Only the first GameManager to wake is stored here, though each one still spawns its own
    /// player.
    /// </summary>
    public static GameManager gm;
    public CinemachineVirtualCamera cinemachine;
    public PlayerController playerPrefab;
    public PlayerController player;
    public AudioManager am;
    public Transform resurrection;
    public Brick[] bricks;
    public GameOver gameOver;

    public Text nowScore;
    public GameObject jd;
    public GameObject pt;
    public GameObject kn;

    //跳跃次数
    public int sourcePlayerJumpCount = 2;
    public int nowPlayerJumpCount = 2;

    private int score;
    private float exitTime = 0;
    private float useTime;
    //==========游戏记录
    private int dieCount;
    private int stepCount;
    private int difficulty;

    /// <summary>
    /// Stores the level under the Difficulty key that GameOver reads and shows exactly one of the
    /// three indicator objects. Values other than 1 to 3 are still stored but leave the indicators
    /// untouched.
    /// </summary>
    public void SetDifficulty(int value)
    {
        PlayerPrefs.SetInt("Difficulty", value);
        switch (value)
        {
            case 1:
                jd.SetActive(true);
                pt.SetActive(false);
                kn.SetActive(false);
                break;
            case 2:
                jd.SetActive(false);
                pt.SetActive(true);
                kn.SetActive(false);
                break;
            case 3:
                jd.SetActive(false);
                pt.SetActive(false);
                kn.SetActive(true);
                break;
        }
        difficulty = value;
    }


    /// <summary>
    /// Called for each first landing on a Normal brick. With 20 bricks the run starts at 1000, and
    /// three fresh bricks bring it to 970.
    /// </summary>
    public void SetStepCount()
    {
        stepCount++;
        score -= 10;
    }

    private void Awake()
    {
        if (!gm)
        {
            gm = this;
        }
        player = Instantiate(playerPrefab);
        player.transform.position = resurrection.position + Vector3.up * 3;
        cinemachine.Follow = player.transform;

        score = bricks.Length * 50;
        // Every scene load resets the stored difficulty to 1 until SetDifficulty is called.
        PlayerPrefs.SetInt("Difficulty", 1);
        difficulty = 1;
    }

    private void Update()
    {
        Exit();
    }

    private void FixedUpdate()
    {
        //暂停
        if (pause)
            return;
        //记录
        useTime += Time.deltaTime;
        nowScore.text = score.ToString();
    }

    bool pause;

    //暂停游戏
    public void Pause(bool b)
    {
        pause = b;
        if (pause)
            Time.timeScale = 0;
        else
            Time.timeScale = 1f;
    }

    private void OnDisable()
    {
        //这一句是为了防止编辑器里暂停游戏后退出游戏后  timeScale依然是0
        Time.timeScale = 1;
    }
    bool exit;

    //两次退出游戏
    private void Exit()
    {
        // Releasing Escape opens a one-second window, and a second Escape press inside it quits.
        // The first press cannot quit, because exit is only set on key up.
        if (exit)
        {
            exitTime += Time.deltaTime;
            // The window closes once exitTime passes one second.
            if (exitTime > 1f)
            {
                exit = false;
                exitTime = 0;
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (exit)
                Application.Quit();
        }
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            exit = true;
        }
    }

    #region 游戏流程
    //=============游戏流程

    public void Resurrection()
    {
        // Each death costs 100 points, so one death and three fresh bricks take a 1000 start to
        // 870.
        dieCount++;
        score -= 100;
        StartCoroutine(Respawn());
    }

    IEnumerator Respawn()
    {
        // The one-second wait outlasts the 0.7 s shrink in PlayerController.Die, so the player is
        // already inactive before being moved and reactivated here.
        yield return new WaitForSeconds(1f);
        player.transform.position = resurrection.position;
        player.gameObject.SetActive(true);
        player.transform.DOScale(Vector3.one, 0.3f);
        player.rb.simulated = true;
        player.isMotionless = false;
        am.Play(4);

        // Debris pieces are hidden and put back at the player's origin, so the next death scatters
        // them from there.
        foreach (var item in player.dieRigi)
        {
            item.gameObject.SetActive(false);
            item.gameObject.transform.localPosition = Vector3.zero;
        }
    }

    public void GameOver()
    {
        // Only the first call per scene shows the panel and updates the records.
        if (gameOver.gameObject.activeSelf) return;

        gameOver.gameObject.SetActive(true);

        // A missing score reads 0 and a missing time reads int.MaxValue, which any time beats; the
        // HasKey checks seed a first record.
        int ut = PlayerPrefs.GetInt("useTime", int.MaxValue);
        int s = PlayerPrefs.GetInt("score");
        if (!PlayerPrefs.HasKey("useTime"))
            PlayerPrefs.SetInt("useTime", (int)useTime);

        if (!PlayerPrefs.HasKey("score"))
            PlayerPrefs.SetInt("score", score);

        if (score > s)
        {
            PlayerPrefs.SetInt("score", score);
            gameOver.rScoreCount.color = Color.green;
            gameOver.record.SetActive(true);
        }

        // Lower is better for time.
        if ((int)useTime < ut)
        {
            PlayerPrefs.SetInt("useTime", (int)useTime);
            gameOver.rTimeCount.color = Color.green;
            gameOver.record.SetActive(true);
        }

        gameOver.SetNow(dieCount, score, (int)useTime, PlayerPrefs.GetInt("Difficulty"));
        // Reads the stored values back after any updates, so a new record shows in both rows.
        gameOver.SetOld(PlayerPrefs.GetInt("score"), PlayerPrefs.GetInt("useTime"));
    }
    #endregion
}
