using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume = 1f;
    [Range(.1f, 3f)]
    public float pitch = 1f;
    public bool loop = false;
    [HideInInspector]
    public AudioSource src;
}

public class AudioManager : MonoBehaviour
{
    public Sound currentExclusive;
    public Sound lastAudio;
    public bool isMute;
    public float soundSettingsVolume = 1f;
    public float previousVolumeSet = 1f;
    public List<Sound> sounds;

    public Slider volumeSlider;
    public Button muteMusicBtn;
    public Button unmuteMusicBtn;

    /// <summary>
    /// Checks if there are empty audio names in the editor and fills them with the clip name.
    /// </summary>
    private void OnValidate()
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].clip != null)
            {
                if (sounds[i].name.Trim() == string.Empty)
                {
                    sounds[i].name = sounds[i].clip.name;
                }
            }
        }
    }

    /// <summary>
    /// Sets all audio data of the sounds to the original audio source.
    /// </summary>
    private void Awake()
    {
        foreach (Sound sound in sounds)
        {
            sound.src = gameObject.AddComponent<AudioSource>();
            sound.src.clip = sound.clip;
            sound.src.volume = sound.volume * soundSettingsVolume;
            sound.src.pitch = sound.pitch;
            sound.src.loop = sound.loop;
        }
    }

    void Start()
    {
        lastAudio = null;        

        muteMusicBtn?.onClick.AddListener(() => Mute());
        unmuteMusicBtn?.onClick.AddListener(() => Unmute());
        
        volumeSlider.onValueChanged.AddListener((float _) => SetVolume());
    }

    /// <summary>
    /// Updates audio source volume as a factor of a source max volume times the general audio volume setting.
    /// </summary>
    /// <param name="asrc">The audio source to update.</param>
    /// <param name="maxSoundVolume">The max volume setting of that audio source.</param>
    public void UpdateVolume(AudioSource asrc, float maxSoundVolume)
    {
        if (asrc == null)
        {
            return;
        }

        asrc.volume = maxSoundVolume * soundSettingsVolume;
    }

    /// <summary>
    /// Sets the volume of all audio to the slider value, and makes sure to (un)mute the audio.
    /// </summary>
    public void SetVolume()
    {
        if (isMute)
        {
            soundSettingsVolume = 0f;
            return;
        }

        soundSettingsVolume = volumeSlider.value;
        UpdateVolume(currentExclusive.src, currentExclusive.volume);
    }

    /// <summary>
    /// Saves previous audio volume and sets general volume setting to 0 (mutes the sound).
    /// </summary>
    /// <param name="isMuteValue">Value to which isMute is set, be it true (mutes the audio) or false (unmutes)</param>
    public void SetMute(bool isMuteValue)
    {
        isMute = isMuteValue;

        if (isMuteValue)
        {
            previousVolumeSet = soundSettingsVolume;
            soundSettingsVolume = 0f;

            muteMusicBtn.gameObject.SetActive(false);
            unmuteMusicBtn.gameObject.SetActive(true);

            foreach (Sound sound in sounds) UpdateVolume(sound.src, sound.volume); // Silencia todos os sons, não só o exclusivo

            return;
        }
            
        soundSettingsVolume = previousVolumeSet;
        previousVolumeSet = 0;

        muteMusicBtn.gameObject.SetActive(true);
        unmuteMusicBtn.gameObject.SetActive(false);

        foreach (Sound sound in sounds) UpdateVolume(sound.src, sound.volume);
    }

    /// <summary>
    /// Calls the SetMute() method with a value of true to mute the audio.
    /// </summary>
    public void Mute()
    {
        SetMute(true);
    }

    /// <summary>
    /// Calls the SetMute() method with a value of false to unmute the audio.
    /// </summary>
    public void Unmute()
    {
        SetMute(false);
    }

    /// <summary>
    /// Plays in a non-exclusive way, being able of overlapping audios.
    /// </summary>
    /// <param name="name">Name of the sound to search and play.</param>
    public void Play(string name)
    {
        if (isMute) return;

        Sound sound = sounds.Find(sound => sound.name == name);

        if (sound != null)
        {
            Debug.Log("playing sound " + sound.src + " at volume " + sound.volume);
            lastAudio = sound;
            UpdateVolume(sound.src, sound.volume);
            sound.src.Play();
        }
        else
        {
            Debug.LogError(name + " Sound could not be found");
        }
    }

    /// <summary>
    /// Plays an imported sound with it's own parameters.
    /// </summary>
    /// <param name="sound">The imported sound.</param>
    public void PlayImported(Sound sound)
    {
        StopAll();

        if (isMute) return;

        sound.src = GetComponent<AudioSource>();
        sound.src.clip = sound.clip;
        sound.src.volume = sound.volume * soundSettingsVolume;
        sound.src.pitch = sound.pitch;
        sound.src.loop = sound.loop;
        currentExclusive = sound;

        UpdateVolume(sound.src, sound.volume);
        sound.src.Play();

        sounds.Add(sound);
    }

    /// <summary>
    /// Plays audio stopping all other audio currently playing.
    /// </summary>
    /// <param name="name">Name of the sound to search and play.</param>
    public void ExclusivePlay(string name)
    {
        if (isMute) return;

        foreach (Sound s in sounds)
        {
            s.src.Stop();
        }

        Sound sound = sounds.Find(sound => sound.name == name);

        if (sound != null)
        {
            Debug.Log("playing sound " + sound.name + " at volume " + sound.volume);
            lastAudio = sound;
            currentExclusive = sound;
            UpdateVolume(currentExclusive.src, currentExclusive.volume);
            sound.src.Play();
        }
        else
        {
            Debug.LogError(name + " Sound could not be found so it was not played");
        }
    }

    /// <summary>
    /// Stops a sound if it is currently being played.
    /// </summary>
    /// <param name="name">Name of the sound to stop.</param>
    public void Stop(string name)
    {
        Sound sound = sounds.Find(sound => sound.name == name);

        if (sound != null)
        {
            Debug.Log("stopping sound " + sound.src + " which had volume at " + sound.volume);
            sound.src.Stop();
        }
        else
        {
            Debug.LogError(name + " Sound could not be found so it was not stopped");
        }
    }

    /// <summary>
    /// Stops all sounds that are currently being played.
    /// </summary>
    public void StopAll()
    {
        foreach (Sound sound in sounds)
        {
            sound.src.Stop();
        }

        sounds.RemoveAll(sound => sound.src == GetComponent<AudioSource>()); // Retira os sons importados, mantendo os do inspector
    }
}
