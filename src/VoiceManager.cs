/*
 * Keeps one persistent AudioSource for voice clips, which are loaded once by name from Resources,
 * and plays either a single clip or a list of clips one after another. A list advances through the
 * shared _index: each found clip starts a coroutine that waits the clip's length, increments
 * _index and calls PlayVoices again. StopDelayCallVoices ends a list, and IsFinishEffect reports
 * that the list reached its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class VoiceManager : MonoBehaviour
{
    //语音资源字典
    private Dictionary<string, AudioClip> _voiceDictionary;

    //语音播放
    private AudioSource _voiceSource;

    /// <summary>
    /// 单例
    /// </summary>
    public static VoiceManager Instance;

    private void Awake()
    {
        // The first instance survives scene loads and loads the clips, and any later instance
        // destroys its own GameObject.
        if (Instance == null)
        {
            Instance = this;

            //不销毁
            DontDestroyOnLoad(this.gameObject);

            _voiceSource = this.GetComponent<AudioSource>();

            LoadVoice();
        }

        if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    private void Start()
    {
        //不循环
        _voiceSource.playOnAwake = false;
        _voiceSource.loop = false;
    }

    /// <summary>
    /// 语音播放的下标
    /// </summary>
    private int _index;

    /// <summary>
    /// 加载文件夹下的所有声音资源到字典中
    /// </summary>
    private void LoadVoice()
    {
        _voiceDictionary = new Dictionary<string, AudioClip>();

        AudioClip[] clips = Resources.LoadAll<AudioClip>("Audio/Voices");

        for (int i = 0; i < clips.Length; i++)
        {
            // Clip names are the keys, so two clips with the same name under Audio/Voices make Add
            // throw.
            _voiceDictionary.Add(clips[i].name, clips[i]);
        }
    }


    [HideInInspector]
    public bool IsFinishEffect;


    /// <summary>
    /// 播放语音
    /// </summary>
    /// <param name="voiceName"></param>
    public AudioClip PlayVoices(string voiceName)
    {
        //判断字典中是否存在该语音资源
        if (_voiceDictionary.ContainsKey(voiceName))
        {
            //将语音赋值给音源播放
            _voiceSource.clip = _voiceDictionary[voiceName];

            //播放
            _voiceSource.Play();

            return _voiceSource.clip;
        }

        // Returns null for an unknown name; playing a single clip leaves _index and IsFinishEffect
        // unchanged.
        return null;
    }

    /// <summary>
    /// 设置静音状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangeVoiceMuteState(bool state)
    {
        _voiceSource.mute = state;
    }

    /// <summary>
    /// 停止语音播放
    /// </summary>
    public void StopVoice()
    {
        _voiceSource.Stop();
        _voiceSource.clip = null;
    }

    /// <summary>
    /// 播放语音--轮番播放
    /// </summary>
    /// <param name="voiceNames"></param>
    public void PlayVoices(string[] voiceNames)
    {
        if (voiceNames == null || voiceNames.Length == 0)
        {
            return;
        }

        // StopDelayCallVoices leaves _index at 1000, so the next list after a stop or a finished
        // list starts from its first name.
        if (_index == 1000)
        {
            _index = 0;
        }


        //退出方法
        if (_index >= voiceNames.Length)
        {
            //动画播放完毕
            IsFinishEffect = true;

            // With three names, indices 0, 1 and 2 play in turn; at 3 the list is done, and this
            // stop resets _index for the next call.
            StopDelayCallVoices();
            return;
        }

        //判断字典中是否存在该语音资源
        if (_voiceDictionary.ContainsKey(voiceNames[_index]))
        {
            //将语音赋值给音源播放
            _voiceSource.clip = _voiceDictionary[voiceNames[_index]];

            //播放
            _voiceSource.Play();

            IsFinishEffect = false;
            StartCoroutine(DelayCallBack1(_voiceSource.clip.length, voiceNames));
        }
        // A name with no clip is skipped, so the sequence goes on to its end.
        else
        {
            _index++;
            PlayVoices(voiceNames);
        }
    }


    IEnumerator DelayCallBack1(float time, string[] voiceNames)
    {
        yield return new WaitForSeconds(time);

        _index++;

        PlayVoices(voiceNames);
    }

    /// <summary>
    /// 停止分割语音动画
    /// </summary>
    public void StopDelayCallVoices()
    {
        _voiceSource.Stop();
        _voiceSource.clip = null;
        _index = 1000;
        // Stopping coroutines cancels any pending DelayCallBack1, so a stopped list does not
        // advance.
        StopAllCoroutines();
    }
}
