using UnityEngine;

/// <summary>
/// The single-player leaderboard: one row an account, in order, with soldiers killed and deaths.
/// </summary>
public class LeaderboardSp : MonoBehaviour
{
    public static LeaderboardSp instance;
    public GameObject RankingSlot;
    public Transform content;

    void Awake()
    {
        instance = this;
    }

    public void Feed(AccountSP[] accounts)
    {
        foreach (Transform child in content)
        {
            Destroy(child.gameObject);
        }
        foreach (AccountSP account in accounts)
        {
            RankingPlayerSpotSP spot = Instantiate(RankingSlot, content).GetComponent<RankingPlayerSpotSP>();
            spot.account = account;
            spot.Feed();
            spot.Kills.text = account.KillSoldierSp.ToString();
            spot.Deaths.text = account.TotalDeathSp.ToString();
        }
    }
}
