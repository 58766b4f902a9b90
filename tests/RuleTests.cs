/*
 * Checks the rules the jobs rest on: how the tab-separated dictionary file fills ExactDict and
 * LowerDict, which forms of text TranslateText matches, and how the animated-text tokenizer cuts
 * Japanese into chunks.
 */
using HighlandSongJapanesePatch;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests
{
    public RuleTests()
    {
        Assert.NotNull(Host.StartLog);
    }

    [Fact]
    public void Dictionary_FollowsTheFileRules()
    {
        try
        {
            // Each line is English, a tab, then Japanese: three Moon lines test which duplicate
            // wins, the tab-first and tab-less lines must be skipped, the spaced Hill line tests
            // trimming, the underscore and § line tests marker removal, and the literal
            // backslash-n pair becomes a line break.
            Host.SetDictionary("Moon\t月1\nmoon\t月小\nMoon\t月2\n\tno English\nno tab\n  Hill \t 丘 \nThe _loch_ §here§\t_湖_§ここ§\nTwo\\nlines\t二\\n行\n");
            string log = Host.Capture(HighlandSongJapanesePlugin.LoadDictionary);
            // Later lines win in ExactDict, the first in LowerDict.
            Assert.Equal("月2", HighlandSongJapanesePlugin.ExactDict["Moon"]);
            Assert.Equal("月小", HighlandSongJapanesePlugin.ExactDict["moon"]);
            // The upper-case lookup finds the first of the three Moon lines.
            Assert.Equal("月1", HighlandSongJapanesePlugin.LowerDict["MOON"]);
            // Trimmed and marker-free keys are added; \n is a line break.
            Assert.Equal(" 丘 ", HighlandSongJapanesePlugin.ExactDict["  Hill "]);
            Assert.Equal("丘", HighlandSongJapanesePlugin.ExactDict["Hill"]);
            // Underscores and § markers are dropped from both the English and the Japanese.
            Assert.Equal("湖ここ", HighlandSongJapanesePlugin.ExactDict["The loch here"]);
            Assert.Equal("二\n行", HighlandSongJapanesePlugin.ExactDict["Two\nlines"]);
            // Lines with no English part or no tab are skipped.
            Assert.False(HighlandSongJapanesePlugin.ExactDict.ContainsKey(""));
            Assert.False(HighlandSongJapanesePlugin.ExactDict.ContainsKey("no tab"));
            // The count is read from the log the load writes.
            Assert.Contains("Loaded 7 dictionary entries.", log);
        }
        finally
        {
            Host.RestoreDictionary();
        }
    }

    [Theory]
    [InlineData("JOURNAL", "日記")]
    [InlineData("\t Journal \n", "\t 日記 \n")]
    [InlineData("<color=\"green\">Journal</color>", "日記")]
    [InlineData("\"Journal\"", "「日記」")]
    [InlineData("Last saved 1 minute ago", "最終セーブ: 1分前")]
    [InlineData("Your game was saved 2 hours ago.", "前回のセーブ: 2時間前")]
    [InlineData("30 seconds ago", "30秒前")]
    [InlineData("Hello there", "Hello there")]
    [InlineData("12:30", "12:30")]
    public void TranslateText_MatchesEachForm(string input, string expected)
    {
        // Rows show case folding, kept surrounding whitespace, dropped rich-text tags, straight
        // quotes turned into 「」, save-time phrases with their numbers carried over, and text with
        // no match returned unchanged.
        Assert.Equal(expected, HighlandSongJapanesePlugin.TranslateText(input));
    }

    [Theory]
    [InlineData("はい。いいえ！\nそう_です_ね", "はい。い いえ！\nそうで すね")]
    [InlineData("<i>ありがとう</i>", "<i>ありが とう</i>")]
    [InlineData("Hello there_", "Hello there_")]
    public void Tokenizer_CutsThreeVisibleCharactersAChunk(string input, string expected)
    {
        // Tags are kept and not counted, underscores are dropped, and English text comes back
        // unchanged.
        Assert.Equal(expected, HighlandSongJapanesePlugin.TokenizeForAnimatedTextView(input));
    }
}
