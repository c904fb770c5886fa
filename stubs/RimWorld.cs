/*
 * Stand-in for the game's RimWorld stat types that the mod calls: a thing's stat value is its base
 * value passed through each of the stat's parts; [DefOf] fields are bound by name from loaded defs.
 */
namespace RimWorld;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Verse;

public class StatDef : Def
{
    public float defaultBaseValue = 1f;
    public List<StatPart> parts;
}

public abstract class StatPart
{
    public StatDef parentStat;

    public abstract void TransformValue(StatRequest req, ref float val);

    public abstract string ExplanationPart(StatRequest req);
}

public struct StatRequest
{
    public Thing Thing { get; private set; }

    public bool HasThing => Thing != null;

    public static StatRequest For(Thing thing) => new StatRequest { Thing = thing };
}

public static class StatExtension
{
    /// <summary>The thing's own base value, else the def's default, passed through each of the stat's parts.</summary>
    public static float GetStatValue(this Thing thing, StatDef stat)
    {
        float val = thing.statBases.TryGetValue(stat, out float own) ? own : stat.defaultBaseValue;
        foreach (StatPart part in stat.parts ?? new List<StatPart>())
        {
            part.TransformValue(StatRequest.For(thing), ref val);
        }

        return val;
    }
}

public sealed class DefOfAttribute : Attribute;

public static class DefOfHelper
{
    private static bool bound;

    /// <summary>Sets each field of each [DefOf] class in the assemblies to the loaded def of its name.</summary>
    public static void RebindAllDefOfs(params Assembly[] assemblies)
    {
        bound = true;
        foreach (FieldInfo field in assemblies.SelectMany(a => a.GetTypes())
            .Where(t => t.IsDefined(typeof(DefOfAttribute)))
            .SelectMany(t => t.GetFields()))
        {
            MethodInfo getNamed = typeof(DefDatabase<>).MakeGenericType(field.FieldType).GetMethod("GetNamedSilentFail");
            field.SetValue(null, getNamed.Invoke(null, new object[] { field.Name }));
        }
    }

    /// <summary>Warns when a [DefOf] class is touched before its defs are bound.</summary>
    public static void EnsureInitializedInCtor(Type defOf)
    {
        if (!bound)
        {
            Log.Warning($"Tried to use an uninitialized DefOf of type {defOf.Name}.");
        }
    }
}

[DefOf]
public static class StatDefOf
{
    public static StatDef RangedWeapon_DamageMultiplier;

    static StatDefOf()
    {
        DefOfHelper.EnsureInitializedInCtor(typeof(StatDefOf));
    }
}
