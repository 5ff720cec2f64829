using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Overflow lets text run past its bounds; the other modes clip, shorten, scroll or paginate
    /// it.
    /// </summary>
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page }


    public enum TextRenderFlags { Render, DontRender, GetPreferredSizes }

    public enum MaskingTypes { MaskOff, MaskHard, MaskSoft }

    public enum TextureMappingOptions { Character, Line, Paragraph, MatchAspect }

    public enum TMP_CharacterType { Character, Sprite };

    /// <summary>
    /// Structure containing the information about the sprites contained within the sprite assets.
    /// </summary>
    public struct TMP_SpriteInfo
    {
        /// <summary>
        /// Links a sprite index to the character and vertex positions it occupies.
        /// </summary>
        public int spriteIndex;
        public int characterIndex;
        public int vertexIndex;
    }

    /// <summary>
    /// Character index range and vertical metrics of one page of text.
    /// </summary>
    public struct TMP_PageInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public float ascender;
        public float baseLine;
        public float descender;
    }

    /// <summary>
    /// Structure containing the information about each individual word contained in the text object.
    /// </summary>
    public struct TMP_WordInfo
    {
        public int firstCharacterIndex;
        public int lastCharacterIndex;
        public int characterCount;
        public float length;
    }

    /// <summary>
    /// Structure containing the information about the mesh.
    /// </summary>
    public struct TMP_MeshInfo
    {
        /// <summary>
        /// Parallel arrays: index i in each array describes the same vertex.
        /// </summary>
        public Vector3[] vertices;
        public Vector2[] uv0s;
        public Vector2[] uv2s;
        public Color32[] vertexColors;
        public Vector3[] normals;
        public Vector4[] tangents;

        public UIVertex[] uiVertices;
        public UIVertex[][] meshArrays;
    }

    public struct TMP_Vertex
    {
        public Vector3 position;
        public Vector2 uv;
        public Vector2 uv2;
        public Color32 color;
        public Vector3 normal;
        public Vector4 tangent;
    }

} // end of namespace
