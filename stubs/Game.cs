// Stand-in for the game's own classes: only the methods that the plugin patches, with the
// parameter names that its patches use. Each does a plain form of its work, and each view keeps
// what it was given so that a caller can read what it shows.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

public static class InkStylingUtility
{
    // Turns ink text into display text: ink's _ and § markers are dropped, outer space trimmed
    // and straight quotes made typographic.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ProcessText(string text)
    {
        string display = text.Replace("_", "").Replace("§", "").Trim().Replace("'", "\u2019");
        return Regex.Replace(display, "\"([^\"]*)\"", "\u201C$1\u201D");
    }

    // Pads the line to a fixed width so that its layout doesn't move while it is revealed.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ExhaustifyDialogueText(string dialogueLine)
    {
        return dialogueLine.PadRight(40, '\u00A0');
    }
}

public static class InkInstructionParserUtility
{
    // Splits "SPEAKER: line" into the speaker and the line.
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryParseDialogue(string instruction, out string speaker, out string content)
    {
        Match match = Regex.Match(instruction, @"^\s*([^:]+?)\s*:\s*(.*)$", RegexOptions.Singleline);
        speaker = match.Success ? match.Groups[1].Value : null;
        content = match.Success ? match.Groups[2].Value : null;
        return match.Success;
    }
}

public class AnimatedTextView
{
    public string text { get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(string text)
    {
        this.text = text;
    }
}

public class DialogueBubbleView
{
    public string text { get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(string textString)
    {
        text = textString;
    }
}

public class Dialogue
{
    public string title { get; private set; }
    public string subtitle { get; private set; }
    public string buttonPrimaryText { get; private set; }
    public string buttonSecondaryText { get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Show(string title, string subtitle, string buttonPrimaryText, string buttonSecondaryText)
    {
        this.title = title;
        this.subtitle = subtitle;
        this.buttonPrimaryText = buttonPrimaryText;
        this.buttonSecondaryText = buttonSecondaryText;
    }
}

public class DialogueButton
{
    public string label { get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(string labelText)
    {
        label = labelText;
    }
}

public class GameChoice
{
    public string text;
}

public class ChoicesWidgetChoice
{
    public string text { get; private set; }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Setup(GameChoice choice)
    {
        text = choice.text;
    }
}

public class JournalInkContentCache
{
    // The ink text of each journal fact and string, by its key.
    public Dictionary<string, string> inkText = new Dictionary<string, string>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetFactDescription(string factId)
    {
        return inkText.TryGetValue(factId, out string text) ? text : null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public string GetTranslation(string key)
    {
        return inkText.TryGetValue(key, out string text) ? text : null;
    }
}
