using UnityEngine;

public class Audio : MonoBehaviour
{
    /// <summary>
    /// Needs at least four entries. Index 0 shows when music is audible and 1 when it is muted; 2
    /// and 3 do the same for sound.
    /// </summary>
    public GameObject[] audio_buttons;
    public AudioClip clip;
    private AudioSource _musicAudioSource;
    private bool _musicAudioSourcePaused;

    void Start()
    {


    }

    void Awake() //Метод вызывается даже когда сам компонент не активен. 
    { //Т.е тоесть когда уже загружен объект на сцену но компонент не был еще запущен.
        // The null check stops a second AudioSource from being added when one already exists.
        if (_musicAudioSource == null) //Если нету аудиософейса 
        {
            _musicAudioSource = gameObject.AddComponent<AudioSource>();
            _musicAudioSource.loop = true;
            _musicAudioSource.clip = clip;
        }

        // Play is called only when the source is idle, so a running loop is not restarted.
        if (!_musicAudioSource.isPlaying) _musicAudioSource.Play();
        GetAudio();
    }

    void OnApplicationPause(bool pauseStatus)
    {//Когда Игра запущюна и сворачивается, появляется окно сообщения и т.д. 
     //Когда игра запущенна пауза должна быть true

        if ((pauseStatus == true) && (_musicAudioSource.isPlaying == true))
        {
            _musicAudioSource.Pause();//Делаем паузу аудиоисточнику
            _musicAudioSourcePaused = true;//Говорим что музыка приостановленна 
        }

        if ((pauseStatus == false))
        {//Когда Игра запущюна и она не на паузе
            if (_musicAudioSource == null)
            {
                _musicAudioSource = gameObject.AddComponent<AudioSource>();
                _musicAudioSource.loop = true;
                _musicAudioSource.clip = clip;
            }

            if (_musicAudioSourcePaused == true)
            {
                // UnPause continues from the paused point; the Play below covers the case where
                // nothing was paused.
                _musicAudioSource.UnPause();
                _musicAudioSourcePaused = false;
            }
            if (!_musicAudioSource.isPlaying) _musicAudioSource.Play();
            GetAudio();
        }
    }

    private void GetAudio()
    {
        // Uses the first AudioSource on this object. On first run the defaults are 0.6 for music
        // and 1 for sound.
        GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("music_volume", 0.6f);

        NGUITools.soundVolume = PlayerPrefs.GetFloat("sound_volume", 1);

        // The exact comparison with 0 matches the literal 0 that OffMusic and OffSound store. Only
        // one button of each pair is activated; the other keeps its scene state.
        if (PlayerPrefs.GetFloat("music_volume", 0.6f) == 0)
            audio_buttons[1].SetActive(true);
        else
            audio_buttons[0].SetActive(true);

        if (PlayerPrefs.GetFloat("sound_volume", 1) == 0)
            audio_buttons[3].SetActive(true);
        else
            audio_buttons[2].SetActive(true);
    }

    public void OnMusic()
    {
        // 0.6 matches the default that GetAudio reads, so toggling back on restores the first-run
        // volume.
        GetComponent<AudioSource>().volume = 0.6f;
        PlayerPrefs.SetFloat("music_volume", 0.6f);
    }

    public void OffMusic()
    {
        GetComponent<AudioSource>().volume = 0.0f;
        PlayerPrefs.SetFloat("music_volume", 0);
    }

    public void OnSound()
    {
        NGUITools.soundVolume = 1.0f;
        PlayerPrefs.SetFloat("sound_volume", 1);
    }

    public void OffSound()
    {
        NGUITools.soundVolume = 0.0f;
        PlayerPrefs.SetFloat("sound_volume", 0);
    }
}
