/*
 * Loads, applies and saves display and subtitle settings through PlayerPrefs, and pauses, resumes
 * or leaves the game. Awake restores each saved setting or applies a default, and because every
 * setter writes its value back, the first run stores those defaults. PauseGame caches all FMOD
 * emitters and stops time, and ResumeGame reverses both using that cached array. ChangeScene
 * pauses every emitter and restores normal time before loading a scene by build index.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using UnityEngine.UI;
using FMODUnity;

public class GameManager : MonoBehaviour
{
  public bool fullscreen;
  private int resWidth;
  private int resHeight;
  private int framerate;
  private bool subtitles;
  public bool isMenu;
  public UIStartVideos uiStart;
  public GameObject visualAdjustments;
  public string[] res;
  public VideoClip clip;
  VideoPlayer vPlayer;
  public RawImage introRaw;
  public Texture texture;
  public FMODUnity.StudioEventEmitter[] studioEventEmitters;
  
    // Start is called before the first frame update
    void Awake()
    {
      // Fullscreen is applied first because SetResolution passes the current fullscreen flag to
      // Screen.SetResolution.
      if(PlayerPrefs.HasKey("fullscreen"))
      {
        fullscreen = Convert.ToBoolean(PlayerPrefs.GetInt("fullscreen"));
        SetFullScreen(fullscreen);
      }else{SetFullScreen(true);}
      
      if(PlayerPrefs.HasKey("resolutionWidth"))
      {
        resWidth = PlayerPrefs.GetInt("resolutionWidth");
        resHeight = PlayerPrefs.GetInt("resolutionHeight");
        SetResolution(resWidth, resHeight);
      }else{SetResolution(Screen.width, Screen.height);}

      if(PlayerPrefs.HasKey("framerate"))
      {
        framerate = PlayerPrefs.GetInt("framerate");
        SetFramerate(framerate);
        string s = Screen.currentResolution.ToString();
        res = s.Split(' ');
      }else{SetFramerate(CreateFramerate());}

       // Without a saved choice, subtitles default to off when the locale is "es" and to on for
       // any other locale.
       if(PlayerPrefs.HasKey("subtitles"))
       {
         Debug.Log(subtitles);
         subtitles = Convert.ToBoolean(PlayerPrefs.GetInt("subtitles"));
         SetSubtitles(subtitles);
       }else
       {
          if(LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
          {
            SetSubtitles(false);
          }else{SetSubtitles(true);}
       }
    }

    void Start()
    {
      visualAdjustments.SetActive(true);
      if(isMenu)
      {
      uiStart.ManualStart();
      }
    }

    #region Screen Control
    public void SetResolution(int width, int height)
    {
      resWidth = width;
      resHeight = height;
      Screen.SetResolution(resWidth, resHeight, fullscreen);
      
      //save resolution as preferences
      PlayerPrefs.SetInt("resolutionWidth", resWidth);
      PlayerPrefs.SetInt("resolutionHeight", resHeight);
    }

    public int GetResolutionHeight()
    {
      return resHeight;
    }

    public void SetFullScreen(bool full)
    {
      fullscreen = full;
      Screen.fullScreen = fullscreen;

      //save Fullscreen as preferencs
      if(fullscreen)
      {
        // Stored as 1 or 0 because PlayerPrefs has no bool type; Awake converts it back with
        // Convert.ToBoolean.
        PlayerPrefs.SetInt("fullscreen", 1);
      }else{PlayerPrefs.SetInt("fullscreen", 0);}
    }

    public bool GetFullScreen()
    {
      return fullscreen;
    }

    public void SetFramerate(int framerate)
    {
      this.framerate = framerate;
      Application.targetFrameRate = framerate;
      PlayerPrefs.SetInt("framerate", framerate);
    }

    public int CreateFramerate()
    {
      string s = Screen.currentResolution.ToString();
        res = s.Split(' ');
        // Takes the last space-separated token of the resolution text and strips "Hz", so text
        // ending "@ 144Hz" gives 144. Text that does not parse leaves the default of 60.
        string refresh = res[res.Length - 1];
        refresh = refresh.Replace("Hz", "");
        Debug.Log(refresh);
        int t=60;
        try
        {
          t = Int32.Parse(refresh);
          
        }
        catch (FormatException)
        {
          System.Console.WriteLine($"Unable to parse '{refresh}'");
        }
        
        return t;
    }

    public int GetFramerate()
    {
        return framerate;
    }

    public void SetSubtitles(bool b)
    {
        subtitles = b;
        PlayerPrefs.SetInt("subtitles", subtitles ? 1 : 0);
    }

    public bool GetSubtitles()
    {
        return subtitles;
    }

    #endregion

    public void CloseGame()
    {
      Application.Quit();
    }

    public void ChangeScene(int i)
    {
      // Emitters are gathered again here, so ones created since the last pause are included.
      studioEventEmitters = FindObjectsOfType<FMODUnity.StudioEventEmitter>();
      foreach(StudioEventEmitter s in studioEventEmitters)
      {
        s.EventInstance.setPaused(true);
      }
      // Resets time in case the scene changes while paused at timeScale 0.
      Time.timeScale = 1f;
      SceneManager.LoadScene(i);
    }
    public void PauseGame()
    {
      // ResumeGame reuses this array, so PauseGame or ChangeScene must run before ResumeGame.
      studioEventEmitters = FindObjectsOfType<FMODUnity.StudioEventEmitter>();
      Cursor.visible = true;
      Cursor.lockState = CursorLockMode.None;
      Time.timeScale = 0f;
      foreach(StudioEventEmitter s in studioEventEmitters)
      {
        s.EventInstance.setPaused(true);
      }
    }

    public void ResumeGame()
    {
      Cursor.visible = false;
      Cursor.lockState = CursorLockMode.Locked;
      Time.timeScale = 1f;
      foreach(StudioEventEmitter s in studioEventEmitters)
      {
        s.EventInstance.setPaused(false);
      }
    }

}
