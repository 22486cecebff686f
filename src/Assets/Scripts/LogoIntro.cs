/*
 * Plays the logo sound and, after half a second, the Spanish or English logo video, depending on
 * whether the locale is "es". EndIntro checks every half second whether the video has finished.
 * When it has, the sound's object is kept across the load and scene 1 opens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using FMODUnity;

public class LogoIntro : MonoBehaviour
{
  VideoPlayer vPlayer;
  public VideoClip spClip;
  public VideoClip enClip;
  /// <summary>
  /// Static, so StopIntro on any instance reaches the emitter kept alive from the intro.
  /// </summary>
  static StudioEventEmitter logoEventEmitter;

    // Start is called before the first frame update
    void Start()
    {
      vPlayer = GetComponent<VideoPlayer>();
      logoEventEmitter = GetComponent<StudioEventEmitter>();

      Cursor.lockState = CursorLockMode.Locked;
      Cursor.visible = false;

      StartCoroutine(StartIntro());
      StartCoroutine(EndIntro());

      logoEventEmitter.Play();
    }

    IEnumerator StartIntro()
  {
    yield return new WaitForSeconds(0.5f);
    if(LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
    {
      vPlayer.clip = spClip;
    }else
    {
      vPlayer.clip = enClip;
    }
    vPlayer.Play();
  }

  IEnumerator EndIntro()
  {
    yield return new WaitForSeconds(0.5f);
    // frame > 0 stops the check from passing before playback begins, when isPlaying is also false.
    if(vPlayer.frame > 0 && !vPlayer.isPlaying)
    {
      // Keeps the logo sound alive through the scene load, until StopIntro ends it.
      DontDestroyOnLoad(logoEventEmitter);
      vPlayer.Stop();
      vPlayer.enabled = false;
      
      SceneManager.LoadScene(1);
      
    }else
    {
      // Restarts itself, which gives another 0.5 s wait before the next check.
      StartCoroutine(EndIntro());
    }
    
  }

  public void StopIntro()
  {
    logoEventEmitter.Stop();
  }

}
