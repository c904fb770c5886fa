/*
 * Sets up the mod when RimWorld constructs it: loads the saved settings into a static property,
 * points MyLog at their developerMode flag, and applies this assembly's Harmony patches. The
 * settings page draws a scrollable listing with the developer-mode checkbox and a reset button
 * that asks for confirmation before calling ResetToDefaults.
 */
namespace Zalvilor.RangedDamageFactor;

using HarmonyLib;
using UnityEngine;
using Zalvilor.Shared;
using Verse;

/// <summary>
/// Core mod class for Ranged Damage Factor.
/// Inherits from Verse.Mod, owns settings, kicks off Harmony patch discovery, and renders the RimWorld Settings window.
/// </summary>
public class RangedDamageFactorMod : Mod
{
    /// <summary>
    /// Public accessor for current settings.
    /// </summary>
    public static RangedDamageFactorSettings Settings { get; private set; }

    /// <summary>
    /// Static so the scroll offset and the measured content height survive between frames of the
    /// settings window.
    /// </summary>
    private static Vector2 scrollPosition;
    private static float scrollHeight;

    /// <summary>
    /// Initializes the mod when loaded by RimWorld.
    /// Loads settings, wires MyLog, and triggers Harmony patch discovery from this assembly.
    /// </summary>
    public RangedDamageFactorMod(ModContentPack content) : base(content)
    {
        // Assigned first because both the MyLog delegate and the settings page read this property.
        Settings = GetSettings<RangedDamageFactorSettings>();

        // MyLog must be live before Harmony patching so that later messages are not
        // dropped by MyLog's _initialized gate.
        MyLog.Init(
            "[Zalvilor.RangedDamageFactor] ",
            () => Settings != null && Settings.developerMode);

        Harmony harmony = new Harmony("zalvilor.rangeddamagefactor");
        // PatchAll with no argument scans the calling assembly for Harmony patch classes.
        harmony.PatchAll();

        MyLog.Message("initialized");
    }

    /// <summary>
    /// Displays the mod name in the RimWorld Options, Mod Settings tab.
    /// </summary>
    public override string SettingsCategory()
    {
        return Content.Name;
    }

    /// <summary>
    /// Draws the settings window UI using Listing_Standard with a Reset to Defaults button.
    /// </summary>
    /// <param name="inRect">The rectangle where the settings GUI can be drawn.</param>
    public override void DoSettingsWindowContents(Rect inRect)
    {
        // The 16 px leaves room for the vertical scrollbar; the height is the content height
        // measured on the previous frame, so it is 0 on the first draw.
        Rect viewRect = new Rect(0f, 0f, inRect.width - 16f, scrollHeight);
        Widgets.BeginScrollView(inRect, ref scrollPosition, viewRect);
        Rect listingRect = viewRect;
        // Made very tall so the listing never clips its rows; the real height is read back from
        // CurHeight before End.
        listingRect.height = 99999f;

        Listing_Standard listingStandard = new Listing_Standard();
        listingStandard.Begin(listingRect);

        listingStandard.CheckboxLabeled(
            "Zalvilor_RangedDamageFactor_Settings_DeveloperMode_Label".Translate(),
            ref Settings.developerMode,
            "Zalvilor_RangedDamageFactor_Settings_DeveloperMode_Tooltip".Translate());

        listingStandard.GapLine();

        if (listingStandard.ButtonText("Zalvilor_RangedDamageFactor_Settings_ResetButton_Label".Translate()))
        {
            Find.WindowStack.Add(Dialog_MessageBox.CreateConfirmation(
                "Zalvilor_RangedDamageFactor_Settings_ResetConfirm".Translate(),
                () => Settings.ResetToDefaults(),
                true));
        }

        scrollHeight = listingStandard.CurHeight;
        listingStandard.End();
        Widgets.EndScrollView();

        base.DoSettingsWindowContents(inRect);
    }
}
