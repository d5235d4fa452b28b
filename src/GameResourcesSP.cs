using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared data: the weapon catalogue, the kill-streak announcements, the rank sprites
/// and the experience a level needs. It lives through scene loads.
/// </summary>
public class GameResourcesSP : MonoBehaviour
{
    public static GameResourcesSP instance;
    /// <summary>
    /// Level n needs baseExp × n experience.
    /// </summary>
    public int baseExp = 1000;
    public List<WeaponSP> GameWeapons = new List<WeaponSP>();
    /// <summary>
    /// [0] announces the first kill of a streak, [1] to [9] streaks of 2 to 10; each clip's name is
    /// the text shown.
    /// </summary>
    public AudioClip[] KillSpreeClips;
    /// <summary>
    /// One sprite a level from level 1; higher levels keep the last one.
    /// </summary>
    public Sprite[] rankSprites;

    public bool CursorLocked
    {
        get { return Cursor.lockState == CursorLockMode.Locked; }
        set
        {
            Cursor.lockState = value ? CursorLockMode.Locked : CursorLockMode.None;
            Cursor.visible = !value;
        }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public Sprite GetRankSpriteByLevel(int level)
    {
        return rankSprites[Mathf.Clamp(level - 1, 0, rankSprites.Length - 1)];
    }
}
