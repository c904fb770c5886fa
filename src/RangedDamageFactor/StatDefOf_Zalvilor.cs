/*
 * Binds the field by name to the StatDef Zalvilor_RangedDamageFactor once defs load, for the
 * StatPart to read from pawns.
 */
namespace Zalvilor.RangedDamageFactor;

using RimWorld;
using Verse;

/// <summary>
/// Strongly typed reference to our own StatDef for use in StatPart code paths.
/// </summary>
[DefOf]
public static class StatDefOf_Zalvilor
{
    public static StatDef Zalvilor_RangedDamageFactor;

    static StatDefOf_Zalvilor()
    {
        DefOfHelper.EnsureInitializedInCtor(typeof(StatDefOf_Zalvilor));
    }
}
