/*
 * Plays clips by name. Start adds one AudioSource per Sound entry to this object and copies the
 * entry's clip, volume, loop and play-on-awake settings. PlaySound waits the given delay in a
 * coroutine before starting the source, and StopSound stops it. Both look up the entry by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class Sound
{
    public AudioClip AudioClip;
    public string Name;
    public bool PlayOnAwake;
    public bool loop;
    [Range(0f,1f)]public float Volume;
    [System.NonSerialized]public AudioSource AudioSource;
}
public class SoundPlayer : MonoBehaviour
{
    [SerializeField] List<Sound> Sounds;
    public void PlaySound(string _name, float _delay = 0f)
    {
        StartCoroutine(playSound(_name, _delay));
    }
    IEnumerator playSound(string _name, float _delay = 0f)
    {
        yield return new WaitForSeconds(_delay);
        // The name must match an entry, and Start must already have created the sources.
        Sounds.Find(s => s.Name == _name).AudioSource.Play();
    }
    public void StopSound(string _name)
    {
        Sounds.Find(s => s.Name == _name).AudioSource.Stop();
    }
    void Start()
    {
        foreach (Sound sound in Sounds)
        {
            sound.AudioSource = gameObject.AddComponent<AudioSource>();
            sound.AudioSource.playOnAwake = sound.PlayOnAwake;
            sound.AudioSource.volume = sound.Volume;
            sound.AudioSource.clip = sound.AudioClip;
            sound.AudioSource.loop = sound.loop;
            // The source was added after its awake, so the flag alone would never start it.
            if (sound.PlayOnAwake)
                sound.AudioSource.Play();
        }
    }
}
