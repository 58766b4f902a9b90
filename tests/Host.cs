using System;
using System.IO;
using System.Reflection;
using HighlandSongJapanesePatch;
using Xunit;

// The plugin's state is static and Harmony's patches are global.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the plugin once, as the host does, and keeps what it logged.
internal static class Host
{
    public const string HarmonyId = "com.antigravity.highlandsong.japanese";
    public static readonly string TsvPath = Path.Combine(AppContext.BaseDirectory, "highlandsong_ja_master.tsv");
    public static readonly string ShippedTsv = File.ReadAllText(TsvPath);
    public static readonly HighlandSongJapanesePlugin Plugin = new HighlandSongJapanesePlugin();
    public static readonly string StartLog = Start(Plugin);

    // BepInEx calls Awake once, then Unity calls Update each frame.
    public static string Start(HighlandSongJapanesePlugin plugin)
    {
        return Capture(() =>
        {
            Call(plugin, "Awake");
            Call(plugin, "Update");
        });
    }

    public static void Call(HighlandSongJapanesePlugin plugin, string message)
    {
        typeof(HighlandSongJapanesePlugin).GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
    }

    public static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }

    // Puts the given dictionary file beside the DLL (none for null) and empties the entries.
    public static void SetDictionary(string tsv)
    {
        if (tsv == null) File.Delete(TsvPath);
        else File.WriteAllText(TsvPath, tsv);
        HighlandSongJapanesePlugin.ExactDict.Clear();
        HighlandSongJapanesePlugin.LowerDict.Clear();
    }

    public static void RestoreDictionary()
    {
        SetDictionary(ShippedTsv);
        Capture(HighlandSongJapanesePlugin.LoadDictionary);
    }
}
