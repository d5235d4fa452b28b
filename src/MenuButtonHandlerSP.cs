using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps one selected button of each kind: selecting a button unselects the one it replaces.
/// </summary>
public class MenuButtonHandlerSP : MonoBehaviour
{
    public static MenuButtonHandlerSP instance;
    private Dictionary<string, MenuButtonSP> selected = new Dictionary<string, MenuButtonSP>();

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SetButton(MenuButtonSP button)
    {
        string kind = button.kind ?? string.Empty;
        if (selected.TryGetValue(kind, out MenuButtonSP previous) && previous && previous != button)
        {
            previous.SetButtonUnSelected();
        }
        selected[kind] = button;
        button.SetButtonSelected();
    }
}
