/*
 * Lets the player choose a game mode with toggles that stay hidden until the countdown's
 * TimeOutEvent fires. Init builds the toggle list in Start, and Activate shows them. Turning a
 * toggle on writes its mode to GameModeSystem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModeUI : MonoBehaviour
{
    [SerializeField]
    private CountDown countDown;
    [SerializeField]
    private ToggleGroup toggleGroup;

    private List<Toggle> allToggles;

    private void OnEnable()
    {
        // The subscription lasts only while enabled, so a timeout while disabled never shows the
        // toggles.
        countDown.TimeOutEvent += Activate;
    }
    private void OnDisable()
    {
        countDown.TimeOutEvent -= Activate;
    }

    private void Start()
    {
        Init();
    }

    private void Init()
    {
        allToggles = new List<Toggle>();
        // Collects every toggle of the group, on or off.
        var toggles = toggleGroup.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            Toggle curToggle = toggles[i];
            allToggles.Add(curToggle);
            // Turns on only the toggle of the current mode, so the saved mode decides the starting
            // choice.
            curToggle.isOn = curToggle.GetComponent<ToggleMode>().GetGameMode() == GameModeSystem.Instance.CurMode;
            // The listener is attached after isOn is set, so choosing the starting toggle never
            // calls OnToggleClick.
            curToggle.onValueChanged.AddListener((bool isOn) => {
                OnToggleClick(curToggle, isOn);
            });

            curToggle.gameObject.SetActive(false);
        }
    }

    private void Activate()
    {
        foreach (var toggle in allToggles)
        {
            toggle.gameObject.SetActive(true);
        }
    }

    private void OnToggleClick(Toggle toggle,bool isOn)
    {
        if (isOn)
        {
            GameMode curGameMode = toggle.GetComponent<ToggleMode>().GetGameMode();
            // Writes CurMode only when the chosen mode differs from the current one.
            if (GameModeSystem.Instance.CurMode != curGameMode)
                GameModeSystem.Instance.CurMode = curGameMode;
        }
        else
        {
            // Turning a toggle off turns on every other toggle that is off; with two toggles this
            // selects the other one, whose own on-branch then sets the mode.
            foreach (var t in allToggles)
            {
                if (t != toggle)
                {
                    if (!t.isOn)
                        t.isOn = true;
                }
            }
        }
    }
}
