using UnityEngine;

/// <summary>
/// On a team-join button: TeamID 0 joins team 1, any other joins team 2.
/// </summary>
public class TeamPickerSP : MonoBehaviour
{
    public int TeamID;
}
