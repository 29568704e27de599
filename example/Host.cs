// The host's command loop and text screen: one typed command a line, the frames run between them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    /// <summary>Runs commands from the input until its end or `quit`.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
            if (!Command(line, output)) return;
    }

    /// <summary>Carries out one command; false after `quit`.</summary>
    public static bool Command(string line, TextWriter output)
    {
        // Splitting on a null separator splits on any whitespace, and RemoveEmptyEntries drops the
        // blanks, so "slide  MusicVolume 0.5" gives the three parts slide, MusicVolume and 0.5.
        string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        // A blank or whitespace-only line does nothing, and no frame runs.
        if (p.Length == 0) return true;
        // A missing argument becomes the empty string, so a parse or lookup that needs a name or
        // number sees "".
        string arg = p.Length > 1 ? p[1] : string.Empty;
        // Cases that break fall through to one Engine.Frame at the end, so their effect is
        // processed before the next command; cases that return skip that frame.
        switch (p[0])
        {
            case "wait":
                // The seconds are parsed with the invariant culture, so "0.5" reads the same
                // everywhere; an empty or malformed number makes float.Parse throw, which ends
                // Run.
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "click":
                if (!Click(arg)) output.WriteLine("no button or toggle " + arg);
                break;
            case "slide":
                Slider slider = Find<Slider>(arg);
                if (slider != null) slider.value = float.Parse(p[2], CultureInfo.InvariantCulture);
                else output.WriteLine("no slider " + arg);
                break;
            case "key":
                // The key is down for exactly one frame; the release runs no frame of its own, so
                // it is seen on the next frame a later command runs.
                Input.SetKey(Key(arg), true);
                Engine.Frame();
                Input.SetKey(Key(arg), false);
                return true;
            case "hold":
                // The key stays down across later commands until a matching release.
                Input.SetKey(Key(arg), true);
                break;
            case "release":
                Input.SetKey(Key(arg), false);
                break;
            case "pause":
                Engine.ApplicationPause(true);
                break;
            case "resume":
                Engine.ApplicationPause(false);
                break;
            case "screen":
                // No frame runs, so two screen commands in a row print the same state.
                Print(output);
                return true;
            case "quit":
                // Returning false is what stops the loop in Run.
                Engine.ApplicationQuit();
                return false;
            default:
                output.WriteLine("unknown command " + p[0]);
                return true;
        }
        Engine.Frame();
        return true;
    }

    /// <summary>
    /// Case-insensitive, so "f1" gives KeyCode.F1; an unknown name makes Enum.Parse throw.
    /// </summary>
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    /// <summary>Presses an active button as a pointer does, or turns an active toggle on.</summary>
    public static bool Click(string name)
    {
        // A button wins over a toggle of the same name.
        Button button = Find<Button>(name);
        if (button != null)
        {
            PointerEventData pointer = new PointerEventData(null);
            button.OnPointerDown(pointer);
            button.OnPointerUp(pointer);
            button.OnPointerClick(pointer);
            return true;
        }
        Toggle toggle = Find<Toggle>(name);
        // A toggle is only ever turned on; a found toggle that isn't interactable is left
        // unchanged but still counts as clicked.
        if (toggle != null && toggle.IsInteractable()) toggle.isOn = true;
        return toggle != null;
    }

    /// <summary>The component of that type on the first active object of that name.</summary>
    public static T Find<T>(string name) where T : Component
    {
        // The first match in Engine.Objects order wins; names compare exactly, and inactive
        // objects, including children of hidden panels, never match.
        foreach (GameObject go in Engine.Objects())
            if (go.name == name && go.activeInHierarchy && go.GetComponent<T>() != null) return go.GetComponent<T>();
        return null;
    }

    /// <summary>Each active text with its object's name, then each active button, toggle and slider.</summary>
    public static void Print(TextWriter output)
    {
        // Controls are gathered while the texts are printed, then written after them on one line.
        List<string> controls = new List<string>();
        foreach (GameObject go in Engine.Objects())
        {
            if (!go.activeInHierarchy) continue;
            Text text = go.GetComponent<Text>();
            // Newlines become " / " so each text stays on one line: "Car\n100" on Label prints
            // "Label: Car / 100"; disabled or empty texts are skipped.
            if (text != null && text.enabled && text.text.Length > 0) output.WriteLine(go.name + ": " + text.text.Replace("\n", " / "));
            Button button = go.GetComponent<Button>();
            if (button != null) controls.Add("[" + go.name + "]" + (button.interactable ? string.Empty : " (disabled)"));
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) controls.Add((toggle.isOn ? "(x) " : "( ) ") + go.name);
            Slider slider = go.GetComponent<Slider>();
            // Two decimals, invariant culture: 0.5 prints "0.50".
            if (slider != null) controls.Add(go.name + " = " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        }
        // With no controls this writes an empty line.
        output.WriteLine(string.Join("  ", controls));
    }
}
