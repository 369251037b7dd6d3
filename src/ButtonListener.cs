/*
 * Wires every Button and Toggle under this GameObject, inactive ones included, to name-based
 * messages. A click sends On<name>Clicked to this GameObject, and a toggle change sends
 * On<name>Changed with the new bool to this GameObject and its ancestors. Receivers are matched by
 * method name and missing ones are allowed, so renaming a control or a handler breaks the link
 * without any error.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonListener : MonoBehaviour
{
   
    /// <summary>
    /// These statics are shared by every ButtonListener, so a click seen by several listeners in
    /// the same frame is forwarded only once.
    /// </summary>
    public static int m_previousEventFrame = -1;
    public static string m_previousEventButtonName = string.Empty;

    public void Start()
    {
        Button[] buttons = GetComponentsInChildren<Button>(true);
        foreach (var button in buttons)
        {
            RegisterButtonListener(button);
        }

        Toggle[] toggles = GetComponentsInChildren<Toggle>(true);
        foreach (var toggle in toggles)
        {
            RegisterToggleListener(toggle);
        }
    }

    public void ClearAll()
    {
        Button[] buttons = GetComponentsInChildren<Button>(true);
        foreach (var button in buttons)
        {
            button.onClick.RemoveAllListeners();
        }

        Toggle[] toggles = GetComponentsInChildren<Toggle>(true);
        foreach (var toggle in toggles)
        {
            toggle.onValueChanged.RemoveAllListeners();
        }
    }

    public void RegisterButtonListener(Button button)
    {
        var delegateButton = button;
        button.onClick.AddListener(() =>
        {
            OnButtonClicked(delegateButton);
        });

    }

    public void RegisterToggleListener(Toggle toggle)
    {
        var delegateToggle = toggle;
        toggle.onValueChanged.AddListener((value) =>
        {
            OnToggleChanged(delegateToggle, value);
        });
    }

    public void OnButtonClicked(Button button)
    {
        if(button.name == "Button")
        {
            Debug.LogWarning("The one button name you definitely should never use.");
            return;
        }

        // Passes unless this same button name was already forwarded this frame. For example, a
        // button named Play sends OnPlayClicked.
        if (m_previousEventFrame != Time.frameCount || button.name != m_previousEventButtonName)
        {
            SendMessage("On" + button.name + "Clicked", button, SendMessageOptions.DontRequireReceiver);
            m_previousEventFrame = Time.frameCount;
            m_previousEventButtonName = button.name;
        }
    }

    public void OnToggleChanged(Toggle toggle, bool value)
    {
        SendMessageUpwards("On" + toggle.name + "Changed", value, SendMessageOptions.DontRequireReceiver);
    }
}
