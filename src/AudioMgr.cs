/*
 * Plays sounds through a list of AudioSource channels assigned on the component, plus one
 * AudioSource it adds for looping background music. Callers pass a resource path, which is loaded
 * through ResMgr, and a channel index into that list. They also pass a mode: a one-shot play, or a
 * loop that is left running if the same clip is already playing. A non-zero time schedules a stop
 * of that channel through Scheduler. Instance is set in Awake, so it is only available after this
 * component has awakened.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TaltaNex
{
    public class AudioMgr : MonoBehaviour
    {
        string _bgmPath = "bgm";
        public List<AudioSource> _audio;
        string _audioPath;
        AudioSource _bgmAudio;
        public static AudioMgr Instance;

        void Awake()
        {
            Instance = this;
            _bgmAudio = gameObject.AddComponent<AudioSource>();

            // Background music starts and all effect channels go to full volume unless the stored
            // bgmVolume value is exactly 1, in which case the music is not started and the effect
            // channels are muted.
            if (SimpleStorage.Instance().GetFloat(prefName.bgmVolume.ToString()) != 1)
            {
                PlayBGM();
                AdjustAllEffVolume(1);
            }
            else
            {
                AdjustAllEffVolume(0);
            }
            _bgmAudio.volume = 1;
        }
        void Play(AudioClip clip, int channel = 0,AudioMode mode = AudioMode.now,float time = 0)
        {
            switch (mode)
            {
                case AudioMode.loop:
                    PlayLoop(clip, channel);
                    break;
                case AudioMode.now:
                    PlayNow(clip, channel);
                    break;
            }
            if (time != 0)
            {
                // The delayed stop targets the channel, not the clip, so whatever is playing on
                // that channel when the delay ends is stopped.
                WaittimeToStop(channel, time);
            }
        }
        public void Play(string path, int channel = 0,AudioMode mode = AudioMode.now,float time = 0)
        {
            Play(ResMgr.Instance().GetLoadAudioRes(path), channel, mode, time);
        }
        public void PlayBGM()
        {
            AudioClip clip = ResMgr.Instance().GetLoadAudioRes(_bgmPath);
            if (_bgmAudio.clip != clip)
            {
                _bgmAudio.clip = clip;
            }
            _bgmAudio.loop = true;
            _bgmAudio.Play();
        }
        public void StopBGM()
        {
            _bgmAudio.Pause();
        }
        public void Stop(int channel)
        {
            _audio[channel].Stop();
        }

        public void AdjustAllEffVolume(float volume)
        {
            for (int i = _audio.Count - 1; i >= 0; i--)
            {
                AdjustEffVolume(i, volume);
            }
        }

        public void AdjustEffVolume(int channel, float volume)
        {
            _audio[channel].volume = volume;
        }

        public void WaittimeToStop(int channel, float time)
        {
            Scheduler.Instance.ScheduleOnce(() =>
            {
                Stop(channel);
            }, time);
        }

        private void PlayNow(AudioClip clip, int channel)
        {
            if (_audio[channel].clip != clip)
            {
                _audio[channel].clip = clip;
            }
            _audio[channel].loop = false;
            _audio[channel].Play();
        }
        private void PlayLoop(AudioClip clip, int channel)
        {
            if (_audio[channel].isPlaying && _audio[channel].clip == clip)
            {
                return;
            }
            if (_audio[channel].clip != clip)
            {
                _audio[channel].clip = clip;
            }
            _audio[channel].loop = true;
            _audio[channel].Play();
        }
    }
}
