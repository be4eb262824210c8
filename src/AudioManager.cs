using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Background music and sound effects, with the mute switches of the settings panel. Clips are
/// loaded by name from Resources/Audio/BGM and Resources/Audio/Effects (beside VoiceManager's
/// Audio/Voices) and cached. The first instance survives scene loads, so the music and the mute
/// state carry over; a later copy destroys itself.
/// </summary>
public class AudioManager : Singleton<AudioManager>
{
    private const string BGMPath = "Audio/BGM/";
    private const string EffectPath = "Audio/Effects/";

    //已加载的声音资源，键为Resources路径
    private Dictionary<string, AudioClip> _clipDictionary = new Dictionary<string, AudioClip>();

    //背景音乐音源
    private AudioSource _bgmSource;

    //当前背景音乐名
    private string _bgmName;

    //音效音源，每个音效名一个，同名音效重新播放时从头开始
    private Dictionary<string, AudioSource> _effectSources = new Dictionary<string, AudioSource>();

    //静音状态
    private bool _muteBGM;
    private bool _muteEffect;
    private bool _muteVoice;

    private void Awake()
    {
        // Same guard as DataManager: only the first instance is kept.
        if (Instance.gameObject != this.gameObject)
        {
            Destroy(this.gameObject);
            return;
        }

        //不销毁
        DontDestroyOnLoad(this.gameObject);

        _bgmSource = gameObject.AddComponent<AudioSource>();
        _bgmSource.playOnAwake = false;
        _bgmSource.loop = true;
        _bgmSource.mute = _muteBGM;
    }

    /// <summary>
    /// 播放背景音乐，循环。The same music already playing is not restarted.
    /// </summary>
    public void PlayBGM(string bgmName)
    {
        if (bgmName == _bgmName)
        {
            return;
        }

        AudioClip clip = LoadClip(BGMPath + bgmName);
        if (clip == null)
        {
            Debug.Log("找不到背景音乐" + bgmName);
            return;
        }

        _bgmName = bgmName;
        _bgmSource.clip = clip;
        _bgmSource.Play();
    }

    /// <summary>
    /// 播放音效。loop keeps it playing until StopEffect with the same name.
    /// </summary>
    public void PlayEffect(string effectName, bool loop = false)
    {
        AudioClip clip = LoadClip(EffectPath + effectName);
        if (clip == null)
        {
            Debug.Log("找不到音效" + effectName);
            return;
        }

        AudioSource source;
        if (!_effectSources.TryGetValue(effectName, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.playOnAwake = false;
            source.mute = _muteEffect;
            _effectSources.Add(effectName, source);
        }

        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// 停止音效。An effect that is not playing is ignored.
    /// </summary>
    public void StopEffect(string effectName)
    {
        AudioSource source;
        if (_effectSources.TryGetValue(effectName, out source))
        {
            source.Stop();
        }
    }

    /// <summary>
    /// 停止所有音效和语音，背景音乐继续
    /// </summary>
    public void StopAllEffectAndVoice()
    {
        foreach (AudioSource source in _effectSources.Values)
        {
            source.Stop();
        }

        // VoiceManager keeps its own static instance, which may not exist yet.
        if (VoiceManager.Instance != null)
        {
            VoiceManager.Instance.StopDelayCallVoices();
        }
    }

    public bool IsMuteBGM()
    {
        return _muteBGM;
    }

    public bool IsMuteEffect()
    {
        return _muteEffect;
    }

    public bool IsMuteVoice()
    {
        return _muteVoice;
    }

    /// <summary>
    /// 切换背景音乐静音
    /// </summary>
    public void OnClickBGM()
    {
        _muteBGM = !_muteBGM;
        _bgmSource.mute = _muteBGM;
    }

    /// <summary>
    /// 切换音效静音，包括之后新建的音源
    /// </summary>
    public void OnClickEffect()
    {
        _muteEffect = !_muteEffect;
        foreach (AudioSource source in _effectSources.Values)
        {
            source.mute = _muteEffect;
        }
    }

    /// <summary>
    /// 切换语音静音，由VoiceManager执行
    /// </summary>
    public void OnClickVoice()
    {
        _muteVoice = !_muteVoice;
        if (VoiceManager.Instance != null)
        {
            VoiceManager.Instance.ChangeVoiceMuteState(_muteVoice);
        }
    }

    /// <summary>
    /// Loads a clip once and keeps it; a missing clip (null) is not cached, so it is tried again.
    /// </summary>
    private AudioClip LoadClip(string path)
    {
        AudioClip clip;
        if (!_clipDictionary.TryGetValue(path, out clip))
        {
            clip = Resources.Load<AudioClip>(path);
            if (clip != null)
            {
                _clipDictionary.Add(path, clip);
            }
        }
        return clip;
    }
}
