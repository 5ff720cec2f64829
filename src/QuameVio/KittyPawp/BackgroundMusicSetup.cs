/*
 * On Awake, looks up the current level's WorldSettings, shows its background texture as a centred,
 * full-size sprite on the assigned renderer and starts its music; if no settings are found,
 * nothing changes.
 */
using UnityEngine;

namespace QuameVio.KittyPawp
{
    public class BackgroundMusicSetup : MonoBehaviour
    {
        public LocalLevelDatabase m_levelDatabase;
        public SpriteRenderer     m_textureToSet;
        
        void Awake()
        {
            WorldSettings worldSettings = m_levelDatabase.GetLevelBackgroundMusic(BaseGame.CurrentLevelIndex());
            
            if(worldSettings != null) {
                m_textureToSet.sprite = Sprite.Create(worldSettings.background, new Rect(0, 0, worldSettings.background.width, worldSettings.background.height), new Vector2(0.5f, 0.5f));
                AudioManager.instance.PlayBackgroundMusic(worldSettings.music);
            }
        }
    }
}
