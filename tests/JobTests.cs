/*
 * Exercises each translation job end to end by calling the game's own methods and checking what
 * they return or set once the plugin has patched them. The constructor requires the start log to
 * exist, so the plugin has been started with the usual dictionary before any test runs. Tests that
 * change shared state (patches, the dictionary, the fallback font, the frame time or a font file)
 * undo it in a finally block, so later tests see the started plugin again.
 */
using System.Collections.Generic;
using System.IO;
using HarmonyLib;
using HighlandSongJapanesePatch;
using TMPro;
using Xunit;

// One test for each job of shared/JOBS.md, through the game's patched methods.
public class JobTests
{
    public JobTests()
    {
        Assert.NotNull(Host.StartLog);
    }

    [Fact]
    public void Start_LoadsTheDictionaryAndPatches()
    {
        Assert.Contains("Initializing...", Host.StartLog);
        // The count matches the dictionary file used by these tests; adding or removing an entry
        // there breaks this assertion.
        Assert.Contains("Loaded 16 dictionary entries.", Host.StartLog);
        Assert.Contains("Harmony patches applied.", Host.StartLog);
    }

    [Fact]
    public void Start_WithoutDictionary_LogsItAndStillPatches()
    {
        // Removes every patch under the host's Harmony id so the second Start patches again from a
        // clean state.
        new Harmony(Host.HarmonyId).UnpatchAll(Host.HarmonyId);
        try
        {
            Host.SetDictionary(null);
            string log = Host.Start(new HighlandSongJapanesePlugin());
            Assert.Contains("Dictionary not found at: " + Host.TsvPath, log);
            Assert.Contains("Harmony patches applied.", log);
            // The Japanese line stays unpadded with no dictionary loaded, so skipping the padding
            // does not depend on dictionary entries.
            Assert.Equal("日記", InkStylingUtility.ExhaustifyDialogueText("日記"));
        }
        finally
        {
            // Puts the usual dictionary back so later tests find their entries.
            Host.RestoreDictionary();
        }
    }

    [Fact]
    public void Dictionary_IsReadFromBesideTheDll()
    {
        Assert.Equal("ここから\n海が見える。", HighlandSongJapanesePlugin.ExactDict["I can see the sea\nfrom up here."]);
        Assert.Equal("湖は静かだ。", HighlandSongJapanesePlugin.ExactDict["The loch is still."]);
    }

    [Fact]
    public void InkText_IsTranslated_WithTheRawTextTriedWhenTheResultHasNoEntry()
    {
        Assert.Equal("日記", InkStylingUtility.ProcessText("Journal"));
        // Processing makes the apostrophe typographic, so only the raw text has an entry.
        Assert.Equal("母の手紙", InkStylingUtility.ProcessText("Mother's letter"));
        // With no entry for either form, the processed text comes back with the typographic
        // apostrophe.
        Assert.Equal("Nobody\u2019s here", InkStylingUtility.ProcessText("Nobody's here"));
    }

    [Fact]
    public void DialoguePadding_IsSkippedForJapaneseLinesOnly()
    {
        Assert.Equal("丘の上の風は冷たい。", InkStylingUtility.ExhaustifyDialogueText("丘の上の風は冷たい。"));
        // English text is changed by the padding, so this line shows the skip applies only to
        // Japanese.
        Assert.NotEqual("Hello", InkStylingUtility.ExhaustifyDialogueText("Hello"));
        // Japanese punctuation alone is not Japanese text.
        Assert.NotEqual("「…」", InkStylingUtility.ExhaustifyDialogueText("「…」"));
    }

    [Fact]
    public void ParsedDialogue_IsTranslated()
    {
        Assert.True(InkInstructionParserUtility.TryParseDialogue("HIKER: The wind is cold on the hill.", out string speaker, out string content));
        Assert.Equal("HIKER", speaker);
        Assert.Equal("丘の上の風は冷たい。", content);
        // A line without a speaker prefix is not parsed, and the out content is left null.
        Assert.False(InkInstructionParserUtility.TryParseDialogue("Journal", out _, out content));
        Assert.Null(content);
    }

    [Fact]
    public void AnimatedText_IsTranslatedAndCutIntoChunks()
    {
        AnimatedTextView view = new AnimatedTextView();
        view.Setup("The wind is cold on the hill.");
        // The translated line is cut into chunks of three characters, with the closing full stop
        // kept in the last chunk.
        Assert.Equal("丘の上 の風は 冷たい。", view.text);
    }

    [Fact]
    public void DialogueBubble_IsTranslated()
    {
        DialogueBubbleView bubble = new DialogueBubbleView();
        bubble.Setup("Run to the next peak");
        Assert.Equal("次の峰まで走る", bubble.text);
    }

    [Fact]
    public void SystemDialogBox_HasAllFourTextsTranslated()
    {
        Dialogue dialogue = new Dialogue();
        dialogue.Show("Are you sure you want to quit?", "Progress since the last save will be lost.", "Yes", "No");
        Assert.Equal("本当に終了しますか？", dialogue.title);
        Assert.Equal("最後のセーブ以降の進行は失われます。", dialogue.subtitle);
        Assert.Equal("はい", dialogue.buttonPrimaryText);
        Assert.Equal("いいえ", dialogue.buttonSecondaryText);
    }

    [Fact]
    public void DialogButton_IsTranslated()
    {
        DialogueButton button = new DialogueButton();
        button.Setup("Quit");
        Assert.Equal("終了", button.label);
    }

    [Fact]
    public void Choice_IsTranslated()
    {
        ChoicesWidgetChoice widget = new ChoicesWidgetChoice();
        widget.Setup(new GameChoice { text = "Climb" });
        Assert.Equal("登る", widget.text);
    }

    [Fact]
    public void Journal_IsTranslated()
    {
        JournalInkContentCache cache = new JournalInkContentCache();
        cache.inkText["fact"] = "Mother's letter";
        cache.inkText["word"] = "Journal";
        Assert.Equal("母の手紙", cache.GetFactDescription("fact"));
        Assert.Equal("日記", cache.GetTranslation("word"));
    }

    [Fact]
    public void AnyText_IsTranslatedOnAssignment()
    {
        TMP_Text label = new TMP_Text();
        // Leading spaces and the trailing line break survive; only the trimmed word is translated.
        label.text = "  Continue\n";
        Assert.Equal("  続ける\n", label.text);
    }

    [Fact]
    public void FallbackFont_IsMadeFromASystemFontAndPutFirstInEveryGameFont()
    {
        // On this OS the Windows font path names a file in the working directory.
        const string systemFont = @"C:\Windows\Fonts\msgothic.ttc";
        // Clears any font made earlier so Update must build it again.
        HighlandSongJapanesePlugin.JaFallbackFont = null;
        // Zero frame time keeps the rescan timer at zero, so the 0.6-second steps below start from
        // nothing.
        UnityEngine.Time.unscaledDeltaTime = 0f;
        TMP_FontAsset unpadded = new TMP_FontAsset();
        TMP_FontAsset other = new TMP_FontAsset();
        // Padding 7 should be copied to the made font, and other checks that existing fallbacks
        // stay behind the new one.
        TMP_FontAsset padded = new TMP_FontAsset { atlasPadding = 7, fallbackFontAssetTable = new List<TMP_FontAsset> { other } };
        try
        {
            // No listed system font: nothing is made.
            Host.Call(Host.Plugin, "Update");
            Assert.Null(HighlandSongJapanesePlugin.JaFallbackFont);

            // An empty file is enough here; the test needs only that the listed path exists.
            File.WriteAllBytes(systemFont, new byte[0]);
            Host.Call(Host.Plugin, "Update");
            TMP_FontAsset ja = HighlandSongJapanesePlugin.JaFallbackFont;
            Assert.Equal("HighlandSong_JA_Fallback", ja.name);
            Assert.Equal(7, ja.atlasPadding);
            Assert.Equal(0.85f, ja.faceInfo.scale);
            Assert.Equal(41.4f, ja.faceInfo.lineHeight, 3);
            Assert.Equal(31.68f, ja.faceInfo.ascentLine, 3);
            Assert.Equal(28.08f, ja.faceInfo.capLine, 3);
            Assert.Equal(20.88f, ja.faceInfo.meanLine, 3);
            Assert.Equal(-7.92f, ja.faceInfo.descentLine, 3);
            // The made font is put first, ahead of any fallback the game font already had.
            Assert.Equal(new[] { ja }, unpadded.fallbackFontAssetTable);
            Assert.Equal(new[] { ja, other }, padded.fallbackFontAssetTable);
            // The made font is never given itself as a fallback.
            Assert.Null(ja.fallbackFontAssetTable);

            // A font loaded later gets it at the next one-second rescan.
            TMP_FontAsset later = new TMP_FontAsset();
            // Each Update now adds 0.6 seconds: 0.6 after the first call is below one second, so
            // nothing changes.
            UnityEngine.Time.unscaledDeltaTime = 0.6f;
            Host.Call(Host.Plugin, "Update");
            Assert.Null(later.fallbackFontAssetTable);
            // The second call brings the total to 1.2 seconds, past the one-second rescan, so the
            // later font gets the fallback.
            Host.Call(Host.Plugin, "Update");
            Assert.Equal(new[] { ja }, later.fallbackFontAssetTable);

            // Or at the next text assignment.
            TMP_FontAsset onText = new TMP_FontAsset();
            // Assigning text runs the same pass at once, without waiting for frame time.
            new TMP_Text().text = "Journal";
            Assert.Equal(new[] { ja }, onText.fallbackFontAssetTable);

            // With no padded game font, the padding is 5.
            foreach (TMP_FontAsset font in UnityEngine.Resources.FindObjectsOfTypeAll<TMP_FontAsset>())
            {
                // With every loaded font unpadded there is no padding to copy.
                font.atlasPadding = 0;
            }
            // Clearing the font makes the next Update build a new one, which then takes the
            // padding of 5.
            HighlandSongJapanesePlugin.JaFallbackFont = null;
            Host.Call(Host.Plugin, "Update");
            Assert.Equal(5, HighlandSongJapanesePlugin.JaFallbackFont.atlasPadding);
            Assert.Same(HighlandSongJapanesePlugin.JaFallbackFont, unpadded.fallbackFontAssetTable[0]);
        }
        finally
        {
            // Deleting the file and resetting frame time leaves later tests with no system font
            // and a still timer.
            File.Delete(systemFont);
            UnityEngine.Time.unscaledDeltaTime = 0f;
        }
    }
}
