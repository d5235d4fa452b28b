/// <summary>
/// Two keyboard styles, wasd and zqsd, numbered 0 and 1 in that order.
/// </summary>
public enum KeyboardStyleSP
{
    wasd,
    zqsd
}
