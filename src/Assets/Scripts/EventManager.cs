/*
 * Drives a level's story state: CheckClues shows a decal for each found clue and, once every clue
 * is found, moves the key to spawnKey, while the Ending_ methods fade the UI, record the ending in
 * PlayerPrefs and load scene 3 after endDuration seconds through EndGame. Voiced lines come from
 * spLines and enLines, each entry split on '|' into alternating text and seconds. PlayLine starts
 * at index 0, then ShowNextLine and ShowTime hand off to each other two entries at a time until
 * the last pair or until StopSubs sets skipSubs. The Spanish array is used when the selected
 * locale is "es" and the English one for any other locale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class EventManager : MonoBehaviour
{
  /// <summary>
  /// When true the scene is a menu, so Start frees the cursor and skips looking up the key and the
  /// player.
  /// </summary>
  public bool menu;
  /// <summary>
  /// Paired by index with decals, so decals needs at least as many entries as clues.
  /// </summary>
  public Clue[] clues;
  public GameObject[] decals;
  bool allFound;
  bool abueloVisited;
  UI ui;
  GameObject key;
  public Transform spawnKey;
  PlayerBehaviour player;
  GameManager gameManager;
  /// <summary>
  /// Seconds EndGame waits before changing scene. Each ending sets it before starting EndGame,
  /// because the WaitForSeconds is created from it on that call.
  /// </summary>
  int endDuration=2;
  int timesSeen;
  public string[] spLines;
  public string[] enLines;
  /// <summary>
  /// The current line split on '|': even indexes hold text and odd indexes hold the seconds to show
  /// the text before them.
  /// </summary>
  public string[] currentLineSp;
  public string[] currentLineEn;
  /// <summary>
  /// Steps 0, 2, 4 … through the split line, so it always points at a text entry.
  /// </summary>
  int currentPos;
  /// <summary>
  /// Static, so the last ending number belongs to the class rather than this instance and can still
  /// be read after ChangeScene loads another scene.
  /// </summary>
  public static int ending;
  string pathSonido;
  Vector3 posSonido;
  private bool skipSubs;
  public FMODUnity.EventReference eventReference;

  // Start is called before the first frame update
    void Start()
    {
        ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UI>();
        if (!menu)
        {
            key = GameObject.FindGameObjectWithTag("Key");
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
        gameManager = GetComponent<GameManager>();
        allFound = false;
        timesSeen = 0;
        currentPos = 0;
        // Decals start hidden and are shown only by CheckClues.
        for (int i = 0; i < decals.Length; i++)
        {
            decals[i].SetActive(false);
        }
        skipSubs = false;
    }

    public void CallSound(string path, Vector3 pos)
    {
        pathSonido = path;
        posSonido = pos;
    }

    public void CheckClues()
    {
        // Every found clue shows its decal, even when other clues are still missing.
        for (int i = 0; i < clues.Length; i++)
        {
          if (clues[i].HasBeenFound())
          {
            Debug.Log(clues[i]);
            decals[i].SetActive(true);
          }    
        }
        allFound = true;
        // Stops at the first missing clue. If that clue's GetPassport() is true, a 120-second hint
        // timer starts, and each call that reaches such a clue starts another timer.
        foreach (Clue c in clues)
        {
            if (!c.HasBeenFound())
            {
                allFound = false;
                if(!c.GetPassport())
                {
                  break;
                }else
                {
                  StartCoroutine(WaitForPhrase());
                  break;
                }
            }
        }
        if (allFound)
        {      
            Debug.Log("All Found! Go for the key now");
            // Relies on key having been looked up in Start, which happens only when menu is false.
            key.transform.position = spawnKey.transform.position;
        }
        else
        {
            Debug.Log("Missing Clue");
            
        }
    }

    IEnumerator WaitForPhrase()
    {
        yield return new WaitForSeconds(120);
        if (!allFound)
        {
          player.PlaySound(eventReference);
          PlayLine(10);
        }
    }

    public bool GetClues()
    {
        return allFound;
    }

    public void Ending_1()
    {
        Debug.Log("Game Over 1");
        CallFadeOut();
        endDuration = 2;
        StartCoroutine(EndGame());
        ending = 1;
        // Records that this ending was reached; for example, key "Ending_1" is set to 1.
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_2()
    {
        Debug.Log("Game Over 2");
        player.Dead();
        CallFadeOut();
        endDuration = 2;
        StartCoroutine(EndGame());
        ending = 2;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_3()
    {
        Debug.Log("Game Over 3");
        CallFadeOut();
        endDuration = 2;
        StartCoroutine(EndGame());
        ending = 3;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_4()
    {
        Debug.Log("Game Over 4");
        
        endDuration = 2;
        // Unlike the other endings, death, fade and EndGame are delayed 0.5 s by WaitForDead, so
        // the scene changes about 2.5 s after the call.
        StartCoroutine(WaitForDead());
        ending = 4;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_5()
    {
        Debug.Log("Game Over 5");
        CallFadeOut();
        endDuration = 2;
        StartCoroutine(EndGame());
        ending = 5;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_6()
    {
        // Redirects to ending 10 once SetAbuelo has been called.
        if(abueloVisited)
        {
            Ending_10();
        }else
        {
        Debug.Log("Game Over 6");
        CallFadeOut();
        endDuration = 1;
        StartCoroutine(EndGame());
        ending = 6;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
        }
    }

    public void Ending_7()
    {
        Debug.Log("Game Over 7");
        // The fade starts at 3 s while EndGame waits 5 s, which leaves 2 s of faded screen before
        // the scene change.
        StartCoroutine(WaitForFadeOut(3f));
        endDuration = 5;
        StartCoroutine(EndGame());
        ending = 7;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_8()
    {
        Debug.Log("Game Over 8");
        CallFadeOut();
        endDuration = 2;
        StartCoroutine(EndGame());
        ending = 8;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_9()
    {
        Debug.Log("Game Over 9");
        endDuration = 5;
        // The fade starts at 2.7 s and the scene changes at 5 s.
        StartCoroutine(WaitForFadeOut(2.7f));
        StartCoroutine(EndGame());
        ending = 9;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_10()
    {
        Debug.Log("Game Over 10");
        CallFadeOut();
        endDuration = 1;
        StartCoroutine(EndGame());
        ending = 10;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    public void Ending_11()
    {
        Debug.Log("Game Over 11");
        CallFadeOut();
        endDuration = 1;
        StartCoroutine(EndGame());
        ending = 11;
        PlayerPrefs.SetInt("Ending_" + ending.ToString(), 1);
    }

    void CallFadeOut()
    {
        ui.StartFadeOut();
    }

    public int AddEngracitaEncounters()
    {
        // Counts calls, so the first call returns 1.
        timesSeen++;
        return timesSeen;
    }

    public void SetAbuelo()
    {
        abueloVisited = true;
    }

    public void PlayLine(int i)
    {
        // Clears an earlier StopSubs so the new line can advance.
        skipSubs = false;
        Debug.Log("PlayLine");
        currentLineSp = spLines[i].Split('|');
        currentLineEn = enLines[i].Split('|');
        // With subtitles off, nothing is shown and no timers start.
        if(!gameManager.GetSubtitles()) {return;}
        ShowNextLine(0);
        Debug.Log(LocalizationSettings.SelectedLocale);
        
    }

    IEnumerator ShowTime(int t)
    {
        yield return new WaitForSeconds(t);
        
        if(LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            // For "Hola|3|Adiós|4" the array has 4 entries: "Hola" shows for 3 s, then currentPos
            // becomes 2 and "Adiós" shows for 4 s. Since 2 is not below 4 - 2, the last text is
            // shown again with false and the sequence ends.
            if(currentPos < currentLineSp.Length - 2 && skipSubs == false)
            {
                
                // currentPos is increased before the call, so ShowNextLine receives the new index.
                ShowNextLine(currentPos += 2);
            }
            else{ui.ShowSubs(currentLineSp[currentPos], false);}
        }
        else
        {
            
            if(currentPos < currentLineEn.Length - 2 && skipSubs == false)
            {
                ShowNextLine(currentPos += 2);
            }
            else{ui.ShowSubs(currentLineEn[currentPos], false);}
        }
        
    }

    public void StopSubs()
    {
        
        if(LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            ui.ShowSubs(currentLineSp[currentPos], false);
        }else
        {
            ui.ShowSubs(currentLineEn[currentPos], false);
        }
        // Set after showing the text, so a pending ShowTime shows the current text with false
        // instead of advancing.
        skipSubs = true;
    }

    void ShowNextLine(int i)
    {
        currentPos = i; 
        // Default duration, kept when the entry after i is not a valid integer.
        int t = 5;
        if(LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            Debug.Log("Spanish selected");
            ui.ShowSubs(currentLineSp[i], true);
            try
            {
                // The entry at i+1 must exist; only a FormatException is caught here.
                t = Int32.Parse(currentLineSp[i+1]);
            }
            catch (FormatException)
            {
                Console.WriteLine($"Unable to parse '{t}'");
            }
            
        }else
        {
            Debug.Log("English selected");
            ui.ShowSubs(currentLineEn[i], true);
            try
            {
                t = Int32.Parse(currentLineEn[i+1]);
            }
            catch (FormatException)
            {
                Console.WriteLine($"Unable to parse '{t}'");
            }
        }
        // Each call schedules the next step and ShowTime calls back here, which forms the chain.
        StartCoroutine(ShowTime(t));
    }

    IEnumerator WaitForDead()
    {
        
        yield return new WaitForSeconds(0.5f);
        player.Dead();
        CallFadeOut();
        StartCoroutine(EndGame());
    }

    IEnumerator WaitForFadeOut(float i)
    {
        yield return new WaitForSeconds(i);
        CallFadeOut();
    }

    IEnumerator EndGame()
    {
        
        yield return new WaitForSeconds(endDuration);
        Debug.Log("Mostrar Noticia");
        // Loads the scene with build index 3.
        gameManager.ChangeScene(3);
    }
}
