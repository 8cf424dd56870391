/*
 * Picks one background clip at random and plays it on wake. Play then swaps a single clip into the
 * player source and plays it, so each new sound cuts off the one before.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public AudioSource backgroundSource;
    public AudioSource playerSource;

    public AudioClip[] backgroundClips;
    public AudioClip die;
    public AudioClip resurrection;
    public AudioClip jump1;
    public AudioClip jump2;

    private void Awake()
    {
        // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1 can
        // come up.
        backgroundSource.clip = backgroundClips[Random.Range(0, backgroundClips.Length)];
        backgroundSource.Play();
    }

    public void Play(int i)
    {
        switch (i)
        {
            //1 二段跳  2三段跳 3死亡 4复活
            case 1:
                playerSource.clip = jump1;
                break;
            case 2:
                playerSource.clip = jump2;
                break;
            case 3:
                playerSource.clip = die;
                break;
            case 4:
                playerSource.clip = resurrection;
                break;
        }
        // Codes other than 1 to 4 leave the clip unchanged and play it again.
        playerSource.Play();
    }
}
