/*
 * MonoBehaviour component with no members, so attaching it does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class HGarterScreenShot : MonoBehaviour
{
    
}
