/*
 * Stores a volume setting in PlayerPrefs and caches it in memory, clamped to the range 0 to 1.
 */
using UnityEngine;

namespace Altalix
{
    public class SettingManager
    {
        private readonly string settingVolumeKey = "setting.volume";
        /// <summary>
        /// -1 means not loaded yet; the first read fetches the stored value, defaulting to 0.
        /// </summary>
        private float _volume = -1f;

        public float volume
        {
            get
            {
                if (_volume < 0)
                {
                    _volume = PlayerPrefs.GetFloat(settingVolumeKey, 0);
                }

                return _volume;
            }
            set
            {
                // The value is clamped before caching and storing, so 1.5 is saved as 1.
                _volume = Mathf.Clamp01(value);
                PlayerPrefs.SetFloat(settingVolumeKey, _volume);
            }
        }
    }
}
