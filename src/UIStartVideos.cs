/*
 * Runs the main menu background and the intro. After ManualStart it fades a black overlay away,
 * plays a randomly chosen menu clip every ten seconds, and shows one Text per ending recorded in
 * PlayerPrefs. PlayIntroVideo fades to black, switches to the intro clip and its FMOD event, fades
 * back in, and loads scene 2 when the intro ends or is skipped. Skipping takes two presses: the
 * first shows a prompt for four seconds, and an Interact press within that window fades out and
 * loads the game.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class UIStartVideos : MonoBehaviour
{
    public VideoClip[] clip;
    public VideoClip intro;
    private VideoPlayer vPlayer;
    private EventManager eventManager;
    public RawImage raw;
    public RawImage introRaw;
    public Texture texture;
    private FMODUnity.StudioEventEmitter eventEmitter;
    private UI ui;

    LogoIntro logoIntro;
    private int toPlay;
    /// <summary>
    /// Element i is shown when PlayerPrefs "Ending_{i+1}" equals 1; GetInt returns 0 for a missing
    /// key, so unseen endings stay hidden.
    /// </summary>
    public Text[] letras = new Text[11]; 

    public Image fadeOutImage;
    private Color colorFade;
    /// <summary>
    /// Set once the intro starts. It turns on the skip input in Update and ends the PlayNext chain.
    /// </summary>
    private bool isIntro;
    private bool fadingOut;
    public FMODUnity.EventReference eventReference;

    /// <summary>
    /// True during the four-second prompt window; it also halts FadeIn.
    /// </summary>
    private bool interacted;

    public void ManualStart()
    {
        Debug.Log("Starting");
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();

        ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UI>();

        isIntro = false;
        interacted = false;
        fadingOut = false;

        colorFade = fadeOutImage.color;
        StartCoroutine(FadeIn());
        vPlayer = GetComponent<VideoPlayer>();
        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();
        

        // Random.Range with int bounds excludes the upper bound, so any index is valid, but the
        // array must hold at least one clip.
        toPlay = Random.Range(0, clip.Length);
        vPlayer.clip = clip[toPlay];
        raw.texture = texture;
        vPlayer.Play();

        for (int i = 0; i < letras.Length; i++)
        {
            if(PlayerPrefs.GetInt("Ending_"+ (i+1)) == 1)
            {
                letras[i].gameObject.SetActive(true);
            }
            else
            {
                letras[i].gameObject.SetActive(false);
            }
        }

        StartCoroutine(Enable());
        StartCoroutine(PlayNext());

        Debug.Log("Finish Starting");
        logoIntro = GameObject.FindGameObjectWithTag("LogoScript")?.GetComponent<LogoIntro>();
    }





    // Update is called once per frame
    void Update()
    {
        if(isIntro)
        {
            // The first press may be Interact or a Fire1 release, but only Interact confirms the
            // skip.
            if((Input.GetButtonDown("Interact") && interacted == false) || (Input.GetButtonUp("Fire1") && interacted == false))
            {
                if (UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale == UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale("es"))
                {
                    ui.ShowMessage("Pulsa 'E'/'A' de nuevo para omitir", true);
                }
                else
                {
                    ui.ShowMessage("Press 'E'/'A' again to skip", true);
                }
                interacted = true;
                StartCoroutine(UnshowMessage());
            }
            else if((Input.GetButtonDown("Interact") && interacted == true))
            {
                if (UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale == UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale("es"))
                {
                    ui.ShowMessage("Pulsa 'E'/'A' de nuevo para omitir",false);
                }
                else
                {
                    ui.ShowMessage("Press 'E'/'A' again to skip",false);
                }

                // FadeOut reaches black in about a second, before SkipIntro loads the game two
                // seconds later.
                StartCoroutine(FadeOut());
                StartCoroutine(SkipIntro());
            }



        }

    }
    IEnumerator UnshowMessage()
    {
        yield return new WaitForSeconds(4);
        if (UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale == UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            ui.ShowMessage("Pulsa 'E'/'A' de nuevo para omitir", false);
        }
        else
        {
            ui.ShowMessage("Press 'E'/'A' again to skip", false);
        }
        interacted = false;
    }

    /// <summary>
    /// Picks a different clip every ten seconds. If the roll repeats the current index it moves one
    /// forward, wrapping: with three clips, a current clip of 2 and a roll of 2, the next clip is
    /// 0.
    /// </summary>
    IEnumerator PlayNext()
    {
        yield return new WaitForSeconds(10);
        if(!isIntro)
        {
            int toPlay2 = Random.Range(0, clip.Length);
            if (toPlay2 == toPlay)
            {
                toPlay++;
                if (toPlay >= clip.Length)
                {
                    toPlay = 0;
                }
            }
            else
            {
                toPlay = toPlay2;
            }
            vPlayer.clip = clip[toPlay];
            vPlayer.Play();
            StartCoroutine(PlayNext());
        }
    }

    IEnumerator Enable()
    {
        yield return new WaitForSeconds(0.5f);
        raw.enabled = true;
    }

    /// <summary>
    /// Also stops when a fade out is under way or the skip prompt is showing, so the two fades
    /// never fight over colorFade.
    /// </summary>
    IEnumerator FadeIn()
    {
        Debug.Log("Fading Menu");
        if (colorFade.a <= 0 || fadingOut || interacted)
        {
            Debug.Log("Breaking");
            yield break;
        }
        colorFade.a -= 0.02f;
        fadeOutImage.color = colorFade;
        yield return new WaitForSeconds(0.05f);
        Debug.Log("Fading ELSE");
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Adds 0.03 every 0.03 seconds, about 34 steps, which roughly matches PlayIntro's one-second
    /// wait.
    /// </summary>
    IEnumerator FadeOut()
    {
        if(colorFade.a >= 1)
        {
            yield break;
        }
        colorFade.a += 0.03f;
        fadeOutImage.color = colorFade;
        yield return new WaitForSeconds(0.03f);
        StartCoroutine(FadeOut());
    }

    public void PlayIntroVideo()
    {
        fadingOut = true;
        StartCoroutine(FadeOut());
        StartCoroutine(PlayIntro());
        Debug.Log("PlayIntroVideo");
    }
    IEnumerator PlayIntro()
    {
        yield return new WaitForSeconds(1);
        isIntro = true;
        eventEmitter.Stop();
        if(logoIntro != null)
        {
            logoIntro.StopIntro();
            Destroy(logoIntro.gameObject);
            
        }
        eventEmitter.ChangeEvent(eventReference);
        eventEmitter.Play();
        // Cleared before FadeIn starts, otherwise FadeIn would stop at its first step.
        fadingOut = false;
        introRaw.enabled = true;
        introRaw.texture = texture;
        raw.enabled = false;
        vPlayer.Stop();
        vPlayer.clip = intro;
        vPlayer.Play();
        eventManager.PlayLine(0);

        StartCoroutine(FadeIn());

        StartCoroutine(EndIntro());
    }

    /// <summary>
    /// Checks only once, after 180 seconds; the game loads only if the video has advanced past
    /// frame 0 and has stopped.
    /// </summary>
    IEnumerator EndIntro()
    {
        yield return new WaitForSeconds(180);
        if(vPlayer.frame > 0 && !vPlayer.isPlaying)
        {
            ToGame();
        }
    }

    IEnumerator SkipIntro()
    {
        yield return new WaitForSeconds(2);
        ToGame();
    }
    /// <summary>
    /// Stops the intro music if it is still playing, then loads build index 2.
    /// </summary>
    void ToGame()
    {

        if (eventEmitter.IsPlaying())
        {
            eventEmitter.Stop();
        }
        SceneManager.LoadScene(2);
    }



}
