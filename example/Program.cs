// Unity's part: boots the game as the boot scene would, then reads one command a line from standard
// input ("click NAME" taps a field of the topmost open panel that has it, "wait SECONDS" plays frames)
// and prints the screen after each.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Qarth;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

// Only fields the panel class declares itself, public or private, so fields inherited from
// AbstractPanel are neither clickable nor printed.
const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

// Adding GameplayMgr registers it with the frame loop; Play(0) still runs one frame, in which its
// Start opens the home panel before the first print.
new GameObject("Game").AddComponent<GameplayMgr>();
MonoBehaviour.Play(0);
PrintScreen();
string line;
while ((line = Console.ReadLine()) != null)
{
    // At most two words, so "wait 2" splits in two while a bare "wait" stays one word and is
    // reported as an unknown command.
    string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    string arg = words.Length == 2 ? words[1] : "";
    // Invariant culture reads "0.5" the same under any locale; an unparsable number also counts as
    // an unknown command.
    if (words.Length == 2 && words[0] == "wait" && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        MonoBehaviour.Play(seconds);
    }
    else if (words.Length == 2 && words[0] == "click")
    {
        // openPanels is in opening order, so the most recently opened panel that declares the
        // field wins.
        AbstractPanel owner = UIMgr.S.openPanels.LastOrDefault(panel => panel.GetType().GetField(arg, Fields) != null);
        object target = owner?.GetType().GetField(arg, Fields).GetValue(owner);
        if (target is Toggle toggle)
        {
            toggle.isOn = !toggle.isOn;
        }
        else if (target is Button button)
        {
            // A disabled or hidden button does nothing, yet a frame still plays and the screen
            // still prints.
            if (button.interactable && button.gameObject.activeSelf)
            {
                button.onClick.Invoke();
            }
        }
        else
        {
            Console.WriteLine(arg + (owner == null ? " is no field of an open panel" : " is no button or toggle"));
            continue;
        }
        // The screen is drawn after the frame in which the tap lands.
        MonoBehaviour.Play(0);
    }
    else
    {
        Console.WriteLine("unknown command: " + line);
        continue;
    }
    PrintScreen();
}

void PrintScreen()
{
    foreach (AbstractPanel panel in UIMgr.S.openPanels)
    {
        Console.WriteLine("== " + panel.GetType().Name);
        foreach (FieldInfo field in panel.GetType().GetFields(Fields))
        {
            object value = field.GetValue(panel);
            IList list = value as IList;
            // A plain value runs once; a list or array runs once per element with its index, e.g.
            // a four-element field prints name[0] to name[3].
            for (int i = 0; i < (list == null ? 1 : list.Count); i++)
            {
                string state = Describe(list == null ? value : list[i]);
                if (state != null)
                {
                    Console.WriteLine("   " + field.Name + (list == null ? "" : "[" + i + "]") + ": " + state);
                }
            }
        }
    }
}

static string Describe(object value)
{
    // Visibility is checked before type, so an inactive button prints hidden rather than button.
    if (value is Component component && !component.gameObject.activeSelf)
    {
        return "hidden";
    }
    switch (value)
    {
        case Text text:
            return "\"" + text.text + "\"";
        case Toggle toggle:
            return toggle.isOn ? "on" : "off";
        case Button button:
            return button.interactable ? "button" : "button, disabled";
        case GameObject obj:
            return obj.activeSelf ? "shown" : "hidden";
        case Image image:
            // Disabled prints hidden, fillAmount 0.25 prints fill 0.25, and a full image prints
            // shown.
            return !image.enabled ? "hidden" : (image.fillAmount < 1 ? "fill " + image.fillAmount.ToString(CultureInfo.InvariantCulture) : "shown");
        default:
            // Other components, such as a Transform, print shown; anything else, null included,
            // gives null and no line.
            return value is Component ? "shown" : null;
    }
}
