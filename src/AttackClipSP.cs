using System;

/// <summary>
/// Serializable so the attack delay can be edited as part of a clip in the inspector.
/// </summary>
[Serializable]
public class AttackClipSP : ClipSP
{
    // Gibt an, in wie vielen Sekunden der Bot damit anfängt,
    // anzugreifen (z.B. in 1 Sekunde anfangen zu schießen),
    // nachdem der AttackClip gestartet wurde.
    public float secondsToDoAttack;
}
