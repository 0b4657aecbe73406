/*
 * Declares constants and data shapes: byte codes for blending modes, item types and layer types,
 * int bit masks for item and layer flags, an interface that returns a composition or footage item
 * by int index, and VertexData, which bundles one texture int, one Color32, four UV Vector2 values
 * and four Vector3 points. UnityEngine supplies Color32, Vector2 and Vector3.
 */
using UnityEngine;

namespace AEAuth3
{
    // BlendingMode
    public static class BlendingMode
    {
        public const byte Normal = 0;
        public const byte Multiply = 4;
        public const byte Add = 9;
    }

    public interface IRenderer
    {
        CompItem GetComposition(int index);
        FootageItem GetFootage(int index);
    }

    public static class ItemFlag
    {
        /// <summary>
        /// Each flag is a single bit, so flags combine with | and are tested with &amp;; for
        /// example, HasVideo | Still is 16 | 64 = 80.
        /// </summary>
        public const int HasVideo = 1 << 4;
        public const int HasAudio = 1 << 5;
        public const int Still = 1 << 6;
    }

    public static class ItemType
    {
        public const byte Folder = 0;
        public const byte Comp = 1;
        public const byte Footage = 2;
    }

    public static class LayerFlag
    {
        public const int VideoActive = 1 << 0;
        public const int AudioActive = 1 << 1;
        public const int AdjustmentLayer = 1 << 9;
        public const int LookAtCamera = 1 << 12;
        public const int LookAtPOI = 1 << 13;
        public const int NullLayer = 1 << 16;
        public const int GuideLayer = 1 << 18;
    }

    public static class LayerType
    {
        public const byte AV = 0;
        public const byte Light = 1;
        public const byte Camera = 2;
        public const byte Text = 3;
        public const byte Vector = 4;
    }

    public struct VertexData
    {
        public int texture;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;
        public Vector3 point0;
        public Vector3 point1;
        public Vector3 point2;
        public Vector3 point3;
    }
}
