/*
 * Plays the kitty's level-start, win and lose clips. Before each clip it resets the bone
 * animation's materials and swaps the first material for the current kitty's skin material, so
 * every clip shows that skin.
 */
using SmoothMoves;
using UnityEngine;

namespace QuameVio.KittyPawp
{
    /// <summary>
    /// The kitty beside the launcher, wearing the current skin.
    /// </summary>
    public class KittyShooter : MonoBehaviour
    {
        [SerializeField]
        BoneAnimation boneAnimation;
        [SerializeField]
        string levelStartClipName = "LevelStart";
        [SerializeField]
        string winClipName = "Win";
        [SerializeField]
        string loseClipName = "Lose";

        public void PlayLevelStart()
        {
            Play(levelStartClipName);
        }

        public void PlayWin()
        {
            Play(winClipName);
        }

        public void PlayLose()
        {
            Play(loseClipName);
        }

        void Play(string clipName)
        {
            // Restoring first undoes any earlier swap before the new one is applied.
            boneAnimation.RestoreOriginalMaterials();
            boneAnimation.SwapMaterial(boneAnimation.mMaterials[0], KittySkinManager.GetSkinMaterial(FTAnalytics.GetCurrentKitty()));
            boneAnimation.Play(clipName);
        }
    }
}
