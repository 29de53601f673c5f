// Stand-in for UnityEngine's LayerMask (engine not present): bit mask over a small fixed layer-name table.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        public int m_Mask;
        public int value { get => m_Mask; set => m_Mask = value; }

        // Unity's built-in layers; the game refers to its own layers only by number.
        static readonly string[] s_Names = new string[32];
        static LayerMask() { s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water"; s_Names[5] = "UI"; }

        /// <summary>Host/test hook: names a user layer (8..31).</summary>
        public static void SetLayerName(int layer, string name) => s_Names[layer] = name;

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";
        public static int NameToLayer(string name) { for (int i = 0; i < 32; i++) if (s_Names[i] == name) return i; return -1; }
        public static int GetMask(params string[] names)
        {
            int m = 0;
            foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
            return m;
        }

        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
    }
}
