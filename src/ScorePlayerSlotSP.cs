/*
 * Holds one scoreboard row's labels and rank image, and resets its scale every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorePlayerSlotSP : MonoBehaviour
{

    public Text Playername;
    public Text Kills;
    public Text Deaths;
    public Text Ping;
    public Image RankSprite;

    void LateUpdate()
    {
        transform.localScale = new Vector3(1, 1, 1);
    }
}
