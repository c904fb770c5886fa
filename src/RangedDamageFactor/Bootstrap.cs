/*
 * Runs once at startup after defs are loaded and appends a single StatPart_RangedDamageFactor to
 * the ranged damage multiplier stat's parts list, creating the list if the def has none.
 */
namespace Zalvilor.RangedDamageFactor;

using System.Collections.Generic;
using RimWorld;
using Zalvilor.Shared;
using Verse;

/// <summary>
/// Attaches our StatPart to StatDefOf.RangedWeapon_DamageMultiplier once defs are loaded.
/// We add our StatPart to the existing parent stat's parts list instead of defining a new StatDef,
/// so other mods reading or transforming RangedWeapon_DamageMultiplier automatically see our factor
/// in their pipeline.
/// </summary>
[StaticConstructorOnStartup]
internal static class Bootstrap
{
    static Bootstrap()
    {
        AttachStatPart();
    }

    private static void AttachStatPart()
    {
        StatDef stat = StatDefOf.RangedWeapon_DamageMultiplier;
        // Bails out with a warning instead of throwing, leaving the stat unchanged.
        if (stat == null)
        {
            MyLog.Warning("StatDef RangedWeapon_DamageMultiplier is null, StatPart attach skipped.");
            return;
        }

        if (stat.parts == null)
        {
            stat.parts = new List<StatPart>();
        }

        // Defensive: skip if our part was already attached (e.g. by a prior reload cycle).
        bool alreadyAttached = stat.parts.Any(p => p is StatPart_RangedDamageFactor);
        if (alreadyAttached)
        {
            return;
        }

        // parentStat is assigned here because the part is added in code after the def was loaded,
        // so nothing else sets it.
        stat.parts.Add(new StatPart_RangedDamageFactor { parentStat = stat });
        MyLog.Message($"StatPart attached: {stat.defName}");
    }
}
