/*
 * Routes pointer events on a settings control to SettingsSP.instance, chosen by the control's
 * type. A click handles quality steps, sensitivity and keyboard style. Entering or leaving a
 * sensitivity control also commits the slider value, so a value changed by dragging is saved once
 * the pointer crosses the control's edge.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingsModifierSP : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler
{
    public SettingsModifierTypeSP type;

    public void OnPointerClick(PointerEventData data)
    {
        // A type value not listed here does nothing on click.
        switch (type)
        {
            case SettingsModifierTypeSP.PrevQual:
                SettingsSP.instance.SetPreviousQualityLevel();
                break;
            case SettingsModifierTypeSP.NextQual:
                SettingsSP.instance.SetNextQualityLevel();
                break;
            case SettingsModifierTypeSP.SetSensitivity:
                // Needs a Slider on this same GameObject. GetComponent returns null when there is
                // none.
                SettingsSP.instance.UpdateSensitivity(GetComponent<Slider>().value);
                break;
            case SettingsModifierTypeSP.SetStyleWASD:
                SettingsSP.instance.UpdateKeyboardStyle(KeyboardStyleSP.wasd);
                break;
            case SettingsModifierTypeSP.SetStyleZQSD:
                SettingsSP.instance.UpdateKeyboardStyle(KeyboardStyleSP.zqsd);
                break;
        }
    }

    /// <summary>
    /// Only the sensitivity type reacts to the pointer leaving; it saves the slider's current
    /// value.
    /// </summary>
    public void OnPointerExit(PointerEventData data)
    {
        switch (type)
        {
            case SettingsModifierTypeSP.SetSensitivity:
                SettingsSP.instance.UpdateSensitivity(GetComponent<Slider>().value);
                break;
        }
    }
    public void OnPointerEnter(PointerEventData data)
    {
        switch (type)
        {
            case SettingsModifierTypeSP.SetSensitivity:
                SettingsSP.instance.UpdateSensitivity(GetComponent<Slider>().value);
                break;
        }
    }
}
