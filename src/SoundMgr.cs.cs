using System;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SoundMgr : MonoBehaviour
{
    public static SoundMgr _instance = null;
    public static bool IsMute = false;//背景音乐静音 true->静音
    public static bool IsVibrate = true;//震动开关 true->全开
    public AudioSource efxSource; //音效特定单例
    public AudioSource musicSource; //音乐特定单例
    public AudioSource bgmSource;
    public AudioSource loopSound;
    public float lowPitchRange = 0.95F;
    public float highPitchRange = 1.05F;

    void Awake()
    { 
        _instance = this;
        DontDestroyOnLoad(this.gameObject);
    }


    //静音
    public void MuteAll()
    {

        if (this.bgmSource.isPlaying)
        {

            this.bgmSource.Stop();
        }
        IsMute = true;
    }
    public void UnMute()
    {

        this.bgmSource.Play();

        IsMute = false;
    }

    //加载Resources/Sound下所有音效
    public void LoadSound()
    {
        AudioClip[] files = Resources.LoadAll<AudioClip>("Sound");
        Debug.Log("加载数量" + files.Length.ToString());

        for (int i = 0; i < files.Length; i++)
        {
            GameObject go = new GameObject(files[i].name)
            {
                transform = { parent = this.transform }
            };
            go.AddComponent(typeof(AudioSource));
            go.GetComponent<AudioSource>().playOnAwake = false;
            go.GetComponent<AudioSource>().clip = files[i];
        }

    }

    //播放背景音乐
    public void PlayBgm(string name)
    {
        if (!IsMute)
        {
            Transform soundtrans = this.transform.Find(name);
            bgmSource.clip = soundtrans.GetComponent<AudioSource>().clip;
            bgmSource.Play();
        }
    }

    //播放音效，参数1->播放音效名字，参数2->是否循环播放
    public void PlaySound(string name, bool isLoop = false)
    {
        if (!IsMute)
        {
            Transform soundtrans = this.transform.Find(name);
            if (isLoop)
            {
                soundtrans.GetComponent<AudioSource>().loop = true;
            }
            else
            {
                soundtrans.GetComponent<AudioSource>().loop = false;
            }
            soundtrans.GetComponent<AudioSource>().Play();

        }
    }

    //转换背景音乐
    public void ChangeBgm(string name)
    {

        if (!IsMute)
        {
            Transform soundtrans = this.transform.Find(name);
            bgmSource.clip = soundtrans.GetComponent<AudioSource>().clip;
            bgmSource.Play();
        }
    }

    //停止音效，参数为播放音效名字
    public void StopSound(string name)
    {
        Transform soundtrans = this.transform.Find(name);
        soundtrans.GetComponent<AudioSource>().Stop();
    }

    //停止背景音乐
    public void StopBgm()
    {
        if (!IsMute)
        {
            if (bgmSource.isPlaying)
            {
                bgmSource.Stop();
            }

        }
    }
    //Used to play sound effects with randomized pitch, accepts a vairable number of arguments.
    public void RandomizeSfx(params AudioClip[] clips)
    {
        //Generate a random number between 0 and the length of our array of clips passed in.
        int randomIndex = UnityEngine.Random.Range(0, clips.Length);

        //Choose a random pitch to play back our clip at between our high and low pitch ranges.
        float randomPitch = UnityEngine.Random.Range(lowPitchRange, highPitchRange);

        //Set the pitch of the audio source to the randomly chosen pitch.
        efxSource.pitch = randomPitch;

        //Set the clip to the clip at our randomly chosen index.
        efxSource.clip = clips[randomIndex];

        //Play the clip.
        efxSource.Play();
    }
    public void PlaySingle(AudioClip clip)
    {
        //Set the clip of our efxSource audio source to the clip passed in as a parameter.
        musicSource.clip = clip;

        //Play the clip.
        musicSource.Play();
    }
}
