/*
 * Plays the run music on its own AudioSource parented to the main camera. When the first clip
 * ends, it switches once to the looping MusicInRunLoop clip. It is disabled when music is off and
 * stops permanently on player death.
 */
using UnityEngine;

public class SpeedMusic : MonoBehaviour
{
    public static SpeedMusic instance { get; private set; }

    public AudioSource audioSource;

    private bool isLoopedTrack;
    private bool isDead;

    void Awake()
    {
        // Each awake instance overwrites this, so the most recent one is exposed.
        instance = this;
        audioSource = GetComponent<AudioSource>();

        if (SettingsManager.GetSettingValue(SettingsManager.SETTINGS.musicEnabled) == "0")
        {
            audioSource.Stop();
            enabled = false;

            return;
        }

        audioSource.Play();

        transform.SetParent(Camera.main.transform);

        Player.Contollers.state.onStateChange += (state) =>
        {
            if (state == PlayerState.Die)
            {
                audioSource.Stop();
                isDead = true;
            }
        };
    }

    void Update () 
    {
        if (Player.Contollers.level.isPause)
            return;

        if (isDead)
            return;

        // isLoopedTrack ensures the swap happens only once, and Update returns early while paused
        // so a paused track is not mistaken for finished.
        if (!isLoopedTrack && !audioSource.isPlaying) 
        {
            isLoopedTrack = true;

            audioSource.clip = AudioManager.instance.GetClip(AudioClips.MusicInRunLoop);
            audioSource.Play();
            audioSource.loop = true;
        }
	}
}
