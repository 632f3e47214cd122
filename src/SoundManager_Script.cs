using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The sound singleton, kept from the splash on. Music plays on the AudioSource of child 0, effects
/// on the object's own. The menu hands it its two sliders: moving one sets and saves the listener
/// volume ("savedVolume") or the music volume ("savedMusicVolume").
/// </summary>
public class SoundManager_Script : MonoBehaviour
{
    public static SoundManager_Script _instance;

    public AudioClip mmSound;
    public AudioClip gpSound;
    public AudioClip levelFail;
    public AudioClip levelComplete;
    public AudioClip buttonClick;
    public AudioClip ding;

    [HideInInspector]
    public Slider volumeSilder;
    [HideInInspector]
    public Slider musicSilder;

    AudioSource music;
    AudioSource effects;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
        music = transform.GetChild(0).GetComponent<AudioSource>();
        effects = GetComponent<AudioSource>();
    }

    void Update()
    {
        if (volumeSilder && volumeSilder.value != AudioListener.volume)
        {
            AudioListener.volume = volumeSilder.value;
            PlayerPrefs.SetFloat("savedVolume", AudioListener.volume);
        }
        if (musicSilder && musicSilder.value != music.volume)
        {
            music.volume = musicSilder.value;
            PlayerPrefs.SetFloat("savedMusicVolume", music.volume);
        }
    }

    public void set_AudioListinerVolume(float volume)
    {
        AudioListener.volume = volume;
        volumeSilder.value = volume;
    }

    public void set_AudioListinerMusic(float volume)
    {
        music.volume = volume;
        musicSilder.value = volume;
    }

    public void playMusic_Sound(AudioClip clip)
    {
        music.clip = clip;
        music.Play();
    }

    public void buttonClickSound()
    {
        effects.PlayOneShot(buttonClick);
    }

    public void dingSoundEffect()
    {
        effects.PlayOneShot(ding);
    }

    /// <summary>
    /// Pauses the music, or stops it when the level has ended.
    /// </summary>
    public void gp_Sound_Stop(bool stop)
    {
        if (stop)
            music.Stop();
        else
            music.Pause();
    }

    public void gp_Sound_Resume()
    {
        music.UnPause();
    }

    public void levelFail_Or_CompleteSound(AudioClip clip)
    {
        effects.clip = clip;
        effects.Play();
    }

    public void Stop_levelFail_Or_CompleteSound()
    {
        effects.Stop();
    }
}
