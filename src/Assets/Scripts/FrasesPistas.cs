/*
 * Plays a hint line once the player has stayed inside this trigger for 120 seconds without
 * leaving. Entering starts the timer, leaving cancels it, and a later entry starts the full wait
 * again. said is set after playing or by SetSaid, and it keeps the line from playing more than
 * once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrasesPistas : MonoBehaviour
{

    bool stay;
    bool said;
    PlayerBehaviour playerBehaviour;
    EventManager eventManager;
    public FMODUnity.EventReference eventReference;
    public int lineToPlay;
    // Start is called before the first frame update
    void Start()
    {
        playerBehaviour = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        stay = false;
        said = false;
    }

    public void SetSaid()
    {
        said = true;
    }

    void OnTriggerEnter(Collider other)
    {
      if(other.gameObject.tag == "Player")
      {
        stay =true;
        StartCoroutine(SayPhrase());
      }
    }
    
    void OnTriggerExit(Collider other)
    {
      if(other.gameObject.tag == "Player")
      {
        stay =false;
        // Cancels the pending SayPhrase, so only an unbroken stay counts.
        StopAllCoroutines();
      }
    }

    IEnumerator SayPhrase()
    {
      yield return new WaitForSeconds(120);
    if(stay && !said)
    {
      playerBehaviour.PlaySound(eventReference);
      // lineToPlay is an index into EventManager's spLines and enLines.
      eventManager.PlayLine(lineToPlay);
      said = true;
    }
    }
}
