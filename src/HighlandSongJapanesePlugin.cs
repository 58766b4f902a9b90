/*
 * Translates the game's English UI and dialogue strings to Japanese and makes the text renderable.
 * Awake loads a tab-separated dictionary into two lookup tables, then applies the Harmony hooks in
 * Patches. Each hook passes a game string through TranslateText before it is shown. The same
 * lookups serve every hook: exact match, case-insensitive match, trimmed, tag-stripped and quoted
 * forms, plus a few save-time phrases. In parallel, Update and the TMP_Text.text hook build one
 * dynamic TMP font asset from a Windows Japanese system font and add it as the first fallback of
 * every loaded TMP font, so Japanese glyphs can be drawn. Animated text gets spaces inserted into
 * Japanese so it breaks into short chunks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;
using TMPro;

namespace HighlandSongJapanesePatch
{
    /// <summary>
    /// BepInEx entry component. Apart from the timer, all state is static so the Harmony patch
    /// methods can reach the dictionaries and the fallback font without an instance.
    /// </summary>
    [BepInPlugin("com.antigravity.highlandsong.japanese", "A Highland Song Japanese Patch", "1.0.0")]
    public class HighlandSongJapanesePlugin : BaseUnityPlugin
    {
        /// <summary>
        /// Set first thing in Awake, because LoadDictionary and the font code log through this
        /// static rather than the instance Logger.
        /// </summary>
        public static ManualLogSource LoggerInstance;
        /// <summary>
        /// Case-sensitive table, checked before LowerDict. For a repeated raw English key, the last
        /// TSV line wins.
        /// </summary>
        public static Dictionary<string, string> ExactDict = new Dictionary<string, string>(StringComparer.Ordinal);
        /// <summary>
        /// Case-insensitive lookup table. The first entry for a key in any casing is kept, so
        /// "moon" and "Moon" share the first translation read.
        /// </summary>
        public static Dictionary<string, string> LowerDict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Null until TryCreateFallbackFont succeeds. Its null state decides whether callers try to
        /// create the font or attach it.
        /// </summary>
        public static TMP_FontAsset JaFallbackFont;

        /// <summary>
        /// Accumulates unscaled time, so pausing with a zero timescale does not stop the periodic
        /// font attachment.
        /// </summary>
        private float timer;
        /// <summary>
        /// Number of TMP font assets seen on the last attach pass. A later pass scans fonts only
        /// when this count changes.
        /// </summary>
        private static int lastFontCount = 0;

        /// <summary>
        /// Loading the dictionary before patching means the hooks never run against empty tables.
        /// </summary>
        private void Awake()
        {
            LoggerInstance = Logger;
            Logger.LogInfo("[HighlandSongJapanesePatch] Initializing...");
            LoadDictionary();

            // Apply Harmony Patches
            Harmony harmony = new Harmony("com.antigravity.highlandsong.japanese");
            // Applies every HarmonyPatch-attributed method declared in Patches.
            harmony.CreateClassProcessor(typeof(Patches)).Patch();
            Logger.LogInfo("[HighlandSongJapanesePatch] Harmony patches applied.");
        }

        /// <summary>
        /// Called from the TMP_Text.text setter hook. While the font is missing it retries creation
        /// on every text assignment. Once the font exists, it re-runs the attach pass, which exits
        /// early unless the font count changed.
        /// </summary>
        public static void EnsureFallbackFont()
        {
            if (JaFallbackFont == null)
            {
                TryCreateFallbackFont();
            }
            else
            {
                AttachFallbackToAllFonts();
            }
        }

        /// <summary>
        /// Polls every frame. Until the fallback font exists it retries creation each frame. After
        /// that it attaches the font to newly loaded game fonts at most about once per second.
        /// </summary>
        private void Update()
        {
            timer += Time.unscaledDeltaTime;
            // The timer keeps growing while the font is missing, so the first attach check after
            // creation can run on the very next frame.
            if (JaFallbackFont == null)
            {
                TryCreateFallbackFont();
            }
            else if (timer > 1.0f)
            {
                timer = 0f;
                AttachFallbackToAllFonts();
            }
        }

        /// <summary>
        /// Reads the TSV next to the plugin DLL. Each line is split at its first tab into English
        /// and Japanese. A line that starts with a tab or has no tab is skipped, and any later tabs
        /// stay in the Japanese text.
        /// </summary>
        public static void LoadDictionary()
        {
            try
            {
                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string tsvPath = Path.Combine(dir, "highlandsong_ja_master.tsv");

                if (!File.Exists(tsvPath))
                {
                    LoggerInstance.LogError($"Dictionary not found at: {tsvPath}");
                    return;
                }

                foreach (string line in File.ReadAllLines(tsvPath, System.Text.Encoding.UTF8))
                {
                    if (string.IsNullOrEmpty(line)) continue;
                    int tabIndex = line.IndexOf('\t');
                    if (tabIndex > 0)
                    {
                        // The TSV stores line breaks as the two characters backslash and n. They
                        // become real newlines on both sides so keys match the game's strings.
                        string en = line.Substring(0, tabIndex).Replace("\\n", "\n");
                        string ja = line.Substring(tabIndex + 1).Replace("\\n", "\n");

                        if (!string.IsNullOrEmpty(en) && !string.IsNullOrEmpty(ja))
                        {
                            // The raw pair always overwrites ExactDict. The derived trimmed and
                            // cleaned forms below are added only when the key is absent, so a real
                            // entry beats a derived one.
                            ExactDict[en] = ja;
                            if (!LowerDict.ContainsKey(en))
                            {
                                LowerDict[en] = ja;
                            }

                            string enTrim = en.Trim();
                            string jaTrim = ja.Trim();

                            // Adds a whitespace-trimmed alias, so "  Moon " in the file also
                            // answers lookups for "Moon".
                            if (enTrim.Length > 0 && !ExactDict.ContainsKey(enTrim))
                            {
                                ExactDict[enTrim] = jaTrim;
                                if (!LowerDict.ContainsKey(enTrim))
                                {
                                    LowerDict[enTrim] = jaTrim;
                                }
                            }

                            // Adds an alias with the underscore and § markers removed from both
                            // sides. For example, "Moon_" with "月_" also stores "Moon" with "月".
                            if (enTrim.Contains("_") || enTrim.Contains("§"))
                            {
                                string cleanEn = enTrim.Replace("_", "").Replace("§", "");
                                string cleanJa = jaTrim.Replace("_", "").Replace("§", "");
                                if (cleanEn.Length > 0 && !ExactDict.ContainsKey(cleanEn))
                                {
                                    ExactDict[cleanEn] = cleanJa;
                                    if (!LowerDict.ContainsKey(cleanEn))
                                    {
                                        LowerDict[cleanEn] = cleanJa;
                                    }
                                }
                            }
                        }
                    }
                }
                // The count reflects ExactDict, including derived aliases, not the number of file
                // lines.
                LoggerInstance.LogInfo($"[HighlandSongJapanesePatch] Loaded {ExactDict.Count} dictionary entries.");
            }
            catch (Exception ex)
            {
                LoggerInstance.LogError("Error loading dictionary: " + ex);
            }
        }

        /// <summary>
        /// Builds the Japanese fallback TMP font once. It does nothing until the game has loaded at
        /// least one TMP font, and nothing if none of the listed Windows font files exists. The
        /// first existing path in list order is used.
        /// </summary>
        private static void TryCreateFallbackFont()
        {
            try
            {
                TMP_FontAsset[] loadedFonts = Resources.FindObjectsOfTypeAll<TMP_FontAsset>();
                if (loadedFonts == null || loadedFonts.Length == 0) return;

                // Find a Japanese system font
                string[] fontPaths = new string[]
                {
                    @"C:\Windows\Fonts\YuGothM.ttc",
                    @"C:\Windows\Fonts\meiryo.ttc",
                    @"C:\Windows\Fonts\msgothic.ttc"
                };

                string sysFontPath = null;
                foreach (var path in fontPaths)
                {
                    if (File.Exists(path))
                    {
                        sysFontPath = path;
                        break;
                    }
                }

                // On a system without these fonts, this returns on every call, so Update and the
                // text hook keep retrying.
                if (sysFontPath == null) return;

                // Load Font
                Font baseFont = new Font(sysFontPath);
                // DontDestroyOnLoad together with HideAndDontSave keeps the source font alive
                // across scene loads and out of unload sweeps.
                UnityEngine.Object.DontDestroyOnLoad(baseFont);
                baseFont.hideFlags = HideFlags.HideAndDontSave;

                // Copies the atlas padding of the first game font with a positive value, so the
                // new SDF glyphs match the game's outline and shadow spread. If no such font
                // exists, it uses 5.
                int padding = 5;
                foreach (var f in loadedFonts)
                {
                    if (f != null && f.atlasPadding > 0)
                    {
                        padding = f.atlasPadding;
                        break;
                    }
                }

                // Sampling size 36, SDFAA rendering, a 2048 square atlas, dynamic population so
                // glyphs are added as they are first drawn, and multi-atlas support so large kanji
                // sets can spill into extra atlas textures.
                TMP_FontAsset newFontAsset = TMP_FontAsset.CreateFontAsset(
                    baseFont,
                    36,
                    padding,
                    UnityEngine.TextCore.LowLevel.GlyphRenderMode.SDFAA,
                    2048,
                    2048,
                    AtlasPopulationMode.Dynamic,
                    true
                );

                if (newFontAsset == null) return;

                newFontAsset.name = "HighlandSong_JA_Fallback";
                UnityEngine.Object.DontDestroyOnLoad(newFontAsset);
                newFontAsset.hideFlags = HideFlags.HideAndDontSave;

                // FaceInfo is a struct, so it is copied, edited and assigned back. Editing
                // newFontAsset.faceInfo in place would not change the asset. The metrics scale
                // from pointSize. At a pointSize of 36, lineHeight is 41.4, ascent 31.68 and
                // descent -7.92.
                UnityEngine.TextCore.FaceInfo face = newFontAsset.faceInfo;
                face.scale = 0.85f;
                face.lineHeight = face.pointSize * 1.15f;
                face.ascentLine = face.pointSize * 0.88f;
                face.capLine = face.pointSize * 0.78f;
                face.meanLine = face.pointSize * 0.58f;
                face.descentLine = -face.pointSize * 0.22f;
                newFontAsset.faceInfo = face;

                // Assigned only after setup is done, so other callers never see a half-configured
                // font.
                JaFallbackFont = newFontAsset;
                LoggerInstance.LogInfo($"[HighlandSongJapanesePatch] Created Japanese fallback TMP_FontAsset from {sysFontPath} (padding={padding})");

                AttachFallbackToAllFonts();
            }
            catch (Exception ex)
            {
                LoggerInstance.LogError("Error creating fallback font: " + ex);
            }
        }

        /// <summary>
        /// Adds the Japanese font as the highest-priority fallback of every TMP font currently
        /// loaded. It skips the whole scan when the number of font assets has not changed since the
        /// last pass.
        /// </summary>
        private static void AttachFallbackToAllFonts()
        {
            if (JaFallbackFont == null) return;
            TMP_FontAsset[] fonts = Resources.FindObjectsOfTypeAll<TMP_FontAsset>();
            if (fonts == null || fonts.Length == lastFontCount) return;

            int attachCount = 0;
            foreach (TMP_FontAsset f in fonts)
            {
                // Skipping the fallback font itself keeps it from listing itself as its own
                // fallback.
                if (f == null || f == JaFallbackFont) continue;
                if (f.fallbackFontAssetTable == null)
                {
                    f.fallbackFontAssetTable = new List<TMP_FontAsset>();
                }
                if (!f.fallbackFontAssetTable.Contains(JaFallbackFont))
                {
                    // Inserting at index 0 puts it ahead of existing fallbacks. The Contains check
                    // keeps repeated passes from adding duplicates.
                    f.fallbackFontAssetTable.Insert(0, JaFallbackFont);
                    attachCount++;
                }
            }

            // Recorded even when nothing was attached, so the next pass waits for the font count
            // to change.
            lastFontCount = fonts.Length;
            if (attachCount > 0)
            {
                LoggerInstance.LogInfo($"[HighlandSongJapanesePatch] Attached JA fallback font to {attachCount} game fonts.");
            }
        }

        /// <summary>
        /// Checks for any hiragana, katakana or CJK unified ideograph. Full-width punctuation
        /// alone, such as "。", does not count.
        /// </summary>
        public static bool ContainsJapanese(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s)
            {
                if ((c >= '\u3040' && c <= '\u309F') || // Hiragana
                    (c >= '\u30A0' && c <= '\u30FF') || // Katakana
                    (c >= '\u4E00' && c <= '\u9FFF'))   // Kanji
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Used as a cheap filter, since every dictionary key the translator can match contains
        /// English letters.
        /// </summary>
        public static bool HasAsciiLetters(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s)
            {
                if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z')) return true;
            }
            return false;
        }

        /// <summary>
        /// Tries a series of lookups in order and returns the first hit. Unmatched input comes back
        /// unchanged, and hooks can recognise that by comparing the result with the input.
        /// </summary>
        public static string TranslateText(string input)
        {
            if (string.IsNullOrEmpty(input)) return input;
            // Strings with no Latin letters, including already-translated Japanese, return at
            // once. This keeps repeated passes through several hooks cheap.
            if (!HasAsciiLetters(input)) return input;

            if (ExactDict.TryGetValue(input, out string val)) return val;
            if (LowerDict.TryGetValue(input, out val)) return val;

            string trimmed = input.Trim();
            if (trimmed.Length > 0)
            {
                // The surrounding whitespace is kept. For example, "  Moon  " becomes "  月  "
                // because the translation is spliced in at the trimmed text's position.
                if (ExactDict.TryGetValue(trimmed, out val) || LowerDict.TryGetValue(trimmed, out val))
                {
                    int startIdx = input.IndexOf(trimmed, StringComparison.Ordinal);
                    return input.Substring(0, startIdx) + val + input.Substring(startIdx + trimmed.Length);
                }
            }

            // Handle markup tags <color="green">Moon</color>
            if (trimmed.Contains("<"))
            {
                // Removes every tag, so "<color=\"green\">Moon</color>" looks up "Moon". A hit
                // returns the bare translation without the original tags.
                string stripped = System.Text.RegularExpressions.Regex.Replace(trimmed, @"<[^>]+>", "");
                if (stripped.Length > 0)
                {
                    if (ExactDict.TryGetValue(stripped, out val) || LowerDict.TryGetValue(stripped, out val))
                    {
                        return val;
                    }
                }
            }

            // Handle matching quotes "Journal"
            if (trimmed.Length > 2 && trimmed.StartsWith("\"") && trimmed.EndsWith("\""))
            {
                // The quotes must be at least three characters apart, so a lone pair of quotes is
                // skipped. A hit swaps the ASCII quotes for Japanese corner brackets:
                // "\"Journal\"" becomes 「…」 around the translation.
                string inner = trimmed.Substring(1, trimmed.Length - 2).Trim();
                if (ExactDict.TryGetValue(inner, out val) || LowerDict.TryGetValue(inner, out val))
                {
                    return "「" + val + "」";
                }
            }

            // Handle Ink dynamic strings "Last saved X minutes ago"
            if (trimmed.StartsWith("Last saved ", StringComparison.OrdinalIgnoreCase))
            {
                // "Last saved 5 minutes ago" yields suffix "5 minutes ago", which becomes "最終セーブ:
                // 5分前".
                string suffix = trimmed.Substring("Last saved ".Length);
                return "最終セーブ: " + TranslateTimeAgo(suffix);
            }
            if (trimmed.StartsWith("Your game was saved ", StringComparison.OrdinalIgnoreCase))
            {
                string suffix = trimmed.Substring("Your game was saved ".Length);
                return "前回のセーブ: " + TranslateTimeAgo(suffix);
            }
            // A bare relative time with no prefix is converted directly.
            if (trimmed.EndsWith(" minutes ago", StringComparison.OrdinalIgnoreCase) ||
                trimmed.EndsWith(" seconds ago", StringComparison.OrdinalIgnoreCase) ||
                trimmed.EndsWith(" hours ago", StringComparison.OrdinalIgnoreCase))
            {
                return TranslateTimeAgo(trimmed);
            }

            return input;
        }

        /// <summary>
        /// Uses a dictionary entry for the whole phrase if one exists. Otherwise it rewrites each
        /// number-plus-unit phrase in place and leaves other text untouched.
        /// </summary>
        private static string TranslateTimeAgo(string s)
        {
            if (ExactDict.TryGetValue(s, out string val) || LowerDict.TryGetValue(s, out val)) return val;

            // Match 5 minutes ago / 5 minutes ago. / 5minutes ago etc
            s = System.Text.RegularExpressions.Regex.Replace(s, @"(\d+)\s*minutes?\s*ago\.?", "$1分前", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // The regexes accept singular or plural units, optional spacing and a trailing period,
            // so "1 minute ago", "5minutes ago." and "5 Minutes ago" all convert. For example,
            // "5minutes ago." becomes "5分前".
            s = System.Text.RegularExpressions.Regex.Replace(s, @"(\d+)\s*seconds?\s*ago\.?", "$1秒前", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            s = System.Text.RegularExpressions.Regex.Replace(s, @"(\d+)\s*hours?\s*ago\.?", "$1時間前", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            
            return s;
        }

        /// <summary>
        /// Splits Japanese text into space-separated chunks of three counted characters, because
        /// Japanese has no spaces to break on. Text with no Japanese is returned unchanged. For
        /// example, "こんにちは。" becomes "こんに ちは。", with the full stop attached and not counted.
        /// </summary>
        public static string TokenizeForAnimatedTextView(string text)
        {
            // The underscore and § markers are removed before chunking so they do not take up
            // chunk slots.
            if (string.IsNullOrEmpty(text) || !ContainsJapanese(text)) return text;

            // Strip ink display markup
            text = text.Replace("_", "").Replace("§", "");

            // sb holds the chunk being built. currentVisibleCount counts only the ordinary
            // characters appended to it; tags and trailing punctuation are not counted.
            List<string> tokens = new List<string>();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int currentVisibleCount = 0;
            int i = 0;

            while (i < text.Length)
            {
                char c = text[i];

                // 1. If space, newline or unity tag, just divert normally
                if (c == '<')
                {
                    // A complete tag is copied whole into the current chunk and not counted. A '<'
                    // with no later '>' falls through and is treated as an ordinary character.
                    int tagEnd = text.IndexOf('>', i);
                    if (tagEnd != -1)
                    {
                        sb.Append(text.Substring(i, tagEnd - i + 1));
                        i = tagEnd + 1;
                        continue;
                    }
                }

                // An existing space or newline ends the current chunk early and restarts the
                // count. The space itself is dropped, since the join re-adds one.
                if (c == ' ' || c == '\n')
                {
                    if (sb.Length > 0)
                    {
                        tokens.Add(sb.ToString());
                        sb.Length = 0;
                        currentVisibleCount = 0;
                    }
                    // A newline becomes its own token so the final cleanup can remove the join
                    // spaces around it.
                    if (c == '\n')
                    {
                        tokens.Add("\n");
                    }
                    i++;
                    continue;
                }

                // 2. Non-space character
                sb.Append(c);
                currentVisibleCount++;
                i++;

                // 3. Keep punctuation attached
                while (i < text.Length && IsClosingPunct(text[i]))
                {
                    // Closing punctuation right after a character joins the same chunk, so a chunk
                    // never starts with "。" or "」".
                    sb.Append(text[i]);
                    i++;
                }

                // 4. If we accumulated 3 visible chars, commit
                if (currentVisibleCount >= 3)
                {
                    // The chunk is committed only after its trailing punctuation has been
                    // absorbed, which is why a chunk can hold more than three characters.
                    tokens.Add(sb.ToString());
                    sb.Length = 0;
                    currentVisibleCount = 0;
                }
            }

            // Add remaining
            if (sb.Length > 0)
            {
                tokens.Add(sb.ToString());
            }

            // Rejoin with single spaces
            string joined = string.Join(" ", tokens);
            // Removes the spaces the join put around newline tokens. Tokens "abc", "\n", "def"
            // join as "abc \n def" and come out as "abc\ndef".
            return joined.Replace(" \n ", "\n").Replace(" \n", "\n").Replace("\n ", "\n");
        }

        /// <summary>
        /// Includes the ASCII quote and apostrophe, so a closing quote stays with the word before
        /// it.
        /// </summary>
        private static bool IsClosingPunct(char c)
        {
            return c == '。' || c == '、' || c == '！' || c == '？' || c == '」' || c == '』' || c == '）' || c == '…' || 
                   c == '.' || c == ',' || c == '!' || c == '?' || c == ')' || c == '"' || c == '\'';
        }
    }

    /// <summary>
    /// Harmony hooks on the game's text paths. Each one passes strings through TranslateText before
    /// use. The TMP_Text.text hook also keeps the fallback font set up.
    /// </summary>
    public static class Patches
    {
        // Core formatting pipeline & text results intercept
        [HarmonyPatch(typeof(InkStylingUtility), "ProcessText")]
        [HarmonyPostfix]
        public static void Postfix_InkStylingUtility_ProcessText(string text, ref string __result)
        {
            // First translates the styled output. If that is unchanged, it tries the raw input
            // text instead and uses that result only if a translation was found. Otherwise the
            // styled output is kept.
            if (!string.IsNullOrEmpty(__result))
            {
                string translated = HighlandSongJapanesePlugin.TranslateText(__result);
                if (translated == __result && !string.IsNullOrEmpty(text))
                {
                    string translatedInput = HighlandSongJapanesePlugin.TranslateText(text);
                    if (translatedInput != text)
                    {
                        translated = translatedInput;
                    }
                }
                __result = translated;
            }
        }

        // Skip Exhaustify padding if string is Japanese (prevents alignment offsets)
        [HarmonyPatch(typeof(InkStylingUtility), "ExhaustifyDialogueText")]
        [HarmonyPrefix]
        public static bool Prefix_ExhaustifyDialogueText(string dialogueLine, ref string __result)
        {
            // Returning false makes Harmony skip the original method, and the Japanese line is
            // returned unmodified as its result.
            if (HighlandSongJapanesePlugin.ContainsJapanese(dialogueLine))
            {
                __result = dialogueLine;
                return false; // Skip original exhaustify logic
            }
            return true;
        }

        // Patch direct dialogue string parser
        [HarmonyPatch(typeof(InkInstructionParserUtility), "TryParseDialogue")]
        [HarmonyPostfix]
        public static void Postfix_TryParseDialogue(bool __result, ref string content)
        {
            // Translates only when the parser reported success, writing back through the ref
            // parameter so the caller receives Japanese content.
            if (__result && !string.IsNullOrEmpty(content))
            {
                content = HighlandSongJapanesePlugin.TranslateText(content);
            }
        }

        // Patch AnimatedTextView.Setup (tokenizes text for word-by-word left-to-right fade!)
        [HarmonyPatch(typeof(AnimatedTextView), "Setup")]
        [HarmonyPrefix]
        public static void Prefix_AnimatedTextView_Setup(ref string text)
        {
            // Translation must come first. The tokenizer acts only on strings that already contain
            // Japanese, so the English original would pass through unchunked.
            if (!string.IsNullOrEmpty(text))
            {
                text = HighlandSongJapanesePlugin.TranslateText(text);
                text = HighlandSongJapanesePlugin.TokenizeForAnimatedTextView(text);
            }
        }

        // Patch DialogueBubbleView.Setup
        [HarmonyPatch(typeof(DialogueBubbleView), "Setup")]
        [HarmonyPrefix]
        public static void Prefix_DialogueBubbleView_Setup(ref string textString)
        {
            if (!string.IsNullOrEmpty(textString))
            {
                textString = HighlandSongJapanesePlugin.TranslateText(textString);
            }
        }

        // Patch System Dialogue Setup (UI pop-up dialog boxes)
        [HarmonyPatch(typeof(Dialogue), "Show")]
        [HarmonyPrefix]
        public static void Prefix_Dialogue_Show(ref string title, ref string subtitle, ref string buttonPrimaryText, ref string buttonSecondaryText)
        {
            if (!string.IsNullOrEmpty(title)) title = HighlandSongJapanesePlugin.TranslateText(title);
            if (!string.IsNullOrEmpty(subtitle)) subtitle = HighlandSongJapanesePlugin.TranslateText(subtitle);
            if (!string.IsNullOrEmpty(buttonPrimaryText)) buttonPrimaryText = HighlandSongJapanesePlugin.TranslateText(buttonPrimaryText);
            if (!string.IsNullOrEmpty(buttonSecondaryText)) buttonSecondaryText = HighlandSongJapanesePlugin.TranslateText(buttonSecondaryText);
        }

        // Patch DialogueButton.Setup
        [HarmonyPatch(typeof(DialogueButton), "Setup")]
        [HarmonyPrefix]
        public static void Prefix_DialogueButton_Setup(ref string labelText)
        {
            if (!string.IsNullOrEmpty(labelText))
            {
                labelText = HighlandSongJapanesePlugin.TranslateText(labelText);
            }
        }

        // Patch ChoicesWidgetChoice Setup
        [HarmonyPatch(typeof(ChoicesWidgetChoice), "Setup")]
        [HarmonyPrefix]
        public static void Prefix_ChoicesWidgetChoice_Setup(ref GameChoice choice)
        {
            // The text is replaced on the choice before Setup reads it.
            if (!string.IsNullOrEmpty(choice.text))
            {
                choice.text = HighlandSongJapanesePlugin.TranslateText(choice.text);
            }
        }

        // Journals Cache interceptors
        [HarmonyPatch(typeof(JournalInkContentCache), "GetFactDescription")]
        [HarmonyPostfix]
        public static void Postfix_GetFactDescription(ref string __result)
        {
            if (!string.IsNullOrEmpty(__result))
            {
                __result = HighlandSongJapanesePlugin.TranslateText(__result);
            }
        }

        /// <summary>
        /// The result of GetFactDescription and GetTranslation is replaced with Japanese after the
        /// original method returns.
        /// </summary>
        [HarmonyPatch(typeof(JournalInkContentCache), "GetTranslation")]
        [HarmonyPostfix]
        public static void Postfix_GetTranslation(ref string __result)
        {
            if (!string.IsNullOrEmpty(__result))
            {
                __result = HighlandSongJapanesePlugin.TranslateText(__result);
            }
        }

        // TMP_Text.text prefix interceptor: makes sure the fallback font exists and translates the text
        [HarmonyPatch(typeof(TMP_Text), "set_text")]
        [HarmonyPrefix]
        public static void Prefix_TMP_Text_set_text(ref string value)
        {
            // Runs on every text assignment to any TMP_Text, even empty values. This ties font
            // creation and attachment to the moment text is first shown, alongside the polling in
            // Update.
            HighlandSongJapanesePlugin.EnsureFallbackFont();
            if (!string.IsNullOrEmpty(value))
            {
                value = HighlandSongJapanesePlugin.TranslateText(value);
            }
        }
    }
}
