/*
 * Runs a trigger zone that shows localized prompt text when the player enters. Its flags choose
 * what holding Interact inside does: drink water, take a key, open a door, or skip a cinematic.
 * The Spanish string is used when the selected locale is the one with code "es"; any other locale
 * gets the English string. The prompt, UI, PlayerBehaviour and EventManager are found by tag in
 * Start, so triggers are expected only after Start has run. The interacted flag is shared by two
 * paths: the onlyOnce path sets it for good, and the cinematic path sets it only while its prompt
 * is up.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;

public class ShowMessage : MonoBehaviour
{
    /// <summary>
    /// OnTriggerStay tests isWater, then isKey, then isDoor, and the water and key branches return
    /// early, so if several are set the first in that order decides.
    /// </summary>
    public bool isWater;
    public bool isKey;
    public bool isDoor;

    /// <summary>
    /// Gates all of OnTriggerStay, including the cinematic block. The water and key branches clear
    /// it after acting, and the door branch clears it only once the player has the key.
    /// </summary>
    public bool isInteractable;
    public bool isCinematic;

    /// <summary>
    /// With onlyOnce it stays true after the first entry, so later entries show nothing. In
    /// cinematic mode it is true while the skip prompt is up and is reset by UnshowMessage after 4
    /// s.
    /// </summary>
    private bool interacted;
    /// <summary>
    /// Makes PlayLineDelay start only on the first cinematic entry.
    /// </summary>
    private bool entered;

    public bool onlyOnce;

    private PlayerBehaviour player;
    private UI ui;
    private EventManager eventManager;

    public StudioEventEmitter eventEmitter;

    public string enMessage;
    public string spMessage;

    /// <summary>
    /// Only enAltMessage decides whether DissapearOnTime shows an alternate step; spAltMessage is
    /// then shown under the es locale.
    /// </summary>
    public string enAltMessage;
    public string spAltMessage;

    public GameObject[] toActivate;

    public EventReference eventReference;

    public int eventSubs;

    // Start is called before the first frame update
    void Start()
    {
        // FindGameObjectWithTag returns null when no active object has the tag, and GetComponent
        // on that would throw, so each tagged object must exist at load.
        ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UI>();

        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();

        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();

        interacted = false;
        entered = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // Plain zones re-show their message on every entry; cinematic and onlyOnce zones are
            // handled below.
            if (!isCinematic && !onlyOnce)
            {
                if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                {

                    ui.ShowMessage(spMessage, true);
                }
                else
                {
                    ui.ShowMessage(enMessage, true);
                }
            }

            if (other.gameObject.tag == "Player" && onlyOnce && interacted == false)
            {
                if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                {
                    ui.ShowMessage(spMessage, true);
                    
                }
                else
                {
                    ui.ShowMessage(enMessage, true);
                    
                }

                interacted = true;

                // Example timeline: the message appears at entry (t=0), is replaced by the alt
                // text at t=5, and is cleared at t=10; without alt text it is cleared at t=5.
                StartCoroutine(DissapearOnTime());
            }
        }

        if (isCinematic && entered == false && other.gameObject.tag == "Player")
        {
            // The 0.1 s delay in PlayLineDelay comes before EventManager.PlayLine(1).
            StartCoroutine(PlayLineDelay());
            entered = true;
        }
    }

    IEnumerator PlayLineDelay()
    {
        yield return new WaitForSeconds(0.1f);

        eventManager.PlayLine(1);
    }

    IEnumerator DissapearOnTime()
    {
        yield return new WaitForSeconds(5);

        if (!string.IsNullOrEmpty(enAltMessage))
        {
            if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
            {
                ui.ShowMessage(spAltMessage, true);
            }
            else
            {
                ui.ShowMessage(enAltMessage, true);
            }
        }
        else
        {
            DisableMessage();
            yield break;
        }
        

        yield return new WaitForSeconds(5);

        DisableMessage();
    }


    /// <summary>
    /// Runs on each physics step while the player is inside, and GetButton reads held state, so an
    /// action fires on the first step the button is down.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (!isInteractable)
        {
            return;
        }

        if (other.gameObject.tag == "Player")
        {
            if (Input.GetButton("Interact"))
            {
                if (isWater)
                {
                    // Before consuming the water, the prompt is cleared and a one-shot drink sound
                    // plays at this object's position.
                    eventManager.Ending_4();

                    if(LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                    {
                        ui.ShowMessage(spMessage, false);
                    }
                    else
                    {
                        ui.ShowMessage(enMessage, false);
                    }

                    FMODUnity.RuntimeManager.PlayOneShot("event:/Beber",
                        transform.position);

                    isInteractable = false;

                    return;
                }

                if (isKey)
                {
                    if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                    {
                        ui.ShowMessage(spMessage, false);
                    }
                    else
                    {
                        ui.ShowMessage(enMessage, false);
                    }

                    isInteractable = false;

                    player.SetKey(true);

                    // The instance is created, started and released so FMOD frees it once it
                    // finishes; it is then placed at this object.
                    var eventInstance = RuntimeManager.CreateInstance("event:/Sonido llaves");
                    eventInstance.start();
                    eventInstance.release();
                    eventInstance.set3DAttributes(
                    RuntimeUtils.To3DAttributes(this.gameObject));

                    foreach (GameObject gObj in toActivate)
                    {
                        gObj.SetActive(true);
                    }

                    eventManager.PlayLine(4);

                    // Deactivating the object removes the key zone; Unity also stops any
                    // coroutines running on it.
                    gameObject.SetActive(false);

                    return;
                }

                // The prompt is cleared on every step that Interact is held here.
                if (isDoor)
                {
                    if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                    {
                        ui.ShowMessage(spMessage, false);
                    }
                    else
                    {
                        ui.ShowMessage(enMessage, false);
                    }

                    // With the key, every object tagged Enemy has RunAwayAll called on it, and the
                    // zone stops reacting.
                    if (player.GetKey())
                    {
                        eventManager.Ending_6();
                        isInteractable = false;

                        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

                        foreach (GameObject enemy in enemies)
                        {
                            enemy.GetComponent<Enemy>().RunAwayAll();
                        }
                    }
                    else if (Input.GetButtonDown("Interact"))
                    {
                        if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                        {
                            eventManager.PlayLine(5);
                        }
                        else
                        {
                            eventManager.PlayLine(5);
                        }

                        player.PlaySound(eventReference);
                        eventManager.PlayLine(eventSubs);
                        // Returning here skips the cinematic block for this step.
                        return;
                    }
                }

            }

            if (isCinematic)
            {
                // The Zone parameter is set to 0 on every step while the player is inside the
                // zone.
                RuntimeManager.StudioSystem.setParameterByName("Zone", 0);
                // Releasing Interact or Fire1 shows the skip prompt once. A second Interact press
                // within the next 4 s, while interacted is still true, triggers the skip below.
                if ((Input.GetButtonUp("Interact") && interacted == false) || 
                    (Input.GetButtonUp("Fire1") && interacted == false))
                {
                    if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                    {
                        ui.ShowMessage(spMessage, true);
                    }
                    else
                    {
                        ui.ShowMessage(enMessage, true);
                    }

                    interacted = true;

                    StartCoroutine(UnshowMessage());
                }

                if(Input.GetButtonDown("Interact") && interacted)
                {
                    if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                    {
                        ui.ShowMessage(spMessage, false);
                    }
                    else
                    {
                        ui.ShowMessage(enMessage, false);
                    }

                    // The skip fades the screen in, skips the cinematic, stops the emitter and
                    // subtitles, and then deactivates this zone.
                    ui.CallFadeIn();

                    player.SkipCinematic();
                    eventEmitter.Stop();
                    eventManager.StopSubs();                  

                    gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// After 4 s it clears the prompt and resets interacted, so a new release must show it again
    /// before a skip counts.
    /// </summary>
    IEnumerator UnshowMessage()
    {
        yield return new WaitForSeconds(4);

        if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            ui.ShowMessage(spMessage, false);
        }
        else
        {
            ui.ShowMessage(enMessage, false);
        }

        interacted = false;
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            DisableMessage();
        }
    }

    /// <summary>
    /// UI.ShowMessage with false nulls its one text field whatever string is passed, so either call
    /// clears whatever prompt is shown.
    /// </summary>
    private void DisableMessage()
    {
        if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            ui.ShowMessage(spMessage, false);
        }
        else
        {
            ui.ShowMessage(enMessage, false);
        }

        if (enAltMessage != null)
        {
            if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
            {
                ui.ShowMessage(spAltMessage, false);
            }
            else
            {
                ui.ShowMessage(enAltMessage, false);
            }
        }
    }
}
