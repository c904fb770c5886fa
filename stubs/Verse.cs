/*
 * Stand-in for the game's Verse types that the mod calls: log, defs, things, the mod and its
 * settings file, keyed strings, and a UI that keeps the rows and windows instead of drawing them.
 */
namespace Verse;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RimWorld;
using UnityEngine;

/// <summary>Each line goes to standard output with its level; the Once forms once per hash.</summary>
public static class Log
{
    private static readonly HashSet<int> usedHashes = new();

    public static void Message(string text) => Console.WriteLine("Message: " + text);

    public static void Warning(string text) => Console.WriteLine("Warning: " + text);

    public static void Error(string text) => Console.WriteLine("Error: " + text);

    public static void WarningOnce(string text, int key)
    {
        if (usedHashes.Add(key))
        {
            Warning(text);
        }
    }

    public static void ErrorOnce(string text, int key)
    {
        if (usedHashes.Add(key))
        {
            Error(text);
        }
    }
}

public sealed class StaticConstructorOnStartupAttribute : Attribute;

public class Def
{
    public string defName;
    public string label;
}

public static class DefDatabase<T> where T : Def
{
    private static readonly Dictionary<string, T> defsByName = new();

    public static void Add(T def) => defsByName[def.defName] = def;

    public static T GetNamedSilentFail(string defName) => defsByName.TryGetValue(defName, out T def) ? def : null;
}

public class Thing
{
    public readonly Dictionary<StatDef, float> statBases = new();

    public object ParentHolder { get; set; }
}

public class Pawn : Thing;

public class Pawn_EquipmentTracker(Pawn pawn)
{
    public Pawn pawn = pawn;
}

public class ModContentPack(string name)
{
    public string Name { get; } = name;
}

public static class GenFilePaths
{
    public static string ConfigFolderPath;
}

public abstract class ModSettings
{
    public virtual void ExposeData()
    {
    }
}

public abstract class Mod(ModContentPack content)
{
    private ModSettings modSettings;

    public ModContentPack Content { get; } = content;

    public T GetSettings<T>() where T : ModSettings, new()
    {
        if (modSettings == null)
        {
            modSettings = new T();
            Scribe_Values.saving = false;
            Scribe_Values.node = File.Exists(SettingsFile()) ? XElement.Load(SettingsFile()) : new XElement("ModSettings");
            modSettings.ExposeData();
        }

        return (T)modSettings;
    }

    public void WriteSettings()
    {
        Scribe_Values.saving = true;
        Scribe_Values.node = new XElement("ModSettings");
        modSettings.ExposeData();
        Directory.CreateDirectory(GenFilePaths.ConfigFolderPath);
        Scribe_Values.node.Save(SettingsFile());
    }

    public virtual string SettingsCategory() => "";

    public virtual void DoSettingsWindowContents(Rect inRect)
    {
    }

    private string SettingsFile() =>
        Path.Combine(GenFilePaths.ConfigFolderPath, $"Mod_{GetType().Name}_{modSettings.GetType().Name}.xml");
}

/// <summary>Saves or loads one plain value under its label; an absent value loads as the default.</summary>
public static class Scribe_Values
{
    internal static XElement node;
    internal static bool saving;

    public static void Look<T>(ref T value, string label, T defaultValue = default)
    {
        if (saving)
        {
            // Every value is written, even one equal to its default, whereas the game's
            // Scribe_Values.Look skips a value equal to defaultValue unless forced to save it.
            node.Add(new XElement(label, value));
        }
        else
        {
            XElement saved = node.Element(label);
            value = saved == null ? defaultValue : (T)Convert.ChangeType(saved.Value, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}

/// <summary>Looks keys up in the loaded keyed strings; an unknown key comes back as itself.</summary>
public static class Translator
{
    public static readonly Dictionary<string, string> Keyed = new();

    public static string Translate(this string key, params object[] args) =>
        Keyed.TryGetValue(key, out string text) ? string.Format(text, args) : key;
}

public static class GenText
{
    public static string ToStringPercent(this float f) => (f * 100f).ToString("F0", CultureInfo.InvariantCulture) + "%";

    public static bool Any<T>(this List<T> list, Predicate<T> predicate) => list.Exists(predicate);
}

/// <summary>The rows drawn since the scroll view last began, and the label that the next draw presses.</summary>
public static class Widgets
{
    public static readonly List<string> Rows = new();

    public static string Pressed;

    /// <summary>
    /// Draws nothing, unlike the game's scroll view, which draws through Unity's GUI: it only
    /// clears Rows and records the view height, so each draw of the page starts a fresh list of
    /// rows.
    /// </summary>
    public static void BeginScrollView(Rect outRect, ref Vector2 scrollPosition, Rect viewRect)
    {
        Rows.Clear();
        Rows.Add($"scroll view: height {viewRect.height}");
    }

    public static void EndScrollView()
    {
    }

    internal static bool TakePress(string label)
    {
        bool pressed = Pressed == label;
        Pressed = pressed ? null : Pressed;
        return pressed;
    }
}

public class Listing_Standard
{
    public float CurHeight { get; private set; }

    public void Begin(Rect rect) => CurHeight = 0f;

    public void End()
    {
    }

    public void CheckboxLabeled(string label, ref bool checkOn, string tooltip)
    {
        checkOn ^= Widgets.TakePress(label);
        Row($"[{(checkOn ? "x" : " ")}] {label} (tooltip: {tooltip})", 24f);
    }

    public void GapLine() => Row("----", 12f);

    public bool ButtonText(string label)
    {
        Row($"<{label}>", 32f);
        return Widgets.TakePress(label);
    }

    private void Row(string text, float height)
    {
        Widgets.Rows.Add($"{text}: height {height}");
        CurHeight += height;
    }
}

public class Dialog_MessageBox
{
    internal string text;
    internal Action confirmedAct;

    public static Dialog_MessageBox CreateConfirmation(string text, Action confirmedAct, bool destructive) =>
        new Dialog_MessageBox { text = text, confirmedAct = confirmedAct };

    public override string ToString() => $"{text} <Confirm> <Cancel>";
}

public class WindowStack
{
    public readonly List<Dialog_MessageBox> Windows = new();

    public void Add(Dialog_MessageBox window) => Windows.Add(window);

    /// <summary>Presses Confirm or Cancel on the top dialog; false when there is no such button.</summary>
    public bool Press(string label)
    {
        Dialog_MessageBox dialog = Windows.LastOrDefault();
        if (dialog == null || (label != "Confirm" && label != "Cancel"))
        {
            return false;
        }

        Windows.Remove(dialog);
        if (label == "Confirm")
        {
            dialog.confirmedAct();
        }

        return true;
    }
}

public static class Find
{
    public static WindowStack WindowStack { get; } = new();
}
