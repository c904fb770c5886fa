/*
 * The start: plays the game's part on the stand-in. Starts the mod, prints the damage multiplier
 * per factor and on the ground, then draws the settings page, presses labels and saves settings.
 */
namespace Zalvilor.RangedDamageFactor.Example;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using RimWorld;
using UnityEngine;
using Verse;

/// <summary>
/// Starts the mod the way the game does.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int pressAt = args.Contains("--press") ? Array.IndexOf(args, "--press") : args.Length;
        string[] factors = args.Skip(1).Take(pressAt - 1).ToArray();
        if (pressAt < 1 || factors.Any(f => !float.TryParse(f, CultureInfo.InvariantCulture, out _)))
        {
            Console.Error.WriteLine("usage: Example <settings-folder> [factor ...] [--press <label> ...]");
            return 2;
        }

        RangedDamageFactorMod mod = Start(args[0]);
        StatDef factorStat = StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor;
        StatDef multiplier = StatDefOf.RangedWeapon_DamageMultiplier;
        Console.WriteLine($"StatDef {factorStat.defName}: {factorStat.label}, base {factorStat.defaultBaseValue}");
        foreach (string factor in factors)
        {
            Thing weapon = Wielded(float.Parse(factor, CultureInfo.InvariantCulture));
            Console.WriteLine($"factor {factor}: {weapon.GetStatValue(multiplier)}");
            Print(multiplier.parts.Select(part => part.ExplanationPart(StatRequest.For(weapon))));
        }

        Console.WriteLine($"on the ground: {new Thing().GetStatValue(multiplier)}");
        Console.WriteLine($"Settings page: {mod.SettingsCategory()}");
        Draw(mod, null);
        Draw(mod, null);
        foreach (string label in args.Skip(pressAt + 1))
        {
            Console.WriteLine($"press {label}");
            if (!Find.WindowStack.Press(label))
            {
                Draw(mod, label);
            }
        }

        mod.WriteSettings();
        Console.WriteLine($"developerMode: {RangedDamageFactorMod.Settings.developerMode}");
        return 0;
    }

    /// <summary>
    /// Loads the mod folder (the repository root), constructs the mod with its settings in
    /// <paramref name="settingsFolder"/>, binds [DefOf] classes and runs [StaticConstructorOnStartup].
    /// </summary>
    public static RangedDamageFactorMod Start(string settingsFolder)
    {
        string modFolder = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(modFolder, "About", "About.xml")))
        {
            modFolder = Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(modFolder));
        }

        DefDatabase<StatDef>.Add(new StatDef { defName = "RangedWeapon_DamageMultiplier" });
        foreach (XElement def in Load(modFolder, "Defs").Elements("StatDef"))
        {
            DefDatabase<StatDef>.Add(new StatDef
            {
                defName = (string)def.Element("defName"),
                label = (string)def.Element("label"),
                defaultBaseValue = (float?)def.Element("defaultBaseValue") ?? 1f,
            });
        }

        foreach (XElement entry in Load(modFolder, "Languages/English/Keyed").Elements())
        {
            Translator.Keyed[entry.Name.LocalName] = entry.Value;
        }

        GenFilePaths.ConfigFolderPath = settingsFolder;
        RangedDamageFactorMod mod = new RangedDamageFactorMod(new ModContentPack((string)Load(modFolder, "About")[0].Element("name")));
        DefOfHelper.RebindAllDefOfs(typeof(StatDefOf).Assembly, mod.GetType().Assembly);
        foreach (Type type in mod.GetType().Assembly.GetTypes().Where(t => t.IsDefined(typeof(StaticConstructorOnStartupAttribute), false)))
        {
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        }

        return mod;
    }

    /// <summary>A ranged weapon equipped by a pawn whose ranged damage factor is <paramref name="factor"/>.</summary>
    public static Thing Wielded(float factor)
    {
        Pawn pawn = new Pawn();
        pawn.statBases[StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor] = factor;
        return new Thing { ParentHolder = new Pawn_EquipmentTracker(pawn) };
    }

    private static XElement[] Load(string modFolder, string folder) =>
        Directory.GetFiles(Path.Combine(modFolder, folder), "*.xml", SearchOption.AllDirectories).Select(XElement.Load).ToArray();

    /// <summary>Draws the settings page, pressing the label, and prints its rows and windows.</summary>
    public static void Draw(Mod mod, string pressed)
    {
        Widgets.Pressed = pressed;
        mod.DoSettingsWindowContents(new Rect(0f, 0f, 600f, 400f));
        Print(Widgets.Rows.Concat(Find.WindowStack.Windows.Select(w => w.ToString())));
    }

    private static void Print(IEnumerable<string> lines) => lines.Where(l => l != null).ToList().ForEach(l => Console.WriteLine("  " + l));
}
