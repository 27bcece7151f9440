using System;
using UnityEngine;

namespace Altalix
{
    [Serializable]
    public class AltalixAudioItem
    {
        public AudioClip audioClip;
    }

    /// <summary>
    /// The drop game's assets, set in the scene: the block prefab, the effect clips (indexed by
    /// R.audios), the number textures (indexed by block number) and the prop icons and button
    /// backgrounds (indexed by PropType value). A missing entry gives null.
    /// </summary>
    public class AltalixSetting : MonoSingleton<AltalixSetting>
    {
        public GameObject blockPrefab;
        public AltalixAudioItem[] audioItems = new AltalixAudioItem[0];
        public Texture2D[] numberTextures;
        public Texture2D[] propIconTextures;
        public Sprite[] propBtnBgSprites;

        public Texture2D GetNumberTexture(int num)
        {
            return ItemAt(numberTextures, num);
        }

        public Texture2D GetPropIconTexture(int propType)
        {
            return ItemAt(propIconTextures, propType);
        }

        public Sprite GetPropBtnBgTexture(int propType)
        {
            return ItemAt(propBtnBgSprites, propType);
        }

        private static T ItemAt<T>(T[] items, int index) where T : class
        {
            return items != null && index >= 0 && index < items.Length ? items[index] : null;
        }
    }
}
