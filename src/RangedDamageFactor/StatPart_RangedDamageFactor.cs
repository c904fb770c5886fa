/*
 * Multiplies a ranged weapon's damage multiplier by the equipping pawn's
 * Zalvilor_RangedDamageFactor stat and adds a breakdown line when that factor differs from 1.
 * TransformValue and ExplanationPart both go through TryGetEquipper, so weapons on the ground or
 * in inventory are left untouched.
 */
namespace Zalvilor.RangedDamageFactor;

using RimWorld;
using UnityEngine;
using Verse;

/// <summary>
/// StatPart that multiplies RangedWeapon_DamageMultiplier by our setting.
/// Reads StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor on the equipping pawn via GetStatValue.
/// Recursive calls are safe only because our def is not itself in this part's parentStat.parts.
/// </summary>
public sealed class StatPart_RangedDamageFactor : StatPart
{
    public override void TransformValue(StatRequest req, ref float val)
    {
        if (!TryGetEquipper(req, out Pawn pawn))
        {
            return;
        }

        float factor = pawn.GetStatValue(StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor);
        // For example, a multiplier of 1.0 with a factor of 1.25 becomes 1.25, and a factor of 0
        // zeroes it.
        val *= factor;
    }

    public override string ExplanationPart(StatRequest req)
    {
        if (!TryGetEquipper(req, out Pawn pawn))
        {
            return null;
        }

        float factor = pawn.GetStatValue(StatDefOf_Zalvilor.Zalvilor_RangedDamageFactor);
        // Hidden when the factor is effectively 1, since it changes nothing; 1.25 would show as
        // 125%.
        if (Mathf.Approximately(factor, 1f))
        {
            return null;
        }

        return "Zalvilor_RangedDamageFactor_Explanation".Translate(factor.ToStringPercent());
    }

    /// <summary>
    /// True only when StatRequest.Thing lives in a Pawn_EquipmentTracker.
    /// A Pawn_InventoryTracker thing must not pick up the equip time factor.
    /// </summary>
    internal static bool TryGetEquipper(StatRequest req, out Pawn pawn)
    {
        pawn = null;
        if (!req.HasThing)
        {
            return false;
        }

        if (req.Thing.ParentHolder is Pawn_EquipmentTracker tracker)
        {
            pawn = tracker.pawn;
            // A tracker without a pawn counts as not equipped.
            return pawn != null;
        }

        return false;
    }
}
