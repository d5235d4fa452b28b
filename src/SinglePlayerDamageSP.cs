using System.Collections;
using UnityEngine;

/// <summary>
/// The player's health. A hit restarts the regen countdown; when it runs out the health is full
/// again. At zero health the match is lost and the player is out of play.
/// </summary>
public class SinglePlayerDamageSP : MonoBehaviour
{
    public int maxHealth = 100;
    public int health = 100;
    /// <summary>
    /// The hit marker's alpha: 1 when the player hits an enemy, fading back to 0.
    /// </summary>
    public float fadeValue;

    void Start()
    {
        if (SaveSP.Instance)
        {
            health = SaveSP.Instance.playerHealth;
        }
        ShowHealth();
    }

    void Update()
    {
        fadeValue = Mathf.MoveTowards(fadeValue, 0, Time.deltaTime);
    }

    public void DoDamage(int damage)
    {
        if (health <= 0)
        {
            return;
        }
        health = Mathf.Max(0, health - damage);
        ShowHealth();
        StopAllCoroutines();
        if (health == 0)
        {
            SinglePlayerGameManagerSP.Instance.healthRegenCountdown.SetActive(false);
            SinglePlayerGameManagerSP.Instance.EndGame(false);
            gameObject.SetActive(false);
            return;
        }
        StartCoroutine(Regenerate());
    }

    IEnumerator Regenerate()
    {
        GameObject countdown = SinglePlayerGameManagerSP.Instance.healthRegenCountdown;
        countdown.SetActive(false);
        countdown.SetActive(true);
        while (countdown.activeSelf)
        {
            yield return null;
        }
        health = maxHealth;
        ShowHealth();
    }

    void ShowHealth()
    {
        SinglePlayerGameManagerSP.Instance.hpText.text = health.ToString();
    }
}
