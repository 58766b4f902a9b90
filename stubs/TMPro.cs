// Stand-in for TextMeshPro: only the members that the plugin uses or patches. No glyphs are
// rendered; a font asset keeps its settings and fallbacks, and a text keeps what it was given.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.TextCore.LowLevel;

namespace TMPro
{
    public enum AtlasPopulationMode
    {
        Dynamic
    }

    public class TMP_FontAsset : Object
    {
        public int atlasPadding { get; set; }
        public FaceInfo faceInfo { get; set; }
        public List<TMP_FontAsset> fallbackFontAssetTable { get; set; }

        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode, int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode, bool enableMultiAtlasSupport)
        {
            TMP_FontAsset asset = new TMP_FontAsset();
            asset.name = font.name;
            asset.atlasPadding = atlasPadding;
            asset.faceInfo = new FaceInfo { pointSize = samplingPointSize, scale = 1f };
            return asset;
        }
    }

    public class TMP_Text : MonoBehaviour
    {
        private string m_text;

        public string text
        {
            get { return m_text; }
            // Kept out of line so that the plugin's patch sees every assignment.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_text = value; }
        }
    }
}
