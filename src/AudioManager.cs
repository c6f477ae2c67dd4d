/*
 * Plays the game's sound effects and ambient loops through an inspector-filled array of
 * AudioSources addressed by index, and exposes the first instance to wake through the static
 * Instance field so other scripts can call it directly. One-shot calls set a source's pitch and
 * volume before PlayOneShot. Looped calls assign the clip to the source itself. PlayRandomSound
 * picks from a clip array and avoids an immediate repeat. Start launches wind, interior and cave
 * loops on fixed indices, so soundsSource must hold at least 24 entries.
 */
using Unity.VisualScripting;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    //converting the entire class to singelton to prevent multiple objects on one scene (one to play ambitents and one to play something else)
    public static AudioManager Instance;
    /// <summary>
    /// Last index chosen by PlayRandomSound; -1 means nothing has played yet. It is shared by every
    /// array passed in, so a pick of index 2 from walk also blocks index 2 on the next call with
    /// walkSnow.
    /// </summary>
    private int prevRandClipIndex = -1;

    [Header("Sources")]
    public AudioSource[] soundsSource;

    [Header("Sounds")]
    public AudioClip[] walk;
    public AudioClip[] walkSnow;
    public AudioClip[] walkCave;
    public AudioClip door;
    public AudioClip stairs;
    public AudioClip wind;
    public AudioClip inside;
    public AudioClip matchScratch;
    public AudioClip placingBook;
    public AudioClip ratHit;
    public AudioClip whoosh;
    public AudioClip matchLightUp;
    public AudioClip matchBurning;
    public AudioClip wellLaugh;
    public AudioClip womanLaugh;
    public AudioClip womanLaugh2;
    public AudioClip womanLaugh3;
    public AudioClip flashback1;
    public AudioClip flashback2;
    public AudioClip glitch;
    public AudioClip prayer;
    public AudioClip praySuccess;
    public AudioClip prayFail;
    public AudioClip cave;
    public AudioClip waterSplash;

    [Header("For Debug")]
    public AudioClip audioClipToPlay;
    public int audioSourceToPlayFrom;
    public float volumeToPlay = 1f;
    public float pitchToPlay = 1f;
    private int randClipIndex;


    private void Awake() //singelton throw
    {
        // Only the first instance to wake is stored; a later one keeps running, but Instance still
        // points to the first.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void Update()
    {
        //for debugging
        if (Input.GetKeyDown(KeyCode.P))
        {
            PlaySound(audioClipToPlay, audioSourceToPlayFrom, volumeToPlay, pitchToPlay);
        }
    }

    public void MuteAudioSource(int soundsSourceIndex, bool mute) //activates and deactivates the audiosource
    {
        if (soundsSource[soundsSourceIndex] != null)
        {
            soundsSource[soundsSourceIndex].mute = mute;
        }
    }

    public void ActivateAudioSource(int soundsSourceIndex, bool activate) //activates and deactivates the gameObject
    {
        soundsSource[soundsSourceIndex].gameObject.SetActive(activate);
    }

    /// <summary>
    /// The pitch and volume stay set on the source after the clip starts, so they also apply to
    /// anything that source plays afterwards.
    /// </summary>
    public void PlaySound(AudioClip clip, int soundsSourceIndex, float volume = 1, float pitch = 1.0f)
    {
        soundsSource[soundsSourceIndex].pitch = pitch;
        soundsSource[soundsSourceIndex].volume = volume;
        soundsSource[soundsSourceIndex].PlayOneShot(clip);
    }

    public void PlaySoundLooped(AudioClip clip, int soundsSourceIndex, float volume = 1)//loops and play a sound
    {
        soundsSource[soundsSourceIndex].clip = clip;
        soundsSource[soundsSourceIndex].loop = true;
        soundsSource[soundsSourceIndex].volume = volume;
        soundsSource[soundsSourceIndex].Play();
    }

    public void PlayRandomSound(AudioClip[] clip, int soundsSourceIndex)//plays a sound from the clip array with pitch and volume values
    {
        // Integer Random.Range excludes the upper bound, so the index falls in 0..Length-1; an
        // empty array yields 0, and indexing it throws.
        randClipIndex = Random.Range(0, clip.Length);
        //this loop makes sure the sound doesn't repeat twice in a row
        while (clip.Length > 1 && randClipIndex == prevRandClipIndex)
        {
            randClipIndex = Random.Range(0, clip.Length);
        }

        prevRandClipIndex = randClipIndex;

        // Float Random.Range includes both ends, so each play gets a pitch from 0.8 to 1.2 and a
        // volume from 0.9 to 1.1.
        soundsSource[soundsSourceIndex].pitch = Random.Range(0.8f, 1.2f);
        soundsSource[soundsSourceIndex].volume = Random.Range(0.9f, 1.1f);
        soundsSource[soundsSourceIndex].PlayOneShot(clip[randClipIndex]);
    }

    private void Start()
    {
        // Each source keeps its own clip and loop flag, so many sources can loop the same wind
        // clip at different volumes.
        PlaySoundLooped(wind, 2, 0.5f);
        PlaySoundLooped(wind, 3, 0.5f);
        PlaySoundLooped(wind, 12, 0.5f);

        PlaySoundLooped(wind, 4, 0.3f);
        PlaySoundLooped(wind, 5, 0.3f);
        PlaySoundLooped(wind, 13, 0.5f);
        PlaySoundLooped(wind, 14, 0.3f);
        PlaySoundLooped(wind, 15, 0.5f);
        PlaySoundLooped(wind, 16, 0.5f);
        PlaySoundLooped(inside, 6, 1);

        PlaySoundLooped(wind, 17, 0.7f);

        PlaySoundLooped(cave, 23, 0.5f);
    }
}
