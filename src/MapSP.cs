using System;
using UnityEngine;

/// <summary>
/// A map that can be hosted from the lobby: its scene name and its preview picture.
/// </summary>
[Serializable]
public class MapSP
{
    public string mapName;
    public Texture2D mapPreview;
}
