/// <summary>
/// The kinds of integer lobby setting; TimePlay takes its options from ConnectMenuSP.timeOptions.
/// </summary>
public enum IntegerSettingTypeSP
{
    TimePlay
}
