/*
 * Drives the main menu and in-game UI. Start finds panels and texts by tag, restores saved
 * settings from PlayerPrefs and GameManager, hides the panels, and starts the fade, sound-enable
 * and selection-check coroutines. Each option is kept as an index into parallel arrays; GoNext and
 * GoPrev step that index with wraparound by option key, and Select* methods push the value to
 * GameManager and relabel the text. Locale changes are applied asynchronously and relabel the
 * localized option texts. When mainMenu is true, player, input, event and pause lookups are
 * skipped, so the methods that use them only work in game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using UnityEngine.Localization.Settings;
using System;
using UnityEngine.EventSystems;
using FMODUnity;

public class UI : MonoBehaviour
{
    //Changing options
    int[] width = new int[] { 640, 1280, 1920, 2560, 3840};
    /// <summary>
    /// Paired by index with width and the resolutions labels: index 2 is 1920 by 1080, labelled
    /// "1920 x 1080".
    /// </summary>
    int[] height = new int[] { 480, 720, 1080, 1440, 2160};
    /// <summary>
    /// The keys GoNext and GoPrev compare against; positions 0 to 4 select resolution, language,
    /// subtitles, framerate and fullscreen.
    /// </summary>
    string[] opciones = new string[] {"resolution", "language", "subtitles", "framerate", "fullscreen" };

    string[] resolutions = new string[] {"640 x 480", "1280 x 720", "1920 x 1080", "2560 x 1440", "3840 x 2160" };
    /// <summary>
    /// The same index labels languageText and picks AvailableLocales.Locales[id] in SetLocale, so
    /// this order must match the locale list.
    /// </summary>
    string[] languages = new string[] { "Español", "English"};
    
    /// <summary>
    /// Index 0 means off and 1 means on, as turned into a bool by Convert.ToBoolean in
    /// SelectSubtitles.
    /// </summary>
    string[] subtitlesEsp = new string[] { "No", "Sí"};
    string[] subtitlesEng = new string[] { "No", "Yes"};

    int[] framerate = new int[] { 30, 60, 75, 90, 120, 144, 160, 165, 170, 180, 240, 360 };

    /// <summary>
    /// Index 0 is windowed and 1 is fullscreen; the Spanish and English arrays must stay the same
    /// length.
    /// </summary>
    string[] fullscreenOptEsp = new string[] { "Ventana", "Completa" };
    string[] fullscreenOptEng = new string[] { "Windowed", "Full" };

    //UI Containers
    private GameObject uiContainer;
    private GameObject uiGame;
    private GameObject panelPause;
    private GameObject panelSettings;
    private GameObject panelCarrete;
    private GameObject panelQuitar;

    //Fadein
    private Image fadeOutImage;
    private Color colorFade;

    //Sound
    private Slider masterSlider;

    //Mouse
    private Slider sensitivitySlider;
   
    //Input
    private InputManager inputManager;

    //Message text
    private TextMeshProUGUI uiMessage;

    //Subs text
    private TextMeshProUGUI uiSubs;

    //Player
    private PlayerBehaviour playerBehaviour;

    //Selector
    public Button lastSelected;

    public EventSystem eventSystem;

    //Locale Setting
    bool active = false;
    private EventSystem eSystem;

    //Game Settings
    GameManager gameManager;

    //Events
    EventManager eventManager;

    //Resolution
    TextMeshProUGUI resolutionText;
    /// <summary>
    /// currentRes, currentLang, currentSubs, currentFrame and currentFullscreen index the option
    /// arrays above and are kept in range by the GoNext and GoPrev wraparound.
    /// </summary>
    int currentRes;

    //Language
    TextMeshProUGUI languageText;
    int currentLang;

    //Subtitles
    TextMeshProUGUI subtitlesText;
    int currentSubs;

    //Framerate
    TextMeshProUGUI framerateText;
    int currentFrame;

    //Fullscreen
    TextMeshProUGUI fullscreenText;
    int currentFullscreen;

    //Checks if it's the main menu
    public bool mainMenu;

    // Bool to fadein automatically

    private bool fading;

    /// <summary>
    /// SonidoSeleccion stays silent until ActivateSoundUI sets this, 0.5 s after Start.
    /// </summary>
    private bool canMakeSound;

    // Start is called before the first frame update
    void Start()
    {
        //Assignes UI containers
        uiContainer = GameObject.FindGameObjectWithTag("UIcontainer");
        uiGame = GameObject.FindGameObjectWithTag("UIgame");
        panelSettings = GameObject.FindGameObjectWithTag("PanelSettings");
        panelCarrete = GameObject.FindGameObjectWithTag("PanelCarrete");
        panelQuitar = GameObject.FindGameObjectWithTag("PanelQuitar");

        //Assignes Fade out to Image
        fadeOutImage = GameObject.FindGameObjectWithTag("FadeOut").GetComponent<Image>();

        //Assignes sensitivity slider
        sensitivitySlider = GameObject.FindGameObjectWithTag("SensitivitySlider").GetComponent<Slider>();

        //Assigns Game Manager
        gameManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<GameManager>();

        //Assigns text gameobjects
        resolutionText = GameObject.FindGameObjectWithTag("ResDropdown").GetComponent<TextMeshProUGUI>();
        languageText = GameObject.FindGameObjectWithTag("LangDropdown").GetComponent<TextMeshProUGUI>();
        subtitlesText = GameObject.FindGameObjectWithTag("SubsDropdown").GetComponent<TextMeshProUGUI>();
        framerateText = GameObject.FindGameObjectWithTag("FrameDropdown").GetComponent<TextMeshProUGUI>();
        fullscreenText = GameObject.FindGameObjectWithTag("FullDropdown").GetComponent<TextMeshProUGUI>();

        uiSubs = GameObject.FindGameObjectWithTag("Text_Subs").GetComponent<TextMeshProUGUI>();
        uiMessage = GameObject.FindGameObjectWithTag("Text_Interaction").GetComponent<TextMeshProUGUI>();

        //Disables setting panel
        active = false;
        // FindGameObjectWithTag only finds active objects, so panels are looked up first and
        // hidden afterwards.
        panelSettings.SetActive(false);

        if (!mainMenu)
        {
            //Assignes input
            inputManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<InputManager>();

            playerBehaviour = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();

            //Assignes game panels
            panelPause = GameObject.FindGameObjectWithTag("PanelPause");

            //Assigns Event in game

            eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        }       

        //Checks preferences
        SetsPlayerPrefs();

        //Disables for the instant the parent of ui panels
        if (!mainMenu)
        {
            // These are hidden only after every tag lookup, including those in SetsPlayerPrefs,
            // has run.
            panelPause.SetActive(false);
            panelCarrete.SetActive(false);
            panelQuitar.SetActive(false);
            uiContainer.SetActive(false);
        }
        

        //Assigns fade color
        colorFade = fadeOutImage.color;

        //Inits not fading yet
        fading = false;

        //Inits not sound allowed automatically
        canMakeSound = false;

        //Calls Fade in
        StartCoroutine(StartFadeIn());

        //Calls activate sound
        StartCoroutine(ActivateSoundUI());

        //Chekcs selected
        StartCoroutine(CheckSelected());
    }

    /// <summary>
    /// Locale is applied first, though only asynchronously, and sensitivity defaults to 2 and is
    /// saved when no value is stored. Resolution and framerate labels are set by matching
    /// GameManager values against the tables. For example, height 1080 gives index 2; a value that
    /// is not in a table leaves that label unchanged. The subtitle setting is also pushed back into
    /// GameManager.
    /// </summary>
    void SetsPlayerPrefs()
    {
        //Gets player prefs and sets menu to last selected

        if(PlayerPrefs.HasKey("locale"))
        {
            // ChangeLocale also rewrites the same saved value.
            ChangeLocale(GetLocale());
        }

        if(PlayerPrefs.HasKey("sensitivity"))
        {
            GetSensitivity();
        }
        else
        {
            sensitivitySlider.value = 2;
            SaveSensitivitySettings();
        }

        // Only the height is matched, so a stored width is not checked against the label.
        int h = gameManager.GetResolutionHeight();

        for(int i = 0; i < height.Length; i++)
        {
            if (h == height[i])
            {
                SetResolutionUI(i);
            }
        }

        int f = gameManager.GetFramerate();

        for (int i = 0; i < framerate.Length; i++)
        {
            if (f == framerate[i])
            {
                SetFramerateUI(i);
            }
        }

        currentFullscreen = gameManager.GetFullScreen() ? 1 : 0;
        FullScreenText();

        SelectSubtitles(gameManager.GetSubtitles() ? 1 : 0);
    }

   public void PauseGame()
    {
        uiContainer.SetActive(true);
        panelPause.SetActive(true);
    }

    public void ResumeGame()
    {
        uiContainer.SetActive(false);
        panelPause.SetActive(false);
    }

    /// <summary>
    /// Hands resume control to InputManager instead of hiding the panels directly.
    /// </summary>
    public void ResumeUI()
    {
        inputManager.Resume();
    }

    /// <summary>
    /// Calls made while a previous SetLocale is still pending are ignored. Otherwise the choice is
    /// saved at once, before the locale is actually switched.
    /// </summary>
    public void ChangeLocale(int id)
    {
        if (active)
        {
            return;
        }

        currentLang = id;

        StartCoroutine(SetLocale(id));

        SavePreferences(id);
        languageText.text = languages[id];
    }

    /// <summary>
    /// Waits for localization to initialize, then switches the locale and relabels the fullscreen
    /// and subtitle texts, which pick their strings by locale. The active flag blocks overlapping
    /// calls until this finishes.
    /// </summary>
    IEnumerator SetLocale(int _localeID)
    {
        active = true;
        yield return LocalizationSettings.InitializationOperation;
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.Locales[_localeID];
        FullScreenText();
        SelectSubtitles(currentSubs);
        active = false;
    }

    void SavePreferences(int lang)
    {
        PlayerPrefs.SetInt("locale", lang);
    }

    int GetLocale()
    {
        return PlayerPrefs.GetInt("locale");
    }

    public void SaveSensitivitySettings()
    {
        PlayerPrefs.SetFloat("sensitivity", sensitivitySlider.value);

        if (!mainMenu)
        {
            playerBehaviour.sensitivy = sensitivitySlider.value;
        }
    }

    void GetSensitivity()
    {
        sensitivitySlider.value = PlayerPrefs.GetFloat("sensitivity");

        if (!mainMenu)
        {
            playerBehaviour.sensitivy = sensitivitySlider.value;
        }
    }

    /// <summary>
    /// There is one shared text field, so each call replaces the previous message, and passing
    /// false clears it whatever message is given.
    /// </summary>
    public void ShowMessage(string message, bool show)
    {
        if (show == false)
        {
            uiMessage.text = null;
            return;
        }
        else
        {
            uiMessage.text = message;
        }
    }

    public void ShowSubs(string message, bool show)
    {
        if (show == false)
        {
            uiSubs.text = null;
            return;
        }
        else
        {
            uiSubs.text = message;
        }
    }

    void SetSelected(GameObject gObj)
    {
        eSystem.SetSelectedGameObject(gObj);
    }

    /// <summary>
    /// i must be 0 to 4, since it indexes both the width and height tables.
    /// </summary>
    public void SelectResolution(int i)
    {
       

        gameManager.SetResolution(width[i], height[i]);

        SetResolutionUI(i);
    }

    public void SetResolutionUI(int i)
    {
        currentRes = i;
        resolutionText.text = resolutions[currentRes];
    }

    /// <summary>
    /// The label is chosen by locale, and Convert.ToBoolean maps 0 to false and any other index to
    /// true before it reaches GameManager.
    /// </summary>
    void SelectSubtitles(int i)
    {
        currentSubs = i;

        if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            subtitlesText.text = subtitlesEsp[currentSubs];
        }
        else
        {
            subtitlesText.text = subtitlesEng[currentSubs];
        }

        bool sub = System.Convert.ToBoolean(currentSubs);

        gameManager.SetSubtitles(sub);
    }

    public void SelectFramerate(int i)
    {
        currentFrame = i;
        gameManager.SetFramerate(framerate[currentFrame]);

        SetFramerateUI(i);
    }

    public void SetFramerateUI(int i)
    {
        currentFrame = i;
        framerateText.text = framerate[i].ToString();
    }

    /// <summary>
    /// This does not flip the value itself; it applies whatever currentFullscreen the caller
    /// already set.
    /// </summary>
    public void ToggleFullscreen()
    {
        SetFullscreen();
        FullScreenText();
    }

    void FullScreenText()
    {
        if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            fullscreenText.text = fullscreenOptEsp[currentFullscreen];
        }
        else
        {
            fullscreenText.text = fullscreenOptEng[currentFullscreen];
        }
    }

    void SetFullscreen()
    {
        bool fullscreen = System.Convert.ToBoolean(currentFullscreen);

        gameManager.SetFullScreen(fullscreen);
    }

    public void RemoveReel()
    {
        eventManager.Ending_7();
        playerBehaviour.TakeOutCarrete();
    }

    /// <summary>
    /// Shows g if it is hidden and hides it if it is shown.
    /// </summary>
    public void RemoveReelButton(GameObject g)
    {

        if(g.activeSelf)
        {
            g.SetActive(false);
        }
        else
        {
            g.SetActive(true);
        }
    }


    public void StartFadeOut()
    {
        StartCoroutine(FadeOut());
        Debug.Log("Fading");
    }

    /// <summary>
    /// If nothing called CallFadeIn within 15 s, the fade-in starts on its own.
    /// </summary>
    IEnumerator StartFadeIn()
    {
        yield return new WaitForSeconds(15);

        if(!fading)
        {
            CallFadeIn();
        }
        else
        {
            yield break;
        }
    }

    public void CallFadeIn()
    {
        StartCoroutine(FadeIn());
        fading = true;
    }

    /// <summary>
    /// Lowers alpha by 0.03 every 0.1 s by restarting itself. From alpha 1 it takes 34 steps, about
    /// 3.4 s, to reach 0 or below. It shares colorFade with FadeOut, so both move the same alpha
    /// value.
    /// </summary>
    IEnumerator FadeIn()
    {
        if(colorFade.a <= 0)
        {
            yield break;
        }
        else
        {
            colorFade.a -= 0.03f;

            fadeOutImage.color = colorFade;

            yield return new WaitForSeconds(0.1f);

            StartCoroutine(FadeIn());
        }
    }

    /// <summary>
    /// Raises alpha by 0.03 every 0.03 s, so going from 0 to 1 takes 34 steps, about 1 s.
    /// </summary>
    IEnumerator FadeOut()
    {
        if (colorFade.a >= 1)
        {
            yield break;
        }
        else
        {
            colorFade.a += 0.03f;

            fadeOutImage.color = colorFade;

            yield return new WaitForSeconds(0.03f);

            StartCoroutine(FadeOut());
        }
    }

    /// <summary>
    /// Each block advances one option with wraparound. For example, currentFrame 11 (360) becomes 0
    /// (30).
    /// </summary>
    public void GoNext(string opcion)
    {
        if (opcion == opciones[0])
        {
            currentRes++;

            if (currentRes >= resolutions.Length)
            {
                currentRes = 0;
            }

            SelectResolution(currentRes);
        }

        if (opcion == opciones[1])
        {
            currentLang++;

            if (currentLang >= languages.Length)
            {
                currentLang = 0;
            }
            ChangeLocale(currentLang);
        }

        if (opcion == opciones[2])
        {
            currentSubs++;

            if (currentSubs >= subtitlesEng.Length)
            {
                currentSubs = 0;
            }

            SelectSubtitles(currentSubs);
        }

        if (opcion == opciones[3])
        {
            currentFrame++;

            if (currentFrame >= framerate.Length)
            {
                currentFrame = 0;
            }
            SelectFramerate(currentFrame);
        }

        // The index is advanced here, and ToggleFullscreen then applies and relabels it.
        if (opcion == opciones[4])
        {
            currentFullscreen ++;

            if (currentFullscreen >= fullscreenOptEng.Length)
            {
                currentFullscreen = 0;
            }

            Debug.Log(System.Convert.ToBoolean(currentFullscreen));

            ToggleFullscreen();
        }
    }

    /// <summary>
    /// Mirrors GoNext, wrapping below 0 to the last index; for example, resolution 0 goes to 4
    /// (3840 x 2160).
    /// </summary>
    public void GoPrev(string opcion)
    {
        if (opcion == opciones[0])
        {
            currentRes--;

            if (currentRes < 0)
            {
                currentRes = resolutions.Length - 1;
            }
            SelectResolution(currentRes);
        }

        if (opcion == opciones[1])
        {
            currentLang--;

            if (currentLang < 0)
            {
                currentLang = languages.Length - 1;
            }
            ChangeLocale(currentLang);
        }

        if (opcion == opciones[2])
        {
            currentSubs--;

            if (currentSubs < 0)
            {
                currentSubs = subtitlesEng.Length - 1;
            }

            SelectSubtitles(currentSubs);
        }

        if (opcion == opciones[3])
        {
            currentFrame--;

            if (currentFrame < 0)
            {
                currentFrame = framerate.Length - 1;
            }
            SelectFramerate(currentFrame);
        }

        if (opcion == opciones[4])
        {
            currentFullscreen --;

            if (currentFullscreen < 0)
            {
                currentFullscreen = fullscreenOptEng.Length - 1;
            }

            Debug.Log(System.Convert.ToBoolean(currentFullscreen));

            ToggleFullscreen();
        }
    }

    public void ChangeScene(int i)
    {
        gameManager.ChangeScene(i);
    }

    public void CloseGame()
    {
        gameManager.CloseGame();
    }

    public void SonidoAceptar()
    {
        RuntimeManager.PlayOneShot("event:/UI/Inicio",
                        transform.position);
    }

    public void SonidoCancelar()
    {
        RuntimeManager.PlayOneShot("event:/UI/Cancelar",
                        transform.position);
    }

    public void SonidoSeleccion()
    {
        if (canMakeSound)
        {
            RuntimeManager.PlayOneShot("event:/UI/Click",
                transform.position);
        }
    }

    private IEnumerator ActivateSoundUI()
    {
        yield return new WaitForSeconds(0.5f);
        canMakeSound = true;
    }

    /// <summary>
    /// Every 0.5 s, for as long as this component runs, it restores lastSelected when nothing is
    /// selected, then restarts itself.
    /// </summary>
    IEnumerator CheckSelected()
    {
        // If nothing is selected, select last button
        yield return new WaitForSeconds(0.5f);
        GetLastSelected();
        Debug.Log(eventSystem.currentSelectedGameObject);
        StartCoroutine(CheckSelected());
    }

    public void LastSelected(Button b)
    {
        lastSelected = b;
    }

    /// <summary>
    /// Requires lastSelected to be assigned whenever selection is empty.
    /// </summary>
    public void GetLastSelected()
    {
        if(eventSystem.currentSelectedGameObject == null)
        {
            eventSystem.SetSelectedGameObject(lastSelected.gameObject);
        }
    }
}
