/*
 * Plays background music, sound effects and voices from clip arrays indexed by enums, through one
 * looping BGM source and two pools of sixteen sources each. Callers reach it through the static
 * Instance. The play methods store their volume in the shared SoundVolume, and Update copies its
 * mute flag and levels onto every source each frame. The object persists across scene loads, and a
 * later tagged copy removes itself.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    protected static SoundManager instance;
    private AudioSource BGMsource;

    public AudioClip[] BGM;			    //BGM
    public AudioClip[] SE;		        //SE
    public AudioClip[] Voice;           //Voice

    /// <summary>
    /// Holds the real levels: Update overwrites every AudioSource's volume and mute from these
    /// fields each frame, so a value set directly on a source does not last.
    /// </summary>
    public SoundVolume volume = new SoundVolume();

    //サウンド再生
    private AudioSource[] SEsources = new AudioSource[16];
    /// <summary>
    /// Pool sizes cap playback at sixteen sound effects and sixteen voices at once.
    /// </summary>
    private AudioSource[] VoiceSources = new AudioSource[16];

    //BGM情報
    public enum ENUM_BGM
    {
        /// <summary>
        /// Each enum value's position is its index into the matching clip array, so the order must
        /// match the BGM, SE and Voice arrays.
        /// </summary>
        MAIN_BGM,
        FEVER_BGM,
        ENDING_BGM,
    }

    //SE情報
    public enum ENUM_SE
    {
        HART,
        ATTACK_STAGE1,
        MAGIC,
        CHANGE,
        FANFARE,
        SCENE,
        GET1,
        GET2,
        LVUP,
        WHISTLE,
        KIRAKIRA,
        FUKIDASI,
        ARROW1,
        ARROW2,
        ARROW3,
        BUTTON,
    }

    //Voice情報
    public enum ENUM_VOICE
    {
        fu,
        ide,
        mufu,
        ehe,
        ehehe,
        iyan,
        nn,
        fugo,
        boy1,
        boy2,
        boy3,
        boy4,
        girl1,
        girl2,
        girl3,
        girl4,
    }

    public static SoundManager Instance
    {
        get
        {
            // Resolved on first access by searching the loaded objects; if none is found, an error
            // is logged and null is returned.
            if (instance == null)
            {
                instance = (SoundManager)FindObjectOfType(typeof(SoundManager));

                if (instance == null)
                {
                    Debug.LogError("SoundManager Instance Error");
                }
            }

            return instance;
        }
    }

    void Awake()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("SoundManager");
        // The count includes this object, so the first manager sees 1 and persists, while one that
        // arrives with a later scene sees 2 and destroys itself.
        if (objs.Length > 1) {
            Destroy (this.gameObject);
        } else {
            DontDestroyOnLoad (this.gameObject);
        }

        //AudioSourceをアタッチ
        this.BGMsource = this.gameObject.AddComponent<AudioSource>();
        this.BGMsource.loop = true;
        
        //16まで生成できるようにしておく
        for (int i = 0; i < SEsources.Length; i++)
        {
            SEsources[i] = this.gameObject.AddComponent<AudioSource>();
        }

        for (int i = 0; i < VoiceSources.Length; i++)
        {
            VoiceSources[i] = this.gameObject.AddComponent<AudioSource>();
        }
    }

    void Update()
    {
        //mute
        this.BGMsource.mute = this.volume.Mute;

        foreach (AudioSource SE in SEsources)
        {
            SE.mute = this.volume.Mute;
        }

        foreach (AudioSource Voice in VoiceSources)
        {
            Voice.mute = this.volume.Mute;
        }

        //Soundvolume  Setting
        this.BGMsource.volume = this.volume.BGM;

        foreach (AudioSource SE in SEsources)
        {
            SE.volume = this.volume.SE;
        }

        foreach (AudioSource Voice in VoiceSources)
        {
            Voice.volume = this.volume.Voice;
        }
    }

    public void PlayBGM(ENUM_BGM bgmNo,float volumeNum = 0.6f,bool loopFlg = true)
    {
        int bgmid = (int)bgmNo;
        // Music plays only when the sound preference is 1, which is also the default when the key
        // is unset; ids outside the BGM array return silently.
        if (PlayerPrefs.GetInt(Constant.PLAYERPREFS_SOUND,1) == 1) {
            //なかったら
            if (0 > bgmid || this.BGM.Length <= bgmid) {
                return;
            }
            //おなじだったら
            if (this.BGMsource.clip == this.BGM [bgmid]) {
                return;
            }

            this.BGMsource.loop = loopFlg;
            // The level is written to SoundVolume rather than to the source, and Update applies it
            // on the next frame.
            this.volume.BGM = volumeNum;                            //ボリューム設定
            this.BGMsource.Stop ();                                   //サウンドソースにアタッチされたサウンドの再生を止める
            this.BGMsource.clip = this.BGM [bgmid];                   //サウンドソースにサウンドを設定する
            this.BGMsource.Play ();                                   //サウンドソースにアタッチされたサウンドを再生する
        }
    }

    //BGMを止める
    public void StopBGM()
    {
        this.BGMsource.Stop();
        this.BGMsource.clip = null;
    }

    //SE再生
    public void PlaySE(ENUM_SE seNo,float volumeNum = 1.0f)
    {
        int seid = (int)seNo;
        if (PlayerPrefs.GetInt(Constant.PLAYERPREFS_SE,1) == 1) {
            //なかったら
            if (0 > seid || this.SE.Length <= seid) {
                return;
            }

            //1つずつ空いているところがないか去年
            foreach (AudioSource SE in SEsources) {
                //あいているサウンドソースにセットして終了
                if (!SE.isPlaying) {
                    // The first idle source in pool order is used; if all sixteen are busy, the
                    // loop ends and the effect is dropped.
                    SE.clip = this.SE [seid];                               //空いているサウンドソースにサウンドを設定する
                    // A single SE level is shared, so this also changes the volume of effects
                    // still playing on other sources.
                    this.volume.SE = volumeNum;                             //ボリューム設定
                    SE.Play ();                                             //サウンドソースにアタッチされたサウンドを再生する
                    return;
                }
            }
        }

        return;
    }

    //SEを止める
    public void StopSE()
    {
        foreach (AudioSource SE in SEsources)
        {
            SE.Stop();
            SE.clip = null;
        }
    }

    //Voice再生
    public void PlayVoice(ENUM_VOICE voiceNo,float volumeNum = 2.0f)
    {
        int voiceid = (int)voiceNo;
        // Voice playback checks the same PLAYERPREFS_SE key as sound effects.
        if (PlayerPrefs.GetInt(Constant.PLAYERPREFS_SE,1) == 1) {
            //なかったら
            if (0 > voiceid || this.Voice.Length <= voiceid) {
                return;
            }

            //1つずつ空いているところがないか去年
            foreach (AudioSource Voice in VoiceSources) {
                //あいているサウンドソースにセットして終了
                if (!Voice.isPlaying) {
                    Voice.clip = this.Voice [voiceid];                      //空いているサウンドソースにサウンドを設定する
                    this.volume.Voice = volumeNum;                          //ボリューム設定
                    Voice.Play ();                                          //サウンドソースにアタッチされたサウンドを再生する
                    return;
                }
            }
        }

        return;
    }

    //Voiceを止める
    public void StopVoice()
    {
        foreach (AudioSource Voice in VoiceSources)
        {
            Voice.Stop();
            Voice.clip = null;
        }
    }
}

/// <summary>
/// Shared mute flag and the BGM, Voice and SE levels that SoundManager.Update applies to every
/// source; all start at full volume and unmuted.
/// </summary>
public class SoundVolume
{
    public bool Mute = false;

    //variable
    public float BGM = 1.0f;
    public float Voice = 1.0f;
    public float SE = 1.0f;

    public void Init()
    {
        this.BGM = 1.0f;
        this.Voice = 1.0f;
        this.SE = 1.0f;
        this.Mute = false;
    }
}
