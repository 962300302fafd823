/*
 * Creates one AudioSource per configured Sound on wake, then plays or stops them by name and
 * adjusts the volume of the music entries. Play and Stop search the array by name and log a
 * warning rather than failing when nothing matches. Each frame, Update sweeps the stereo pan of up
 * to three songs from side to side while the saved "8D Effect" preference is 1, and centres them
 * otherwise, including when the key is unset and reads 0. The sources exist only after Awake, so
 * Play, Stop and ChangeVolume depend on it having run.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;
    /// <summary>
    /// Sweep direction, +1 towards the right and -1 towards the left; one field is shared by all
    /// three songs, so a turn caused by one song changes the step of the others in the same frame.
    /// </summary>
    private int direction = 1;

    void Awake()
    {
        foreach (Sound sound in sounds)
        {
            // All sources sit on this one GameObject, and the inspector values are copied once, so
            // later edits to a Sound's fields reach its source only through ChangeVolume.
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
            sound.source.loop = sound.loop;
        }
    }

    public void Play(string name)
    {
        // Array.Find returns the first entry with this name, so duplicate names leave later
        // entries unreachable.
        Sound selected = System.Array.Find(sounds, sound => sound.name == name);

        if (selected == null)
        {
            Debug.LogWarning("El mp3 llamado \"" + name + "\" no existe en el contexto actual.");
            return;
        }

        selected.source.Play();
    }

    public void Stop(string name)
    {
        Sound selected = System.Array.Find(sounds, sound => sound.name == name);

        if (selected == null)
        {
            Debug.LogWarning("El mp3 llamado \"" + name + "\" no existe en el contexto actual.");
            return;
        }

        selected.source.Stop();
    }

    public void ChangeVolume(float volume)
    {
        foreach(Sound sound in sounds)
        {
            switch (sound.name)
            {
                case "Theme Song":
                case "Normal Game Song":
                case "Sudden Death Song":
                case "Mini Starter":
                case "Winner Song":
                    sound.volume = volume;
                    sound.source.volume = volume;
                    break;

                default:
                    break;
            }
        }
    }

    void Update()
    {
        Sound songTheme = System.Array.Find(sounds, sound => sound.name == "Theme Song");
        Sound songNormal = System.Array.Find(sounds, sound => sound.name == "Normal Game Song");
        Sound songSuddenD = System.Array.Find(sounds, sound => sound.name == "Sudden Death Song");
        if (songTheme != null)
        {
            if (PlayerPrefs.GetInt("8D Effect") == 1)
            {
                // Turning happens only once pan reaches -1 or 1, which Unity clamps panStereo to.
                if (songTheme.source.panStereo <= -1)
                {
                    direction = 1;
                }
                else if (songTheme.source.panStereo >= 1)
                {
                    direction = -1;
                }
                // At one third per second, a full sweep from -1 to 1 takes six seconds.
                songTheme.source.panStereo += Time.deltaTime * direction / 3;
            }
            else
            {
                songTheme.source.panStereo = 0;
            }
        }

        if (songNormal != null)
        {
            if (PlayerPrefs.GetInt("8D Effect") == 1)
            {
                if (songNormal.source.panStereo <= -1)
                {
                    direction = 1;
                }
                else if (songNormal.source.panStereo >= 1)
                {
                    direction = -1;
                }
                songNormal.source.panStereo += Time.deltaTime * direction / 3;
            }
            else
            {
                songNormal.source.panStereo = 0;
            }
        }

        if (songSuddenD != null)
        {
            if (PlayerPrefs.GetInt("8D Effect") == 1)
            {
                if (songSuddenD.source.panStereo <= -1)
                {
                    direction = 1;
                }
                else if (songSuddenD.source.panStereo >= 1)
                {
                    direction = -1;
                }
                songSuddenD.source.panStereo += Time.deltaTime * direction / 3;
            }
            else
            {
                songSuddenD.source.panStereo = 0;
            }
                
        }
    }
}
