using UnityEngine;

/// <summary>
/// Gives an enemy one of its textures at random, unless one was applied already (a ragdoll gets
/// the texture of the enemy it replaces).
/// </summary>
public class randomTextureSP : MonoBehaviour
{
    public Texture2D[] textures;
    public int activeTexture = -1;
    public Texture2D currentTexture;

    void Start()
    {
        if (activeTexture < 0 && textures.Length > 0)
        {
            applyNewTexture(Random.Range(0, textures.Length));
        }
    }

    public void applyNewTexture(int index)
    {
        activeTexture = index;
        currentTexture = textures[index];
    }
}
