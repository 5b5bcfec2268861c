/*
 * Central player for sounds and music. Clips are looked up by AudioClips value in the serialized
 * clips list. Each one-shot sound gets a fresh copy of audioObject at the camera, the run sound
 * reuses one lazily created source, and music plays on this object's own AudioSource.
 * PlayLevelMusic starts the run track without looping, and Update swaps in the looping track once
 * that track ends. The sound and music settings are checked on each play call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PFExtensions;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity saves enum fields as their integer value, so inserting or reordering members here shifts
/// the clipName values already saved in the clips list.
/// </summary>
public enum AudioClips
{
    Walk,
    Run,
    ExplorationFlock,
    Landing,
    NewSpawn,
    HitObstacles,
    ObtainItems,
    Boost,
    Magnet,
    Shield,
    ShieldBreak,
    Rocket,
    FlyingButterflies,
    Alert,
    MusicInMenu,
    MusicInRun,
    MusicInRunLoop,
    MusicInFinish,
    HuntFlock,
    UI,
    Swap,
    JumpBoost,
    StartRun,
    Poednal,
    RocketExplode,
    DieBasis,
    BoxOpen,
    BoxClose,
    Fire,
    Cabage,
    Coin,
    CoinDrop,
    GetMushroom,
    Mug,
    Oatmeal,
    Cucumber,
    Tomato,
    Water,
	SpecialBirdCreating,
	SpecialBirdFly,
	SpecialBirdGrab,
    MenuMusic,
    BankButton,
    ShopButton,
    ShopBuy,
    OpenLocation,
    RamBubble,
    PauseWindow,
    FailWindow,
    ChangeWindow,
    ButtonClick,
    Jump,
    Dodge,
    Crash,
    PitFall,
    Bucket,
    Chicken,
    Duck,
    Farmer,
    House,
    Leaves,
    Pig,
    Stone,
    Wood,
    Tractor
}
public class AudioManager : MonoBehaviour 
{
    /// <summary>
    /// Only the first AudioManager to wake sets this; later ones leave it unchanged.
    /// </summary>
    public static AudioManager instance;

    [SerializeField]
    GameObject audioObject;
    [SerializeField]
    List<AudioManagerClip> clips;

    /// <summary>
    /// This object's own AudioSource, fetched on the first PlayMusic(clip) call; the other music
    /// methods check it for null until then.
    /// </summary>
    AudioSource musicSource;
    AudioSource runSource;

    private void Awake()
    {
        if (instance == null)
            instance = this;
    }

    private void Update()
    {
        if (SceneManager.instance.scene != Scenes.LevelScene)
            return;

        if (Player.Contollers.level == null || Player.Contollers.level.isPause)
            return;

        if (Player.Contollers.state == null || Player.Contollers.state.currentState == PlayerState.Die)
            return;

        // Only a track that is not looping and has finished triggers the swap, such as the
        // MusicInRun track from PlayLevelMusic. PlayMusic then sets loop to true, so the swap does
        // not fire again, even when music is disabled and PlayMusic only pauses.
        if (musicSource != null && !musicSource.loop && musicSource.isPlaying == false)
        {
            PlayMusic(AudioClips.MusicInRunLoop);
        }
    }

    public void PlaySound(AudioClips clipName, bool isLoop = false)
    {
        if (!SettingsManager.IsSoundEnable()) return;  
        // A new object is made on each call, and no reference to it is kept here, so this class
        // cannot later stop a looped sound started this way.
        GameObject obj = Instantiate(audioObject, Camera.main.transform.position, Quaternion.identity) as GameObject;
        var audioSourceComp = obj.GetComponent<AudioSource>();
        audioSourceComp.clip = GetClip(clipName);
        audioSourceComp.loop = isLoop;
        
        audioSourceComp.Play();
    }

    public void PlayRun()
    {
        if (!SettingsManager.IsSoundEnable()) return;
        if (runSource == null)
            runSource = ((GameObject)Instantiate(audioObject, Camera.main.transform.position, Quaternion.identity)).GetComponent<AudioSource>();

        runSource.clip = GetClip(AudioClips.Run);
        runSource.loop = true;
        runSource.Play();
    }

    public void StopRun()
    {
        if (runSource != null)
            runSource.Pause();
    }

    public void PlayMusic(AudioClips clipName, bool isLoop = true)
    {
        if (musicSource == null)
            musicSource = this.GetComponent<AudioSource>();

        // The clip and loop are set before the setting check, so a later parameterless PlayMusic
        // call resumes this clip.
        musicSource.clip = GetClip(clipName);
        musicSource.loop = isLoop;

        if (!SettingsManager.IsMusicEnable())
        {
            musicSource.Pause();
            return;
        }

        musicSource.Play();
    }

    public void PlayMusic()
    {
        if (!SettingsManager.IsMusicEnable()) return;

        if (musicSource != null)
            musicSource.Play();
    }

    public void StopMusic()
    {
        if(musicSource != null)
        musicSource.Pause();
    }

    public AudioClip GetClip(AudioClips clipName)
    {
        // A linear search in which the first entry with a matching clipName wins; GetRandomElement
        // then picks from that entry's array. A name with no entry returns null.
        for(int i = 0; i<clips.Count; i++)
        {
            if(clips[i].clipName == clipName)
            {
                return clips[i].audioClip.GetRandomElement();
            }
        }
        return null;
    }

    public void PlayLevelMusic()
    {
        PlayMusic(AudioClips.MusicInRun, false);
       
        // The handler stops the music rather than pausing it on death, and Update stops swapping
        // tracks once the state is Die.
        Player.Contollers.state.onStateChange += (state) =>
        {
            if (state == PlayerState.Die)
            {
                musicSource.Stop();
            }
        };
    }

}

[Serializable]
class AudioManagerClip
{
    [SerializeField]
    public AudioClips clipName;

    [SerializeField]
    public AudioClip[] audioClip;
}
