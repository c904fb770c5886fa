/*
 * Holds the single developer-mode flag and reads or writes it through Scribe, with ResetToDefaults
 * restoring the same constant default.
 */
namespace Zalvilor.RangedDamageFactor;

using Verse;

/// <summary>
/// Core settings storage for Ranged Damage Factor.
/// Persists the user's settings across sessions using RimWorld's Scribe system.
/// </summary>
public class RangedDamageFactorSettings : ModSettings
{
    /// <summary>
    /// Default value for <see cref="developerMode"/>.
    /// </summary>
    private const bool DefaultDeveloperMode = false;

    /// <summary>
    /// True enables verbose developer-only log output. Defaults to false.
    /// </summary>
    public bool developerMode;

    /// <summary>
    /// Resets settings to their default values. Called when the player clicks Reset to defaults.
    /// </summary>
    public void ResetToDefaults()
    {
        this.developerMode = DefaultDeveloperMode;
    }

    /// <summary>
    /// Serializes or deserializes settings between the CLR and the save file.
    /// </summary>
    public override void ExposeData()
    {
        base.ExposeData();
        // The third argument is the value used when the key is absent from the saved data, so a
        // fresh install loads false.
        Scribe_Values.Look(ref developerMode, "developerMode", DefaultDeveloperMode);
    }
}
