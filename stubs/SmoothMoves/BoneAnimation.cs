// Stand-in for the SmoothMoves bone animation plug-in (animation and renderer: plain). It keeps its
// materials, the swaps made on them and the clip it was asked to play.
using System.Collections.Generic;
using UnityEngine;

namespace SmoothMoves
{
    public class BoneAnimation : MonoBehaviour
    {
        public Material[] mMaterials = new Material[] { new Material() };
        public readonly Dictionary<Material, Material> swappedMaterials = new Dictionary<Material, Material>();
        public string playingClip;

        public void RestoreOriginalMaterials()
        {
            swappedMaterials.Clear();
        }

        public void SwapMaterial(Material original, Material replacement)
        {
            swappedMaterials[original] = replacement;
        }

        public void Play(string clipName)
        {
            playingClip = clipName;
        }
    }
}
