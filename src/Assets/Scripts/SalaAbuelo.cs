/*
 * Makes a trigger room act on the player. On entry it notifies EventManager and sets the FMOD Zone
 * parameter to 1. It also starts a countdown, a pull that draws the player toward this object's
 * position, and a sound roll every 10 s with a 50% chance. When the countdown ends, a prompt
 * appears; pressing Interact then stops the pull, calls CameraHit and Ending_9, and clears the
 * prompt. Leaving stops every coroutine, clears the prompt if it was shown, and sets Zone back to
 * 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.Settings;
using FMODUnity;

public class SalaAbuelo : MonoBehaviour
{
    /// <summary>
    /// Counted down in place, one per second, so time spent inside carries over. A value of 10 with
    /// an exit after 4 s leaves 6 for the next entry; once it reaches 0, re-entry shows the prompt
    /// at once.
    /// </summary>
    public int timeToHitHead;
    private UI ui;
    private EventManager eventManager;
    private PlayerBehaviour playerBe;
    public string enMessage;
    public string spMessage;

    private bool staying;

    /// <summary>
    /// The pull moves speed times 0.1 units every 0.1 s, so speed is roughly units per second; for
    /// example, 2 gives 0.2 per tick.
    /// </summary>
    public int speed;
    bool messageShown;

    public EventReference eventReferenceAbuelo;

    private Coroutine absorbCoroutine;

    // Start is called before the first frame update
    void Start()
    {
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UI>();

        playerBe = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();

        messageShown = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            eventManager.SetAbuelo();

            staying = true;
            StartCoroutine(OnCoroutine());
            // The handle is kept so that Interact can stop only the pull and leave the countdown
            // and sounds running.
            absorbCoroutine = StartCoroutine(Absorb());

            RuntimeManager.StudioSystem.setParameterByName("Zone", 1);
            StartCoroutine(PlayRandom());
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            // messageShown is never reset, so after the first prompt, Interact works on any later
            // visit.
            if (Input.GetButtonDown("Interact") && messageShown)
            {
                if (absorbCoroutine != null)
                {
                    StopCoroutine(absorbCoroutine);
                }
                playerBe.CameraHit();

                eventManager.Ending_9();

                if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                {
                    ui.ShowMessage(spMessage, false);
                }
                else
                {
                    ui.ShowMessage(enMessage, false);
                }

            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            staying = false;
            // This stops the countdown, the pull and the sound loop together.
            StopAllCoroutines();
            if (absorbCoroutine != null)
            {
                StopCoroutine(absorbCoroutine);
            }

            if (messageShown)
            {
                if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                {
                    ui.ShowMessage(spMessage, false);
                }
                else
                {
                    ui.ShowMessage(enMessage, false);
                }
            }
            

            RuntimeManager.StudioSystem.setParameterByName("Zone", 0);
        }
    }

    IEnumerator OnCoroutine()
    {
        while (timeToHitHead > 0)
        {
            timeToHitHead--;
            yield return new WaitForSeconds(1f);
        }

        ShowMessage();
    }

    void ShowMessage()
    {
        messageShown = true;

        if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            ui.ShowMessage(spMessage, true);
        }
        else
        {
            ui.ShowMessage(enMessage, true);
        }
    }

    IEnumerator Absorb()
    {
        while(staying)
        {
            float step = speed * 0.1f;
            // MoveTowards never overshoots, so the player stops at this object's position.
            playerBe.transform.position = Vector3.MoveTowards(playerBe.transform.position, transform.position, step);

            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator PlayRandom()
    {
        if(!staying)
        {
            yield break;
        }

        yield return new WaitForSeconds(10);

        // Random.Range with ints excludes the upper bound, giving 1 to 100, so values up to 50
        // make a 50% chance.
        if(Random.Range(1, 101) <= 50)
        {
            playerBe.PlaySound(eventReferenceAbuelo);
        }

        StartCoroutine(PlayRandom());
    }
}
