/*
 * Plays music and sound effects through child AudioSources that Awake creates: two music sources
 * that take turns, so a new track can crossfade over the old one, and one source for
 * non-positional effects. Volumes come from the current profile on the GameManeger singleton. Each
 * effective level is the channel level multiplied by the master level. SetVolume writes one
 * channel back to the profile, recomputes both levels and saves. Awake must run before the other
 * methods, since it allocates the sources they use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Events;



namespace Common
{
    public class AudioManager : MonoBehaviour
    {
        AudioSource sfx2DSource;
        AudioSource[] musicSources;
        /// <summary>
        /// Index, 0 or 1, of the music source holding the current track. It starts at 0, so the
        /// first PlayMusic call uses source 1.
        /// </summary>
        int currentMusicIndex;

        public float sfxVolumePercent = 0.5f;
        public float musicVolumePercent = 0.5f;

        /// <summary>
        /// Parents the new sources to this object, so they move and are destroyed along with the
        /// manager.
        /// </summary>
        private void Awake()
        {
            musicSources = new AudioSource[2];
            for (int i = 0; i < musicSources.Length; i++)
            {
                GameObject newMusicSource = new GameObject("Music source " + (i + 1));
                musicSources[i] = newMusicSource.AddComponent<AudioSource>();
                newMusicSource.transform.parent = transform;
            }

            GameObject newSfx2DSource = new GameObject("2D sfx source");
            sfx2DSource = newSfx2DSource.AddComponent<AudioSource>();
            newSfx2DSource.transform.parent = transform;
        }

        /// <summary>
        /// Effective volume is the channel level times the master level; for example, sfx 0.8 with
        /// master 0.5 gives 0.4.
        /// </summary>
        private void Start()
        {
            sfxVolumePercent = Singleton<GameManeger>.Instance.currentProfile.sfxVolume * Singleton<GameManeger>.Instance.currentProfile.masterVolume;
            musicVolumePercent = Singleton<GameManeger>.Instance.currentProfile.musicVolume * Singleton<GameManeger>.Instance.currentProfile.masterVolume;
            musicSources[0].volume = musicVolumePercent;
            musicSources[1].volume = musicVolumePercent;
        }

        /// <summary>
        /// Stores the raw level for one channel, then recomputes both effective levels, because a
        /// master change affects both. Only the music sources are given the new volume here;
        /// effects pick up sfxVolumePercent when they are played. The profile is saved on every
        /// call.
        /// </summary>
        public void SetVolume(float volumePercent, AudioChannel channel)
        {
            Debug.Log("SetVolume :" + volumePercent);
            switch (channel)
            {
                case AudioChannel.Master:
                    Singleton<GameManeger>.Instance.currentProfile.masterVolume = volumePercent;
                    break;
                case AudioChannel.Sfx:
                    Singleton<GameManeger>.Instance.currentProfile.sfxVolume = volumePercent;
                    break;
                case AudioChannel.Music:
                    Singleton<GameManeger>.Instance.currentProfile.musicVolume = volumePercent;
                    break;
            }
            sfxVolumePercent = Singleton<GameManeger>.Instance.currentProfile.sfxVolume * Singleton<GameManeger>.Instance.currentProfile.masterVolume;
            musicVolumePercent = Singleton<GameManeger>.Instance.currentProfile.musicVolume * Singleton<GameManeger>.Instance.currentProfile.masterVolume;
            musicSources[0].volume = musicVolumePercent;
            musicSources[1].volume = musicVolumePercent;
            Singleton<GameManeger>.Instance.SaveProfile();
        }

        /// <summary>
        /// Starts the clip on the idle music source, then fades it in while fading the other source
        /// out over fadeDuration seconds.
        /// </summary>
        public void PlayMusic(AudioClip clip, float fadeDuration = 1)
        {
            // Toggles between the two sources: 1 - 0 = 1 and 1 - 1 = 0.
            currentMusicIndex = 1 - currentMusicIndex;
            musicSources[currentMusicIndex].clip = clip;
            musicSources[currentMusicIndex].Play();

            StartCoroutine(AnimateMusicCrossfade(fadeDuration));
        }

        /// <summary>
        /// Switches to the idle source and plays the clip with its loop flag set, with no fade, and
        /// without stopping the other source.
        /// </summary>
        public void PlayMusic(AudioClip clip, bool isLoop)
        {
            currentMusicIndex = 1 - currentMusicIndex;
            musicSources[currentMusicIndex].clip = clip;
            musicSources[currentMusicIndex].loop = isLoop;
            musicSources[currentMusicIndex].Play();
        }

        /// <summary>
        /// Replaces whatever clip the shared 2D source had. Unlike PlaySound2D, it honours loop,
        /// can be stopped with StopSFXMusic, and plays at the source's own volume rather than
        /// sfxVolumePercent.
        /// </summary>
        public void PlaySFXMusic(AudioClip clip, bool isLoop)
        {
            sfx2DSource.clip = clip;
            sfx2DSource.loop = isLoop;
            sfx2DSource.Play();
        }

        public void StopSFXMusic()
        {
            sfx2DSource.clip = null;
            sfx2DSource.Stop();
        }


        public void PauseMusic()
        {
            if (musicSources[currentMusicIndex].clip != null && musicSources[currentMusicIndex].isPlaying)
            {
                musicSources[currentMusicIndex].Pause();
            }
        }

        /// <summary>
        /// Play resumes a paused source, and it also restarts a track that ended while its clip was
        /// still assigned.
        /// </summary>
        public void RestoreMusic()
        {
            if (musicSources[currentMusicIndex].clip != null && musicSources[currentMusicIndex].isPlaying == false)
            {
                musicSources[currentMusicIndex].Play();
            }
        }

        /// <summary>
        /// Clearing the clip makes PauseMusic and RestoreMusic do nothing until new music is
        /// played.
        /// </summary>
        public void StopMusic()
        {
            if (musicSources[currentMusicIndex].clip != null)
            {
                musicSources[currentMusicIndex].Stop();
                musicSources[currentMusicIndex].clip = null;
            }
        }

        /// <summary>
        /// Plays at pos on a temporary object at the effective sfx volume, and skips a null clip.
        /// </summary>
        public void PlaySound(AudioClip clip, Vector3 pos)
        {
            if (clip != null)
            {
                AudioSource.PlayClipAtPoint(clip, pos, sfxVolumePercent);
            }
        }

        /// <summary>
        /// A one-shot, so overlapping calls layer instead of cutting each other off.
        /// </summary>
        public void PlaySound2D(AudioClip clip)
        {
            sfx2DSource.PlayOneShot(clip, sfxVolumePercent);
        }

        /// <summary>
        /// Advances percent by deltaTime / duration each frame; for example, a duration of 1 at 60
        /// fps adds about 0.0167 per frame and finishes in about 60 frames. Lerp clamps at 1, so
        /// the last step lands on the target volumes. Scaled time is used, so with timeScale 0 the
        /// fade stalls.
        /// </summary>
        IEnumerator AnimateMusicCrossfade(float duration)
        {
            float percent = 0;

            while (percent < 1)
            {
                percent += Time.deltaTime * 1 / duration;
                musicSources[currentMusicIndex].volume = Mathf.Lerp(0, musicVolumePercent, percent);
                musicSources[1 - currentMusicIndex].volume = Mathf.Lerp(musicVolumePercent, 0, percent);
                yield return null;
            }
        }
    }


}
