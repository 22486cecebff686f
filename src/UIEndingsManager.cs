/*
 * Plays the ending video and music chosen by EventManager.ending, fades a full-screen overlay in
 * and out, and then either returns to scene 0 or, for two endings, runs a credits sequence. The
 * timing comes from chained coroutines that restart themselves: FadeIn hands off to FadeOut, which
 * hands off to WaitForCredits, then ActivateTexts and finally RollTheCredits. The overlay alpha is
 * kept in colorFade and the photo overlay alpha in photoFade, and several coroutines share both.
 * Pause or Interact skips back to scene 0 only on a later run of this scene, and in Update only
 * once the ending fade-out has finished.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.IO;
public class UIEndingsManager : MonoBehaviour
{
    /// <summary>
    /// Spanish-locale videos, indexed by ending number minus one; engClip holds the same endings,
    /// in the same order, for every other locale.
    /// </summary>
    public VideoClip[] clip;

    public VideoClip[] engClip;
    private VideoPlayer vPlayer;
    private RawImage raw;
    public RawImage rawImage;
    public Texture texture;
    public Image fadeOutImage;
    private Color colorFade;

    public Image marcoPhotos;

    public Image PlayerPhotos;
    public Image fadePhotos;
    private Color photoFade;

    /// <summary>
    /// Filled in Start from the .png files in Application.dataPath, then shown one at a time during
    /// the credits.
    /// </summary>
    public List<Sprite> sprites = new List<Sprite>();
    private int toPlay;
    public Text creditsText;

    public Text[] creditsOneScene;
    public Text skipCreditsText;

    public float scrollSpeed = 50f;

    private RectTransform textRectTransform;
    public float photoSwitchInterval;

    /// <summary>
    /// Index of the sprite ChangeImage shows next; it stops advancing once it reaches the last
    /// sprite.
    /// </summary>
    public int currentSpriteIndex;
    /// <summary>
    /// False only when PlayerPrefs had no "SecondRun" key before this scene set it, so skipping is
    /// never offered the first time an ending is watched.
    /// </summary>
    private bool SecondRun;

    private bool showingImages;
    /// <summary>
    /// Decides which photo loop may run: FadeInPhotos clears the photo overlay while this is true,
    /// and FadeOutPhotos covers it while this is false.
    /// </summary>
    private bool fading;
    private bool lastPhoto;
    /// <summary>
    /// When true, the finished fade-out leads into the credits instead of loading scene 0.
    /// </summary>
    private bool creditEnding;
    protected FMODUnity.StudioEventEmitter eventEmitter;
    /// <summary>
    /// Indexed by toPlay for each ending's music, and index 11 holds the credits music, so at least
    /// twelve entries are needed.
    /// </summary>
    public FMODUnity.EventReference[] eventReference;
    private bool canSkip;



    void Start()
    {
        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();
        PlayerPhotos.gameObject.SetActive(false);
        marcoPhotos.gameObject.SetActive(false);
        colorFade = fadeOutImage.color;
        photoFade = fadePhotos.color;
        SecondRun = false;
        creditEnding = false;
        textRectTransform = creditsText.GetComponent<RectTransform>();
        // HasKey is read before SetInt, so the first run sees false and every later run sees true.
        SecondRun = PlayerPrefs.HasKey("SecondRun");
        PlayerPrefs.SetInt("SecondRun", 1);
        canSkip = false;
        if(SecondRun)
        {
            skipCreditsText.enabled = true;
        }

        var info = new DirectoryInfo(Application.dataPath);
        var filePaths = info.GetFiles("*.png");

        foreach (FileInfo currentFile in filePaths)
        {
            // Only extensions that are exactly lowercase ".png" pass. Photos appear in the order
            // GetFiles returns them, because nothing sorts them.
            if (currentFile.Extension == ".png")
            {
                // this loads the image to be used with this game.
                Sprite thisSprite = IMG2Sprite.LoadNewSprite(currentFile.FullName, 100f,SpriteMeshType.Tight);

                sprites.Add(thisSprite);                
            }
        }

        foreach (Text text in creditsOneScene)
        {
            text.gameObject.SetActive(false);
        }

        vPlayer = GetComponent<VideoPlayer>();
        // EventManager.ending is 1-based. For example, ending 6 gives index 5, and that index
        // selects the video, the music and whether credits follow.
        toPlay = EventManager.ending - 1;

        if (UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale == UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            vPlayer.clip = clip[toPlay];
        }
        else
        {
            vPlayer.clip = engClip[toPlay];
        }
        vPlayer.Play();
        eventEmitter.ChangeEvent(eventReference[toPlay]);
        eventEmitter.Play();
        // Indices 5 and 9 are the credit endings; they delay FadeIn by 50 and 110 seconds
        // respectively.
        if(toPlay == 5)
        {
            creditEnding = true;
            StartCoroutine(WaitExtraTime5());
        }
        else if (toPlay == 9)
        {
            creditEnding = true;
            StartCoroutine(WaitExtraTime9());
        }
        else
        {
            creditEnding = false;
            StartCoroutine(FadeIn());
        }
        // RunOnce starts for every ending, so the overlay starts clearing at once. While FadeIn
        // also runs, both subtract from colorFade, and the alpha drops 0.04 per tick.
        StartCoroutine(RunOnce());
        raw = GetComponentInChildren<RawImage>();
        raw.texture = texture;
        StartCoroutine(Enable());
        showingImages = false;
        // Starts true so the first FadeInPhotos loop runs when the photos begin.
        fading = true;


    }

    IEnumerator Enable()
    {
        yield return new WaitForSeconds(0.5f);
        raw.enabled = true;
    }
    /// <summary>
    /// Lowers the overlay like FadeIn but stops only once the alpha goes below zero, without
    /// chaining into FadeOut.
    /// </summary>
    IEnumerator RunOnce()
    {
        if (colorFade.a < 0)
        {
            yield break;
        }
        colorFade.a -= 0.02f;
        fadeOutImage.color = colorFade;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(RunOnce());
    }

    IEnumerator WaitExtraTime5()
    {
        yield return new WaitForSeconds(50);
        StartCoroutine(FadeIn());
    }
    IEnumerator WaitExtraTime9()
    {
        yield return new WaitForSeconds(110);
        StartCoroutine(FadeIn());
    }
    /// <summary>
    /// Lowers the overlay alpha 0.02 every 0.1 seconds, so going from fully opaque takes 50 steps,
    /// about five seconds. Once it is clear, the overlay holds for ten seconds and then FadeOut
    /// starts.
    /// </summary>
    IEnumerator FadeIn()
    {
        if (colorFade.a <= 0)
        {
            yield return new WaitForSeconds(10); 
            StartCoroutine(FadeOut());
            yield break;
        }
        colorFade.a -= 0.02f;
        fadeOutImage.color = colorFade;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(FadeIn());
    }

    /// <summary>
    /// Raises the alpha at the same pace. At full opacity it either starts the credits or loads
    /// scene 0, and from then on the skip inputs in Update are accepted.
    /// </summary>
    IEnumerator FadeOut()
    {
        if(colorFade.a >= 1)
        {
            if(creditEnding)
            {
                StartCoroutine(WaitForCredits());
            }
            else
            {
                SceneManager.LoadScene(0);
            }
            canSkip  = true;
            yield break;
        }
        colorFade.a += 0.02f;
        fadeOutImage.color = colorFade;
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(FadeOut());
    }
    void Update()
    {
        // The off-screen test runs every frame, even before the credits roll, so the credits text
        // must start in a position where it returns false.
        if (IsCreditsOffScreen() || (Input.GetButtonDown("Pause") && SecondRun && canSkip) || (Input.GetButtonDown("Interact") && SecondRun && canSkip))
        {
            if(eventEmitter != null)
            {
                eventEmitter.Stop();
            }
            SceneManager.LoadScene(0); // Cargar indice 0
        }
    }

    /// <summary>
    /// Compares the text's anchored y minus half its height with half the parent's height. For
    /// example, with text 2000 high in a parent 1000 high, this returns true once
    /// anchoredPosition.y passes 1500.
    /// </summary>
    bool IsCreditsOffScreen()
    {
        float textHeight = textRectTransform.rect.height; // Altura del texto

        float parentHeight;
        parentHeight = textRectTransform.parent.GetComponent<RectTransform>().rect.height; 

        float topPosition = textRectTransform.anchoredPosition.y - (textHeight / 2); // Posición superior del texto
        float parentTopPosition = parentHeight / 2; // Posición superior del contenedor

        return topPosition > parentTopPosition;
    }
    /// <summary>
    /// Shows the first sprite and starts the fade cycle; the coroutine itself finishes at once.
    /// </summary>
    IEnumerator StartSwitching()
    {
        ChangeImage();
        StartCoroutine(FadeInPhotos());

        yield break;
    }

    /// <summary>
    /// With three sprites, calls show index 0 then 1, and on index 2 the index stays put and
    /// lastPhoto is set, so the photo cycle ends after that photo.
    /// </summary>
    void ChangeImage()
    {
        // Cambiar el Sprite a la foto en la posición actual del índice
        PlayerPhotos.sprite = sprites[currentSpriteIndex];
        Debug.Log("currentSpriteIndex: " + currentSpriteIndex);

       
        if (currentSpriteIndex < sprites.Count - 1)
        {
            currentSpriteIndex++;
            

        }
        else
        {
            StopSwitching();
        }
    }

    IEnumerator SwitchPhotos()
    {

        yield return new WaitForSeconds(photoSwitchInterval);
        currentSpriteIndex++;
        
        ChangeImage();
    }

    public void StopSwitching()
    {
        CancelInvoke("ChangeImage");
        lastPhoto = true;
    }

    /// <summary>
    /// Clears the photo overlay by 0.02 every 0.05 seconds, about 2.5 seconds from opaque, and
    /// holds for photoSwitchInterval. It then flips fading so FadeOutPhotos can run.
    /// </summary>
    IEnumerator FadeInPhotos()
    {
        while(photoFade.a > 0 && fading)
        {
            photoFade.a -= 0.02f;
            fadePhotos.color = photoFade;
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(photoSwitchInterval);
        fading = false;
        StartCoroutine(FadeOutPhotos());

    }

    /// <summary>
    /// When the last photo has been shown, this returns at once and leaves that photo uncovered.
    /// Otherwise it covers the photo, pauses a tenth of the interval, and swaps the sprite while
    /// covered before revealing the new one.
    /// </summary>
    IEnumerator FadeOutPhotos()
    {
        if (lastPhoto)
        {
            yield break;
        }
        while (photoFade.a < 1 && !fading)
        {
            photoFade.a += 0.02f;
            fadePhotos.color = photoFade;
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(photoSwitchInterval/10);
        fading = true;
        ChangeImage();
        StartCoroutine(FadeInPhotos());
    }

    /// <summary>
    /// Hides the ending overlay and the video image. The photos and credits music start only if
    /// sprites were loaded, and showingImages keeps them from starting twice. The text cards run
    /// either way.
    /// </summary>
    IEnumerator WaitForCredits()
    {
        yield return new WaitForSeconds(0.01f);
        fadeOutImage.gameObject.SetActive(false);
        rawImage.gameObject.SetActive(false);
        fadePhotos.gameObject.SetActive(true);
        if (sprites.Count > 0 && PlayerPhotos != null && !showingImages)
        {
            PlayerPhotos.gameObject.SetActive(true);
            marcoPhotos.gameObject.SetActive(true);
            StartCoroutine(StartSwitching());
            showingImages = true;
            eventEmitter.Stop();
            eventEmitter.ChangeEvent(eventReference[11]);
            eventEmitter.Play();

        }
        StartCoroutine(ActivateTexts());
    }

    /// <summary>
    /// Needs at least eight texts, and shows pair i and i+4 together. With an interval of 10, each
    /// pair fades in over 1 second, stays for 10 and fades out over 1, about 44 seconds for all
    /// four pairs before the scroll starts.
    /// </summary>
    IEnumerator ActivateTexts()
    {
        for (int i = 0; i < 4; i++)
        {
            creditsOneScene[i].gameObject.SetActive(true);
            creditsOneScene[i+4].gameObject.SetActive(true);
            StartCoroutine(TextTransition(creditsOneScene[i],Color.black,Color.white, photoSwitchInterval/10));
            StartCoroutine(TextTransition(creditsOneScene[i+4], Color.black,Color.white, photoSwitchInterval / 10));
            

            yield return new WaitForSeconds(photoSwitchInterval);

            StartCoroutine(TextTransition(creditsOneScene[i], Color.white, Color.black,photoSwitchInterval / 10));
            StartCoroutine(TextTransition(creditsOneScene[i+4], Color.white, Color.black, photoSwitchInterval / 10));
            
            yield return new WaitForSeconds(photoSwitchInterval/10);

            creditsOneScene[i].gameObject.SetActive(false);
            creditsOneScene[i + 4].gameObject.SetActive(false);
        }
        StartCoroutine(RollTheCredits());
    }

    /// <summary>
    /// Lerps by the elapsed fraction each frame, then sets toColor exactly so frame timing cannot
    /// leave the text partly faded. A zero duration skips the loop and jumps straight to toColor.
    /// </summary>
    IEnumerator TextTransition(Text text, Color fromColor, Color toColor, float duration)
    {
        float elapsedTime = 0;
        while (elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            text.color = Color.Lerp(fromColor, toColor, elapsedTime / duration);
            yield return null;
        }
        text.color = toColor;
    }

    /// <summary>
    /// Moves the text up by scrollSpeed units per second until it is off screen or, on a later run,
    /// Pause or Interact is pressed.
    /// </summary>
    IEnumerator RollTheCredits()
    {
        while (true)
        {
            textRectTransform.anchoredPosition += Vector2.up * scrollSpeed * Time.deltaTime;
            if (IsCreditsOffScreen() || (Input.GetButtonDown("Pause") && (SecondRun == true)) || (Input.GetButtonDown("Interact") && (SecondRun == true))) 
            {
                if (eventEmitter != null)
                {
                    eventEmitter.Stop();
                }
                SceneManager.LoadScene(0);
                yield break;

            }
            yield return null;
        }
    }

}
