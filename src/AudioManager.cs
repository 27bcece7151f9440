/*
 * Plays a looping background track and one-shot effects, with a mute state persisted in
 * PlayerPrefs under "isPlayMusic". Awake sets the static instance, reads the stored flag and takes
 * the main camera's AudioSource, and Start builds the rate-limit list. Clips registered with
 * AddClipPlaySpacing go through LimitedPlay, which clears a ready flag that Update sets again once
 * the spacing has passed; other clips play with no limit.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    #region 单一声明
    static AudioManager _instance;
    public static AudioManager Instance
    {
        get
        {
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// True means sound is off: effects are skipped and the background track is paused.
    /// </summary>
    bool isMute;
    public bool IsMute
    {
        get
        {
            return isMute;
        }
    }
    [HideInInspector]
    public bool isMuteBgm;
    public AudioSource bgmAudioSource;
    public AudioClip bossBgm;
    public AudioClip mainBgm;
    public AudioClip shopBgm;

    public AudioClip bombClip;
    public AudioClip FuseClip;
    [HideInInspector]
    public int ifMute = 0;
    //HIT
    private int HitClipIndex = 0;

    void Awake()
    {
        _instance = this;
        // A stored 0, or no stored key at all, means muted.
        isMute = PlayerPrefs.GetInt("isPlayMusic") == 0 ? true : false;
        // Requires a main camera carrying an AudioSource; that source plays the background track.
        bgmAudioSource = Camera.main.GetComponent<AudioSource>();
        bgmAudioSource.loop = true;
        DoMute();
    }


    // Use this for initialization
	void Start ()
    {
        FuseClip = Resources.Load <AudioClip>("AudioClips/Fuse");
        clipTimePlayArr = new List<VoiceLimitation>();
  
        SwitchMuteState(isMute);
    }

    public class VoiceLimitation
    {
        public AudioClip Clip { get; set; }
        public float SpacingTime { get; set; }
        public float Time { get; set; }
        public bool IfPlay { get; set; }

    }

	List<VoiceLimitation> clipTimePlayArr;


	void Update()
	{
		if (clipTimePlayArr == null) return;
		for (int i = 0; i < clipTimePlayArr.Count; i++)
		{
			if (clipTimePlayArr[i].IfPlay == false)
			{
				// Spacing is measured from the last re-arm, not the play: with spacing 0.5, a play
				// at 3.1 right after a re-arm at 3.0 makes the clip ready again only after 3.5.
				if (((Time.time - clipTimePlayArr[i].Time) > clipTimePlayArr[i].SpacingTime))
				{
					clipTimePlayArr[i].Time = Time.time;
					clipTimePlayArr[i].IfPlay = true;
				}
			}
		}
	}

    public void SwitchMuteState(bool isOn)
    {
        // isOn true clears isMute and stores 0; false sets isMute and stores 1. DoMute then pauses
        // or plays the track.
        isMute = !isOn;

        PlayerPrefs.SetInt("isPlayMusic", isOn ? 0 : 1);
        DoMute();
    }

    void DoMute()
    {
        if (isMute)
            bgmAudioSource.Pause();
        else
            bgmAudioSource.Play();
    }

    public void PlayEffectSound(AudioClip clip)
    {
        if (isMute == true) return;

        if (clipTimePlayArr != null)
        {
            var index = clipTimePlayArr.FindIndex(x => x.Clip == clip);
            if (index >= 0)
            {
                // A registered clip never falls through to the unlimited play below, even when it
                // is not ready.
                LimitedPlay(clip, clipTimePlayArr.FindIndex(x => x.Clip == clip));
                return;
            }
        }
        AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, -10), 1f);
    }

    public void ChangeBgm(AudioClip bgm, bool bgmIsMute = true, float volume = 1f)
    {
        // While muted the whole call is ignored, including the isMuteBgm update.
        if (isMute == false)
        {
            isMuteBgm = bgmIsMute;
            if (isMuteBgm == false)
            {
                if (bgmAudioSource.clip != bgm)
                    bgmAudioSource.clip = bgm;
                bgmAudioSource.mute = false;
                bgmAudioSource.loop = true;
                bgmAudioSource.volume = volume;
                bgmAudioSource.Play();
            }
            else
            {
                // The default bgmIsMute of true takes this branch, stopping and silencing the
                // track.
                bgmAudioSource.Stop();
                bgmAudioSource.loop = false;
                bgmAudioSource.volume = 0;
                bgmAudioSource.mute = true;
            }

        }
    }

    void LimitedPlay(AudioClip clip, int index)
    {
        if (clipTimePlayArr[index].IfPlay == true)
        {
            clipTimePlayArr[index].IfPlay = false;
            AudioSource.PlayClipAtPoint(clip, new Vector3(0, 0, -10));
        }
    }

    public void AddClipPlaySpacing(AudioClip clip, float time)
    {
        // clipTimePlayArr is created in Start, so this needs Start to have run; a clip already
        // registered keeps its first spacing.
        var index = clipTimePlayArr.FindIndex(x => x.Clip == clip);
        if (index < 0)
        {
            VoiceLimitation limitation = new VoiceLimitation();
            limitation.Clip = clip;
            limitation.SpacingTime = time;
            limitation.Time = 0;
            // New entries start ready, so the first play goes through at once.
            limitation.IfPlay = true;
            clipTimePlayArr.Add(limitation);
        }
    }

    void ChangeisPlayHit()
    {
        if (HitClipIndex == 0)
            HitClipIndex = 1;
        else if (HitClipIndex == 1)
            HitClipIndex = 0;

        isPlayHit = true;
    }
    private bool isPlayHit = true;
}
