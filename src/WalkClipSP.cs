using System;

/// <summary>
/// A walk animation with the walking speed that goes with it.
/// </summary>
[Serializable]
public class WalkClipSP : ClipSP
{
    public float walkSpeed = 3.5f;
}
