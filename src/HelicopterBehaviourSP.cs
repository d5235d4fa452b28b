using UnityEngine;

/// <summary>
/// On a helicopter's root: how close melee enemies and gun enemies stop from it.
/// </summary>
public class HelicopterBehaviourSP : MonoBehaviour
{
    public float navMeshStoppingDist = 6;
    public float gunNavMeshStoppingDist = 20;
}
