/*
 * Central audio player that owns three pools of AudioSources: ambient music sources, normal music
 * sources and sound-effect sources. Each PlayAudio helper picks a fixed clip, or a random one from
 * a list, and hands it to PlaySfx. PlaySfx grabs an idle source from the pool and grows the pool
 * when allowed. Menu music runs on the normal sources and changes by crossfading from the playing
 * source to the next one in the list, while the lab bubble loop runs on an ambient source. Volumes
 * live in TG_Static and are pushed to every source and saved whenever they are set, and Start
 * applies the stored values once the singleton is up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
public class TG_AudioManager : TG_GenericSingleton<TG_AudioManager>
{
    [Header("Audio Source")]
    public List<AudioSource> ambientBgmSource;
    public List<AudioSource> normalBgmSource;
    public List<AudioSource> sfxSources;

    /// <summary>
    /// When true and every sfx source is busy, GetAvaiableSfxSource adds AudioSource components to
    /// this object until the pool reaches maxExpandedSource; when false, a busy pool reuses the
    /// first source.
    /// </summary>
    [SerializeField] bool expandSfxSource = false;
    /// <summary>
    /// Ceiling on the total pool size, counting the sources assigned in the inspector, not on the
    /// number of sources added.
    /// </summary>
    [SerializeField] int maxExpandedSource = 25;

    [Header("BGM Clip")]
    public List<AudioClip> menuBgmClips;
    public List<AudioClip> generalMenuBgmClips;
    public List<AudioClip> creditsMenuBgmClips;
    public List<AudioClip> resultMenuBgmClips;
    public List<AudioClip> beforeInfectionClips;
    public List<AudioClip> afterfInfectionClips;
    [SerializeField] public List<AudioClip> cutSceneClips;
    public AudioClip labBubbleBgm;

    [Header("Sfx Clip")]
    public AudioClip buttonSfxClip;
    public AudioClip buttonHoverSfxClip;
    public AudioClip clickEnabledSfx;
    public AudioClip clickDisabledSfx;
    public AudioClip buySfx;
    public AudioClip challengeCoinRewardSfx;
    public AudioClip resultScreenIconPopUpSfx;
    public AudioClip resultScreenNewBarSfx;
    public AudioClip zombieLevelUpSfx;
    public AudioClip gooSpreadSfx;
    public AudioClip perfectLevelResultSfx;
    public AudioClip shutterCameraSfx;
    public AudioClip cardFlipSfx;
    public AudioClip doorOpenSfx;
    public AudioClip doorCloseSfx;
    public AudioClip menuOpenSfx;
    public AudioClip menuCloseSfx;
    public AudioClip regionUnlockSfx;
    public AudioClip countdownSfx;
    public List<AudioClip> coinSfx;
    public List<AudioClip> maleScreamSfx;
    public List<AudioClip> femaleScreamSfx;
    public List<AudioClip> hitSfx;
    public List<AudioClip> explosionSfx;
    public List<AudioClip> virusSfx;
    public List<AudioClip> zombieDeathSfx;
    public List<AudioClip> transitionSfx;
    public List<AudioClip> zipperSfx;
    #region ENGINE METHODS
    public override void Awake()
    {
        // Runs the singleton registration, which keeps this instance or destroys a duplicate
        // object.
        base.Awake();
    }

    private void Start()
    {
        // Applies the stored volumes to every source; each setter also writes its value back to
        // the saved settings.
        SetBgmVolume(TG_Static.bgmVolume);
        SetSfxVolume(TG_Static.sfxVolume);
    }

    #endregion ENGINE_METHODS
    #region PLAY_SFX
    public void PlayAudioButton()
    {
        PlaySfx(buttonSfxClip);
    }

    public void PlayAudioCoin()
    {
        PlayRandomSfx(coinSfx);
    }

    public void PlayAudioCoinReward()
    {
        PlaySfx(challengeCoinRewardSfx);
    }

    public void PlayAudioMaleScream()
    {
        // Screams are played with a random pitch between 0.9 and 1.1.
        PlayRandomSfx(maleScreamSfx, true);
    }

    public void PlayAudioFemaleScream()
    {
        PlayRandomSfx(femaleScreamSfx, true);
    }

    public void PlayAudioHit()
    {
    }

    public void PlayAudioBuy()
    {
        PlaySfx(buySfx);
    }

    public void PlayAudioExplosion()
    {
        PlayRandomSfx(explosionSfx);
    }

    public void PlayAudioVirus()
    {
        PlayRandomSfx(virusSfx);
    }

    public void PlayAudioZombieDeath()
    {
        PlayRandomSfx(zombieDeathSfx);
    }

    public void PlayAudioGunshot(AudioClip clip)
    {
        // Gunshots play at 40% of the sfx volume: with sfxVolume 0.5 the source is set to 0.2.
        PlaySfx(clip, false, 0.4f);
    }

    public void PlayAudioScreenTransition()
    {
        PlayRandomSfx(transitionSfx);
    }

    public void PlayAudioShutterCameraSfx()
    {
        PlaySfx(shutterCameraSfx);
    }

    public void PlayAudioResultScreenIconPopUp()
    {
        PlaySfx(resultScreenIconPopUpSfx);
    }

    public void PlayAudioResultScreeenNewBarPopUp()
    {
        PlaySfx(resultScreenNewBarSfx);
    }

    public void PlayAudioZombieLevelUp()
    {
        PlaySfx(zombieLevelUpSfx);
    }

    public void PlayAudioCardFlip()
    {
        PlaySfx(cardFlipSfx);
    }

    public void PlayAudioGooSpread()
    {
        PlaySfx(gooSpreadSfx);
    }

    public void PlayAudioPerfect()
    {
        PlaySfx(perfectLevelResultSfx);
    }

    public void PlayAudioNewItemPopUp()
    {
    }

    public void PlayAudioPopUpLevelUp()
    {
        // Reuses the first transition clip, so transitionSfx must hold at least one clip.
        PlaySfx(transitionSfx[0]);
    }

    public void PlayAudioOpenCloseDoor(bool isOpening)
    {
        if(isOpening)
        {
            PlaySfx(doorOpenSfx);
        }
        else
        {
            PlaySfx(doorCloseSfx);
        }
    }

    public void PlayAudioOpenCloseMenu(bool isOpening)
    {
        if (isOpening)
        {
            PlaySfx(menuOpenSfx);
        }
        else
        {
            PlaySfx(menuCloseSfx);
        }
    }

    public void PlayAudioRegionUnlock()
    {
        PlaySfx(regionUnlockSfx);
    }

    public void PlayAudioZipper()
    {
        // Skips the call while any sfx source is still playing one of the zipper clips, so zipper
        // sounds never overlap.
        if(!sfxSources.Exists(s => s.isPlaying && zipperSfx.Contains(s.clip)))
            PlayRandomSfx(zipperSfx);
    }

    public void PlayAudioCountdown()
    {
        PlaySfx(countdownSfx);
    }
    #endregion PLAY_SFX

    #region PLAY_BGM
    /// <summary>
    /// Replaces whatever the source was playing but leaves its volume as it is, so callers set the
    /// volume first, as the crossfade and the bubble loop do.
    /// </summary>
    public void PlayBgm(bool isLooping, AudioSource source, AudioClip clip)
    {
        source.loop = isLooping;
        source.clip = clip;
        source.Play();
    }

    public void StopBgmSource(AudioSource source)
    {
        source.clip = null;
        source.Stop();
    }

    public void StopAllAmbientSource()
    {
        // Stops all ambient sources, the lab bubble loop included, and resets their volume to 1
        // rather than to the saved bgm volume.
        ResetSource(ambientBgmSource);
    }

    public void PlayRandomBgm(bool isLooping, AudioSource source, List<AudioClip> clips)
    {
        var clip = GetRandomClip(clips);
        PlayBgm(isLooping, source, clip);
    }

    /// <summary>
    /// Picks the clip list by scene name; any other name, including the default empty string, falls
    /// back to the general menu list.
    /// </summary>
    public void PlayMenuBgm(string sceneName = "")
    {
        List<AudioClip> clips = new List<AudioClip>();

        if (sceneName == "TG_Menu")
            clips = menuBgmClips;
        else if (sceneName == "TG_ResultScene")
            clips = resultMenuBgmClips;
        else if (sceneName == "TG_CutScene")
            clips = cutSceneClips;
        else
            clips = generalMenuBgmClips;

        int count = 0;
        // Only the first playing normal source is examined: if its clip is already in the chosen
        // list the music continues untouched, otherwise a 0.2 second crossfade to a random looping
        // clip from the list starts.
        for (int i = 0; i < normalBgmSource.Count; i++)
        {
            if (normalBgmSource[i].isPlaying)
            {
                if (clips.Contains(normalBgmSource[i].clip))
                    return;
                CrossFadeBgm(0.2f, 0, true, true, clips);
                return;
            }
            else
                count += 1;
        }

        // Reached only when no source is playing, since a playing source returns above; the first
        // normal source then starts directly with no fade, so normalBgmSource must not be empty.
        if (count == normalBgmSource.Count)
            PlayRandomBgm(true, normalBgmSource[0], clips);
    }

    /// <summary>
    /// With showBubble true, starts the looping lab bubble clip on the first idle ambient source
    /// unless an ambient source already plays it; if every ambient source is busy with other clips,
    /// nothing is played. With false, stops the first ambient source found playing it.
    /// </summary>
    public void PlayBubbleLabBgm(bool showBubble)
    {
        if (showBubble)
        {
            int emptySource = -1;

            for (int i = 0; i < ambientBgmSource.Count; i++)
            {
                if (ambientBgmSource[i].isPlaying)
                {
                    // bgm lab bubble sedang play
                    if (labBubbleBgm == ambientBgmSource[i].clip)
                        return;
                    else
                        continue;
                }
                else
                {
                    // alokasikan ke audio source pertama yg kosong
                    if (emptySource == -1)
                        emptySource = i;
                }
            }

            if (emptySource != -1)
            {
                // Restores the saved bgm volume, because ResetSource leaves ambient sources at 1.
                ambientBgmSource[emptySource].volume = TG_Static.bgmVolume;
                PlayBgm(true, ambientBgmSource[emptySource], labBubbleBgm);
            }
        }
        else
        {
            // stop bgm lab bubble
            for (int i = 0; i < ambientBgmSource.Count; i++)
            {
                if (ambientBgmSource[i].isPlaying)
                {
                    if (labBubbleBgm == ambientBgmSource[i].clip)
                    {
                        StopBgmSource(ambientBgmSource[i]);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Handle of the running crossfade; starting a new one stops the old one so two fades never
    /// drive the same sources.
    /// </summary>
    private Coroutine crossFadeCoroutine;

    public void CrossFadeBgm(float fadeTime, float delayStartTime, bool isRandom, bool isLooping, List<AudioClip> clips)
    {
        if (crossFadeCoroutine != null)
        {
            // A stopped fade leaves the sources at whatever volumes and play state it had reached;
            // the new fade then starts from the first source still playing.
            StopCoroutine(crossFadeCoroutine);
        }
        crossFadeCoroutine = StartCoroutine(DOCrossFadeBgm(fadeTime, delayStartTime, isRandom, isLooping, clips));
    }

    /// <summary>
    /// Finds the first playing normal source and fades into the next source in the list, wrapping
    /// from the last source to the first. If no normal source is playing, the coroutine ends
    /// without playing anything.
    /// </summary>
    private IEnumerator DOCrossFadeBgm(float fadeTime, float delayStartTime, bool isRandom, bool isLooping, List<AudioClip> clips)
    {
        for (int i = 0; i < normalBgmSource.Count; i++)
        {
            if (normalBgmSource[i].isPlaying)
            {
                if (i < normalBgmSource.Count - 1)
                {
                    // The outgoing source is set to full bgm volume and the incoming one to
                    // silence before the delay, so every fade starts from these levels.
                    normalBgmSource[i].volume = TG_Static.bgmVolume;
                    normalBgmSource[i + 1].volume = 0;

                    yield return new WaitForSeconds(delayStartTime);
                    if (isRandom)
                    {
                        PlayRandomBgm(isLooping, normalBgmSource[i + 1], clips);
                    }
                    else
                    {
                        // Non-random mode always plays the first clip of the list.
                        PlayBgm(isLooping, normalBgmSource[i + 1], clips[0]);
                    }
                    // When bgm volume is 0 both sources already sit at the target, so the ramp is
                    // skipped and the old source is just stopped.
                    if (TG_Static.bgmVolume > 0)
                    {
                        while (normalBgmSource[i].volume > 0 || normalBgmSource[i + 1].volume < TG_Static.bgmVolume)
                        {
                            // The outgoing source fades at half the rate of the incoming one: with
                            // fadeTime 0.2 and volume 1, the new source reaches full volume after
                            // about 0.2 s while the old one takes about 0.4 s to reach 0, and the
                            // loop runs until both have arrived.
                            normalBgmSource[i].volume -= (1 / (fadeTime * 2.0f)) * Time.deltaTime;
                            normalBgmSource[i + 1].volume += (1 / fadeTime) * Time.deltaTime;
                            yield return null;
                        }
                    }
                    normalBgmSource[i].volume = 0;
                    normalBgmSource[i].Stop();
                    // Pins the incoming source to exactly the saved volume, since the per-frame
                    // steps can overshoot it.
                    normalBgmSource[i + 1].volume = TG_Static.bgmVolume;
                    break;
                }
                else if (i == normalBgmSource.Count - 1)
                {
                    // Same fade as above, with the incoming source wrapped around to the first in
                    // the list.
                    normalBgmSource[i].volume = TG_Static.bgmVolume;
                    normalBgmSource[0].volume = 0;

                    yield return new WaitForSeconds(delayStartTime);
                    if (isRandom)
                    {
                        PlayRandomBgm(isLooping, normalBgmSource[0], clips);
                    }
                    else
                    {
                        PlayBgm(isLooping, normalBgmSource[0], clips[0]);
                    }

                    if (TG_Static.bgmVolume > 0)
                    {
                        while (normalBgmSource[i].volume > 0 || normalBgmSource[0].volume < TG_Static.bgmVolume)
                        {
                            normalBgmSource[i].volume -= (1 / (fadeTime * 2.0f)) * Time.deltaTime;
                            normalBgmSource[0].volume += (1 / fadeTime) * Time.deltaTime;
                            yield return null;
                        }
                    }
                    normalBgmSource[i].volume = 0;
                    normalBgmSource[i].Stop();
                    normalBgmSource[0].volume = TG_Static.bgmVolume;
                    break;
                }
            }
        }
    }
    #endregion PLAY_BGM

    #region PLAY_SOUND
    /// <summary>
    /// A volumeLevel of -1 means full sfx volume; any other value scales TG_Static.sfxVolume. Pitch
    /// resets to 1 unless randomizePitch is set, because pooled sources keep the pitch from their
    /// last use.
    /// </summary>
    public void PlaySfx(AudioClip clip, bool randomizePitch = false, float volumeLevel = -1)
    {
        var source = GetAvaiableSfxSource();
        var pitchRate = Random.Range(0.9f, 1.1f);
        if (volumeLevel != -1) source.volume = TG_Static.sfxVolume * volumeLevel;
        else source.volume = TG_Static.sfxVolume;
        source.pitch = randomizePitch ? pitchRate : 1;
        source.clip = clip;
        source.Play();
    }

    public void PlayRandomSfx(List<AudioClip> clips, bool randomizePitch = false)
    {
        var clip = GetRandomClip(clips);
        PlaySfx(clip, randomizePitch);
    }
    #endregion PLAY_SOUND


    #region VOLUME_METHODS
    /// <summary>
    /// Volume is set to 1 regardless of the saved bgm or sfx volume.
    /// </summary>
    public void ResetSource(List<AudioSource> sources)
    {
        for (int i = 0; i < sources.Count; i++)
        {
            sources[i].Stop();
            sources[i].volume = 1;
        }

    }

    public float GetBgmVolume()
    {
        return TG_Static.bgmVolume;
    }

    public void SetBgmVolume(float volume)
    {
        // Writes the new volume into every music source at once, including sources in the middle
        // of a crossfade, then stores it and saves it under the BGMVOLUME key.
        for (int i = 0; i < normalBgmSource.Count; i++)
        {
            normalBgmSource[i].volume = volume;
        }
        for (int i = 0; i < ambientBgmSource.Count; i++)
        {
            ambientBgmSource[i].volume = volume;
        }
        TG_Static.bgmVolume = volume;
        TG_SaveLoadManager.SaveSetting("BGMVOLUME", volume);
    }

    public float GetSfxVolume()
    {
        return TG_Static.sfxVolume;
    }

    public void SetSfxVolume(float volume)
    {
        // Sources added later by pool expansion are in this list too; PlaySfx overwrites each
        // source's volume on every play anyway.
        for (int i = 0; i < sfxSources.Count; i++)
        {
            sfxSources[i].volume = volume;
        }
        TG_Static.sfxVolume = volume;
        TG_SaveLoadManager.SaveSetting("SFXVOLUME", volume);
    }
    #endregion VOLUME_METHODS

    #region PRIVATE_METHODS

    private AudioClip GetRandomClip(List<AudioClip> clips)
    {
        // The int overload of Random.Range excludes the upper bound, so any index in the list can
        // come out; an empty list throws.
        return clips[Random.Range(0, clips.Count)];
    }

    /// <summary>
    /// Returns the first idle sfx source. When all are busy, it adds a new source to this object if
    /// expansion is enabled and the pool holds fewer than maxExpandedSource sources. Otherwise it
    /// returns the first source, whose current sound is cut off by the next Play.
    /// </summary>
    private AudioSource GetAvaiableSfxSource()
    {
        for (int i = 0; i < sfxSources.Count; i++)
        {
            var source = sfxSources[i];
            if (source.isPlaying) continue;
            else
                return source;
        }

        if (expandSfxSource)
        {
            if (sfxSources.Count < maxExpandedSource)
            {
                AudioSource source = gameObject.AddComponent<AudioSource>();
                sfxSources.Add(source);
                return source;
            }
            else
            {
                return sfxSources[0];
            }
        }
        else
        {
            return sfxSources[0];
        }
    }
    #endregion PRIVATE_METHODS
}
