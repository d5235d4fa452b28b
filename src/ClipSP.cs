using System;
using UnityEngine;

/// <summary>
/// One animation an enemy can play, found by name (Run, React, Reload) or drawn from its idle,
/// walk and attack lists.
/// </summary>
[Serializable]
public class ClipSP
{
    public string name;
    public AnimationClip animationClip;
    public float speed = 1;
    public WrapMode wrapMode;
}
