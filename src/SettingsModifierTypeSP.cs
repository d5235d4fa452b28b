/// <summary>
/// Five named settings changes, numbered from zero in this order.
/// </summary>
public enum SettingsModifierTypeSP
{
    PrevQual,
    NextQual,
    SetSensitivity,
    SetStyleWASD,
    SetStyleZQSD
}
