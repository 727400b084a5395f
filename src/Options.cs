/*
 * Persists player settings as static properties over CommonUtil's int and float store and pushes
 * them to the audio system and screen. Flags default to on and volumes to 1 when nothing is saved,
 * and bools are stored as 0 or 1. Audio setters update the AudioController only when an instance
 * exists. Volume setters also switch the matching enable flag, so a volume of 0 turns that channel
 * off. Start calls Apply so saved flags reach the audio controller when this component starts.
 */
using UnityEngine;
using MaldivesUnity.Util;

public class Options : MonoBehaviour
{
    public static bool sound
    {
        get { return CommonUtil.GetInt("Options/Sound", 1) == 0 ? false : true; }
        // Turning sound off sets the controller's DisableAudio flag to the opposite value.
        set { CommonUtil.SetInt("Options/Sound", value ? 1 : 0); 
            if(SingletonMonoBehaviour<AudioController>.DoesInstanceExist() != null)
                SingletonMonoBehaviour<AudioController>.Instance.DisableAudio = !value; }
    }
    public static float soundVolume {
        get { return CommonUtil.GetFloat("Options/SoundVolume", 1f); }
        set { CommonUtil.SetFloat("Options/SoundVolume", value);
            // Also written under a global PlayerPrefs key. The sound flag follows, so 0 mutes and
            // any positive volume unmutes, and PlayerPrefs are saved at once.
            PlayerPrefs.SetFloat("GlobalSoundVolume", value);
            sound = value > 0f;
            PlayerPrefs.Save();
        }
    }

    public static bool bgm
    {
        get { return CommonUtil.GetInt("Options/Bgm", 1) == 0 ? false : true; }
        set { CommonUtil.SetInt("Options/Bgm", value ? 1 : 0);
            if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist() != null)
                SingletonMonoBehaviour<AudioController>.Instance.musicEnabled = value; }
    }
    public static float bgmVolume {
        get { return CommonUtil.GetFloat("Options/BgmVolume", 1f); } 
        set {
            CommonUtil.SetFloat("Options/BgmVolume", value);
            PlayerPrefs.SetFloat("GlobalBgmVolume", value);
            bgm = value > 0f;
        }
    }

    public static bool vibration
    {
        get { return CommonUtil.GetInt("Options/Vibration", 1) == 0 ? false : true; }
        // Turning vibration on triggers a vibration through GameManager, so the change is felt
        // immediately.
        set { CommonUtil.SetInt("Options/Vibration", value ? 1 : 0); if (value) { GameManager.instance.NotificationVibrate(); } }
    }

    public static int quality
    {
        get { return CommonUtil.GetInt("Options/Quality", 1); }
        set
        {
            CommonUtil.SetInt("Options/Quality", value);
            float width = defaultWidth;
            float height = defaultHeight;
            // 2 and 3 divide the stored default size by the medium and low divisions from
            // Constants, while 1 and any other value keep it; a division of 2 would turn 1920 by
            // 1080 into 960 by 540, always set full screen.
            switch (value)
            {
                case 2:
                    width /= Constants.instance.QualityMediumDivision;
                    height /= Constants.instance.QualityMediumDivision;
                    break;
                case 3:
                    width /= Constants.instance.QualityLowDivision;
                    height /= Constants.instance.QualityLowDivision;
                    break;
            }
            Screen.SetResolution((int)width, (int)height, true);
        }
    }

    /// <summary>
    /// Defaults to 0, so the default size must be stored before quality is set, or the resolution
    /// requested is 0 by 0.
    /// </summary>
    public static int defaultWidth
    {
        get { return CommonUtil.GetInt("Options/DefaultWidth", 0); }
        set
        {
            CommonUtil.SetInt("Options/DefaultWidth", value);
        }
    }

    public static int defaultHeight
    {
        get { return CommonUtil.GetInt("Options/DefaultHeight", 0); }
        set
        {
            CommonUtil.SetInt("Options/DefaultHeight", value);
        }
    }

    public static bool hitEffect
    {
        get { return CommonUtil.GetInt("Options/HitEffect", 1) == 0 ? false : true; }
        set { CommonUtil.SetInt("Options/HitEffect", value ? 1 : 0); }
    }

    /// <summary>
    /// ボリュームの値を設定する
    /// </summary>
    /// <param name="volume">ボリューム</param>
    /// <param name="isBgm">BGMボリュームならtrue</param>
    public static void SetVolume(float volume, bool isBgm)
    {
        if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist() != null) {
            System.Collections.Generic.List<AudioController> controllers = AudioController.GetAllAudioControllers();
            for(int i = 0; i < controllers.Count; i++) {
                AudioController controller = controllers[i];
                for (int j = 0; j < controller.AudioCategories.Length; ++j) {
                    // Categories whose name contains BGM get the music volume; all others get the
                    // sound volume.
                    if (controller.AudioCategories[j].Name.Contains("BGM") == isBgm) {
                        controller.AudioCategories[j].Volume = volume;
                    }
                }
            }
        }
        // Saved even when no controller is present, which also updates the matching enable flag.
        if (isBgm)
        {
            Options.bgmVolume = volume;
        }
        else
        {
            Options.soundVolume = volume;
        }
    }


    /// <summary>
    /// 設定を反映する
    /// </summary>
    public static void Apply()
    {
        if (SingletonMonoBehaviour<AudioController>.DoesInstanceExist() != null)
        {
            SingletonMonoBehaviour<AudioController>.Instance.musicEnabled = Options.bgm;
            SingletonMonoBehaviour<AudioController>.Instance.DisableAudio = !Options.sound;
        }
    }

    void Start()
    {
        Apply();
    }
}
