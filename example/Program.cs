// The start: does the host's part for the plugin. BepInEx creates it and calls Awake, the game
// loads a TMP font, and Unity calls Update each frame. Each line read from standard input is
// then passed through every game surface that the plugin patches.
using System;
using System.IO;
using System.Reflection;
using HighlandSongJapanesePatch;
using TMPro;
using UnityEngine;

// On this OS the Windows font path is a file of that literal name in the working directory, so
// an empty placeholder stands for the Japanese system font in the example's own folder.
Directory.SetCurrentDirectory(AppContext.BaseDirectory);
File.WriteAllBytes(@"C:\Windows\Fonts\meiryo.ttc", new byte[0]);

HighlandSongJapanesePlugin plugin = new HighlandSongJapanesePlugin();
MethodInfo update = typeof(HighlandSongJapanesePlugin).GetMethod("Update", BindingFlags.Instance | BindingFlags.NonPublic);
typeof(HighlandSongJapanesePlugin).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);

TMP_FontAsset gameFont = new TMP_FontAsset { name = "GameFont", atlasPadding = 9 };
TMP_Text label = new TMP_Text();
Time.unscaledDeltaTime = 1f / 60f;

string line;
while ((line = Console.ReadLine()) != null)
{
    update.Invoke(plugin, null);
    Console.WriteLine($"> {line}");

    string processed = InkStylingUtility.ProcessText(line);
    Console.WriteLine($"ProcessText:            {processed}");
    Console.WriteLine($"ExhaustifyDialogueText: [{InkStylingUtility.ExhaustifyDialogueText(processed)}]");
    InkInstructionParserUtility.TryParseDialogue("HIKER: " + line, out string speaker, out string content);
    Console.WriteLine($"TryParseDialogue:       {speaker}: {content}");

    AnimatedTextView animated = new AnimatedTextView();
    animated.Setup(line);
    Console.WriteLine($"AnimatedTextView:       {animated.text}");
    DialogueBubbleView bubble = new DialogueBubbleView();
    bubble.Setup(line);
    Console.WriteLine($"DialogueBubbleView:     {bubble.text}");

    Dialogue dialogue = new Dialogue();
    dialogue.Show(line, line, line, line);
    Console.WriteLine($"Dialogue.Show:          {dialogue.title} | {dialogue.subtitle} | {dialogue.buttonPrimaryText} | {dialogue.buttonSecondaryText}");
    DialogueButton button = new DialogueButton();
    button.Setup(line);
    Console.WriteLine($"DialogueButton:         {button.label}");
    ChoicesWidgetChoice choice = new ChoicesWidgetChoice();
    choice.Setup(new GameChoice { text = line });
    Console.WriteLine($"ChoicesWidgetChoice:    {choice.text}");

    JournalInkContentCache journal = new JournalInkContentCache();
    journal.inkText["entry"] = line;
    Console.WriteLine($"GetFactDescription:     {journal.GetFactDescription("entry")}");
    Console.WriteLine($"GetTranslation:         {journal.GetTranslation("entry")}");

    label.text = line;
    Console.WriteLine($"TMP_Text.text:          {label.text}");
    Console.WriteLine($"Game font fallbacks:    {gameFont.fallbackFontAssetTable?.Count ?? 0}");
}
