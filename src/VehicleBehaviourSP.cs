using UnityEngine;

/// <summary>
/// On a vehicle's root: how close melee enemies and gun enemies stop from it.
/// </summary>
public class VehicleBehaviourSP : MonoBehaviour
{
    public float navMeshStoppingDist = 4;
    public float gunNavMeshStoppingDist = 15;
}
