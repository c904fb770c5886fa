/*
 * One test per job of the mod, started as the example starts it, then the branches the jobs rest on.
 */
namespace Zalvilor.RangedDamageFactor.Tests;

using System;
using System.IO;
using System.Reflection;
using RimWorld;
using Verse;
using Xunit;
using Zalvilor.RangedDamageFactor.Example;
using Zalvilor.Shared;

/// <summary>The game starts the mod once, so the start is shared.</summary>
public class ModTests
{
    /// <summary>
    /// Started once for the whole class, with a new temporary settings folder; every test uses this
    /// mod's content and the static settings and defs it bound.
    /// </summary>
    private static readonly RangedDamageFactorMod StartedMod = Program.Start(Directory.CreateTempSubdirectory().FullName);

    private const string Prefix = "[Zalvilor.RangedDamageFactor] ";

    private static StatDef Multiplier => StatDefOf.RangedWeapon_DamageMultiplier;

    private static RangedDamageFactorSettings Settings => RangedDamageFactorMod.Settings;

    [Fact]
    public void ModStartAndSettings_DeveloperModeSavedLoadedLoggedAndReset()
    {
        // A new empty folder means no settings file exists yet, so the constructed mod loads
        // developerMode at its default of false and logs nothing.
        GenFilePaths.ConfigFolderPath = Directory.CreateTempSubdirectory().FullName;
        RangedDamageFactorMod mod = null;
        Assert.Equal("", Capture(() => mod = new RangedDamageFactorMod(StartedMod.Content)));
        Assert.False(Settings.developerMode);
        Settings.developerMode = true;
        mod.WriteSettings();

        // This second mod reads the file written just above, so developer mode is on and the start
        // message gets through.
        Assert.Equal($"Message: {Prefix}initialized\n", Capture(() => new RangedDamageFactorMod(StartedMod.Content)));
        Assert.True(Settings.developerMode);
        Settings.ResetToDefaults();
        Assert.False(Settings.developerMode);
    }

    [Fact]
    public void Bootstrap_AttachesOnePartMakingTheListAndNeverASecond()
    {
        // Start has already attached exactly one part, whose parentStat is the multiplier def
        // itself.
        Assert.Same(Multiplier, Assert.IsType<StatPart_RangedDamageFactor>(Assert.Single(Multiplier.parts)).parentStat);
        // Clearing the list checks that the bootstrap creates it; running the bootstrap twice must
        // still give one part and one message.
        Multiplier.parts = null;
        Settings.developerMode = true;
        string output = Capture(() =>
        {
            RunBootstrap();
            RunBootstrap();
        });
        Assert.Equal($"Message: {Prefix}StatPart attached: RangedWeapon_DamageMultiplier\n", output);
        Assert.IsType<StatPart_RangedDamageFactor>(Assert.Single(Multiplier.parts));

        StatDef stat = Multiplier;
        // The shared def field is put back before the assert, so a failing check cannot leave
        // other tests with a null def.
        StatDefOf.RangedWeapon_DamageMultiplier = null;
        output = Capture(RunBootstrap);
        StatDefOf.RangedWeapon_DamageMultiplier = stat;
        Assert.StartsWith($"Warning: {Prefix}StatDef", output);
    }

    [Fact]
    public void DamageFactorAndExplanation_OnlyForEquippedWeapon()
    {
        // The weapon has no base value of its own, so it starts at the def's default 1 and the
        // part scales it by 1.25; the explanation shows 1.25 × 100 = 125 as "125%".
        Assert.Equal(1.25f, Program.Wielded(1.25f).GetStatValue(Multiplier));
        Assert.Equal("Wielder's ranged damage factor: 125%", Explain(Program.Wielded(1.25f)));
        Assert.Null(Explain(Program.Wielded(1f)));
        // Neither a loose thing nor a tracker with no pawn has a wielder, so the value stays 1 and
        // there is no explanation.
        foreach (Thing unequipped in new[] { new Thing(), new Thing { ParentHolder = new Pawn_EquipmentTracker(null) } })
        {
            Assert.Equal(1f, unequipped.GetStatValue(Multiplier));
            Assert.Null(Explain(unequipped));
        }
    }

    [Fact]
    public void SettingsPage_DrawsRowsTogglesAndResetsOnlyAfterConfirm()
    {
        Settings.developerMode = true;
        Assert.Equal("Ranged Damage Factor", StartedMod.SettingsCategory());
        Draw(null);
        Draw(null);
        // The scroll view height 68 is the sum of the three rows, 24 + 12 + 32.
        Assert.Equal(
            "scroll view: height 68|[x] Developer mode (tooltip: Logs more detail.): height 24|----: height 12|<Reset to defaults>: height 32",
            string.Join("|", Widgets.Rows));
        Draw("Developer mode");
        Assert.False(Settings.developerMode);
        // Pressing the checkbox again turns it back on, so the Cancel check below can show that
        // cancelling leaves it on.
        Draw("Developer mode");
        Draw("Reset to defaults");
        Assert.True(Find.WindowStack.Press("Cancel"));
        Assert.True(Settings.developerMode);
        Draw("Reset to defaults");
        // Cancel removed the earlier dialog, so the one just opened is the only window.
        Assert.StartsWith("Reset all settings", Find.WindowStack.Windows[0].ToString());
        Assert.True(Find.WindowStack.Press("Confirm"));
        Assert.False(Settings.developerMode);
    }

    [Fact]
    public void MyLog_MessageGatedLiveWarningsAndErrorsAlwaysOnceFormsOncePerHash()
    {
        // Clears the private flag through reflection so that Init can run again in this test.
        typeof(MyLog).GetField("_initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        bool developerMode = true;
        string output = Capture(() =>
        {
            MyLog.Message("before Init");
            MyLog.Init("[P] ", () => developerMode);
            MyLog.Message("on");
            developerMode = false;
            MyLog.Message("off");
            MyLog.Warning("w");
            MyLog.Error("e");
            MyLog.WarningOnce("wo", 101);
            MyLog.WarningOnce("wo", 101);
            MyLog.ErrorOnce("eo", 102);
            MyLog.ErrorOnce("eo", 102);
        });
        // Restores the mod's own prefix and its developer-mode gate for the tests that follow.
        MyLog.Init(Prefix, () => Settings.developerMode);
        // "before Init" and "off" are missing from the output, while warnings and errors print
        // even with developer mode off, and each Once form prints once for its key.
        Assert.Equal("Message: [P] on\nWarning: [P] w\nError: [P] e\nWarning: [P] wo\nError: [P] eo\n", output);
    }

    [Fact]
    public void ModContent_StatDefLoadsWithBaseOne()
    {
        StatDef factor = StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor;
        Assert.Equal("ranged damage factor", factor.label);
        // This passes whether the def gives 1 or leaves defaultBaseValue out, because Start fills
        // in 1 for a missing value.
        Assert.Equal(1f, new Pawn().GetStatValue(factor));
    }

    /// <summary>
    /// Reads the first part, which relies on the single part checked in the bootstrap test.
    /// </summary>
    private static string Explain(Thing weapon) => Multiplier.parts[0].ExplanationPart(StatRequest.For(weapon));

    /// <summary>Runs Bootstrap's static constructor body again.</summary>
    private static void RunBootstrap() =>
        typeof(Bootstrap).GetMethod("AttachStatPart", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

    private static void Draw(string pressed) => Capture(() => Program.Draw(StartedMod, pressed));

    private static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        // With "\n" as the newline, the expected strings match on every platform; the console is
        // restored after the action.
        StringWriter output = new StringWriter { NewLine = "\n" };
        Console.SetOut(output);
        action();
        Console.SetOut(console);
        return output.ToString();
    }
}
