/*
 * Prefixes every message with the configured mod tag and forwards it to Verse's Log. Only Message
 * is filtered: it stays silent until Init has run and while the developer-mode delegate returns
 * false. Warnings and errors are always written, with an empty prefix if Init has not been called
 * yet.
 */
namespace Zalvilor.Shared;

using System;
using Verse;

/// <summary>
/// Central log façade for Mod Zalvilor code.
/// Each mod calls <see cref="Init"/> once from its constructor with its bracketed prefix.
/// </summary>
internal static class MyLog
{
    private static string _prefix = "";
    /// <summary>
    /// When Init leaves this null, Message logs every call once initialized.
    /// </summary>
    private static Func<bool> _developerMode;
    private static bool _initialized;

    /// <summary>
    /// Must be called exactly once at mod startup. Subsequent calls reconfigure the prefix
    /// (useful for unit tests, not expected at runtime).
    /// </summary>
    public static void Init(string prefix, Func<bool> developerMode = null)
    {
        _prefix = prefix ?? "";
        _developerMode = developerMode;
        _initialized = true;
    }

    /// <summary>Verbose message for developer diagnostics. Gated by the developer-mode delegate.</summary>
    public static void Message(string msg)
    {
        if (!_initialized)
        {
            return;
        }

        // The delegate is invoked on each call, so one that reads a live setting takes effect
        // without calling Init again.
        if (_developerMode != null && !_developerMode())
        {
            return;
        }

        Log.Message(_prefix + msg);
    }

    /// <summary>Recoverable issue worth surfacing to the player. NOT gated by developer mode.</summary>
    public static void Warning(string msg)
    {
        Log.Warning(_prefix + msg);
    }

    /// <summary>Emits the warning only the first time per hash. Use to avoid log spam inside Harmony patches.</summary>
    public static void WarningOnce(string msg, int hash)
    {
        Log.WarningOnce(_prefix + msg, hash);
    }

    /// <summary>Unrecoverable failure. NOT gated by developer mode.</summary>
    public static void Error(string msg)
    {
        Log.Error(_prefix + msg);
    }

    /// <summary>
    /// As with WarningOnce, the hash rather than the text decides whether a repeat is suppressed.
    /// </summary>
    public static void ErrorOnce(string msg, int hash)
    {
        Log.ErrorOnce(_prefix + msg, hash);
    }
}
