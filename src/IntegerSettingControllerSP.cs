using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A lobby setting chosen from a list of whole numbers; the round time (TimePlay) takes its list
/// from ConnectMenuSP.timeOptions, which depends on the game mode.
/// </summary>
public class IntegerSettingControllerSP : MonoBehaviour
{
    public IntegerSettingTypeSP type;
    public Text valueText;
    public int[] options;
    public int index;

    public void Feed()
    {
        if (type == IntegerSettingTypeSP.TimePlay)
        {
            options = ConnectMenuSP.instance.timeOptions;
        }
        index = Mathf.Clamp(index, 0, options.Length - 1);
        valueText.text = options[index].ToString();
    }

    /// <summary>
    /// The mode changed: start again from the first choice of the new list.
    /// </summary>
    public void SwitchMod()
    {
        index = 0;
        Feed();
    }
}
