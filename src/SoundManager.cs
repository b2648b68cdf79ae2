/*
 * Singleton that plays clips looked up by id. Looping requests share a single music source, while
 * one-shot requests reuse an idle effect source or add a new one to effectRoot. Volume, effect
 * power and music switches are stored in AppData and applied to the sources when set, and Start
 * applies the stored volume once. An optional callback runs through a coroutine after the clip's
 * length in seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System.Collections;

public class SoundManager : MonoSingleton<SoundManager>
{
    [SerializeField]
    private GameObject effectRoot;
    [SerializeField]
    private List<AudioSource> effects = new List<AudioSource>();
    [SerializeField]
    private AudioSource music;
    [SerializeField]
    private List<Constants.SoundInfo> infos;

    public float Volume
    {
        get
        {
            return AppData.Instance.volume;
        }
        set
        {
            foreach (AudioSource effect in effects)
            {
                effect.volume = value;
            }
            music.volume = value;
            AppData.Instance.volume = value;
        }
    }

    public bool IsPowerOn
    {
        get
        {
            return AppData.Instance.isPowerOn;
        }
        set
        {
            // Turning effects off stops any that are playing. Turning them on restarts nothing, so
            // later Play calls decide what sounds.
            if (value == false)
            {
                foreach (AudioSource effect in effects)
                {
                    effect.Stop();
                }
            }
            AppData.Instance.isPowerOn = value;
        }
    }

    public bool IsMusicOn
    {
        get
        {
            return AppData.Instance.isMusicOn;
        }
        set
        {
            if (value == true)
            {
                music.Play();
            }
            else
            {
                music.Stop();
            }
            AppData.Instance.isMusicOn = value;
        }
    }

    void Start()
    {
        foreach (AudioSource effect in effects)
        {
            effect.volume = AppData.Instance.volume;
        }
        music.volume = AppData.Instance.volume;
    }

    public void Play(Constants.SoundId id, bool isLoop = false, System.Action callback = null)
    {
        if (isLoop)
        {
            Constants.SoundInfo info = infos.Find(item => item.id == id);
            // The clip is reassigned only when its name differs, so asking for the music already
            // playing does not restart it.
            if (music.clip == null || music.clip.name != info.clip.name)
            {
                music.clip = info.clip;
            }
            // Plays only when stopped and music is enabled. With music off, the clip is still
            // assigned so that setting IsMusicOn to true can start it.
            if (!music.isPlaying && IsMusicOn)
            {
                music.Play();
            }

            if (callback != null)
            {
                StartCoroutine(AudioCallback(info.clip.length, callback));
            }
        }
        else
        {
            Constants.SoundInfo info = infos.Find(item => item.id == id);
            // The pool grows on demand. When every effect source is busy, a new one is added with
            // the current volume and kept for reuse.
            AudioSource effect = effects.Find(item => !item.isPlaying);
            if (effect == null)
            {
                effect = effectRoot.AddComponent<AudioSource>();
                effect.loop = false;
                effect.volume = Volume;
                effects.Add(effect);
            }
            effect.clip = info.clip;
            // With effects off, the clip is assigned but not played, and the callback below is
            // still scheduled.
            if (IsPowerOn)
            {
                effect.Play();
            }

            if (callback != null)
            {
                StartCoroutine(AudioCallback(info.clip.length, callback));
            }
        }
    }

    public IEnumerator AudioCallback(float time, System.Action callback)
    {
        Debug.Log("AudioCallback:" + time);
        // WaitForSeconds uses scaled time, so changing the time scale stretches or shrinks the
        // delay.
        yield return new WaitForSeconds(time);
        callback();
    }

    public void Stop(Constants.SoundId id)
    {
        Constants.SoundInfo info = infos.Find(item => item.id == id);
        // Matches by clip name. If the music source holds the clip, only the music stops;
        // otherwise every effect source holding that clip is stopped.
        if (music.clip != null && music.clip.name == info.clip.name)
        {
            music.Stop();
        }
        else
        {
            foreach (AudioSource effect in effects)
            {
                if (effect.clip.name == info.clip.name)
                {
                    effect.Stop();
                }
            }
        }
    }
}
