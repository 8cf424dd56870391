/*
 * End-of-run panel that GameManager fills through SetNow and SetOld. Its two buttons quit the app
 * or reload the first scene in the build list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameOver : MonoBehaviour
{
    public Text dieCount;
    public Text scoreCount;
    public Text timeCount;

    public Text rScoreCount;
    public Text rTimeCount;

    public Text nandu;
    public GameObject record;

    public void SetNow(int die, int score, int time, int difficulty)
    {
        dieCount.text = die.ToString();
        scoreCount.text = score.ToString();
        timeCount.text = time.ToString();
        // Difficulty 1, 2 and 3 get a blue, yellow or red label, and any other value leaves the
        // label as it was.
        switch (difficulty)
        {
            case 1:
                nandu.text = "简单";
                nandu.color = Color.blue;
                break;
            case 2:
                nandu.text = "普通";
                nandu.color = Color.yellow;
                break;
            case 3:
                nandu.text = "困难";
                nandu.color = Color.red;
                break;
        }
    }

    public void SetOld(int score, float time)
    {
        rScoreCount.text = score.ToString();
        // The time comes in as an int from the useTime key, so it prints without decimals.
        rTimeCount.text = time.ToString();
    }

    public void Exit()
    {
        Application.Quit();
    }

    public void PlayAgain()
    {
        SceneManager.LoadScene(0);
    }
}
