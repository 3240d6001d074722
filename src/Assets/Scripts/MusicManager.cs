/*
 * Plays background music tracks on this object's AudioSource, following the player's music switch
 * and volume from PlayerPrefsManager. init must run before playMusic or stopMusic, since it sets
 * the prefs manager and the source. playMusic cancels any fade, swaps the clip and plays it;
 * stopMusic stops at once or starts the fadeoutMusic coroutine. PV_PlayingMusic records the
 * requested track so a repeated request does not restart it.
 */
using UnityEngine;
using System.Collections;

public class MusicManager : MonoBehaviour {

    public AudioClip GI_MusicTutorial;
    public AudioClip GI_MusicGameNormal;
    public AudioClip GI_MusicGameSad;
    public AudioClip GI_MusicGameChase;
    private PlayerPrefsManager PV_PlayerPrefsMan;
    private AudioSource PV_AudioSource;
    private MUSIC_TYPE PV_PlayingMusic;

    void Start () {
    }

    public void init(PlayerPrefsManager prefman)
    {
        PV_PlayerPrefsMan = prefman;
        PV_AudioSource = gameObject.GetComponent<AudioSource>();
        PV_PlayingMusic = MUSIC_TYPE.NONE;
    }
	
    public void playMusic(MUSIC_TYPE type)
    {
        // ignore if prefs is false
        if (!PV_PlayerPrefsMan.GL_AudioBgmSwitch)
            return;

        // ignore if same music is playing
        if (type == PV_PlayingMusic)
            return;

        // stop music immidiately if other music is playing (or fading out)
        StopCoroutine("fadeoutMusic");
        // Playback is cut so the new clip starts cleanly, even if a fade was under way.
        if (PV_AudioSource.isPlaying)
            PV_AudioSource.Stop();

        // decide playing music
        switch (type)
        {
            case MUSIC_TYPE.TUTORIAL:
                PV_AudioSource.clip = GI_MusicTutorial;
                break;

            case MUSIC_TYPE.GAME_NORMAL:
                PV_AudioSource.clip = GI_MusicGameNormal;
                break;

            case MUSIC_TYPE.GAME_SAD:
                PV_AudioSource.clip = GI_MusicGameSad;
                break;

            // Any other type, CHASE included, uses the chase clip.
            default:
                PV_AudioSource.clip = GI_MusicGameChase;
                break;
        }

        // set volume
        PV_AudioSource.volume = PV_PlayerPrefsMan.GL_AudioBgmVolume;
        // The volume has just been reset from prefs, so a track that follows a fade-out does not
        // start silent.
        PV_AudioSource.Play();
        PV_PlayingMusic = type;
    }

    public void stopMusic(bool fadeflag)
    {
        // Cleared even when nothing is playing, so the next playMusic call for any track goes
        // through.
        PV_PlayingMusic = MUSIC_TYPE.NONE;

        // ignore if nothing to play
        if (!PV_AudioSource.isPlaying)
            return;

        // stop soon if not wished fadeout
        if (!fadeflag)
        {
            PV_AudioSource.Stop();
            return;
        }

        // fadeout
        StartCoroutine("fadeoutMusic");
    }

    private IEnumerator fadeoutMusic()
    {
        float vol = PV_PlayerPrefsMan.GL_AudioBgmVolume;
        // Lowers the volume by 0.05 each frame, whatever the frame time; for example a volume of
        // 0.5 takes about 11 frames.
        while (vol >= 0) {
            PV_AudioSource.volume = vol;
            yield return null;
            vol -= 0.05f;
        }

        // Forces exact silence, since the last volume set in the loop can be a small positive
        // value.
        PV_AudioSource.volume = 0;
        yield return new WaitForSeconds(0.01f);
        PV_AudioSource.Stop();
    }
}
