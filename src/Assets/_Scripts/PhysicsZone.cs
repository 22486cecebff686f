/*
 * A trigger volume switches the player's physics on entry. Enabling zones turn physics on, start
 * the ending event if marked as the ending, and lock movement after 0.3 seconds. Other zones turn
 * physics off, restore movement and set the global FMOD "Zone" parameter to 1.
 */
using UnityEngine;

public class PhysicsZone : MonoBehaviour
{
    public bool enablePhysics;
    public bool isEnding;
    EventManager eventManager;
    PlayerBehaviour playerBehaviour;
    public float minDistance = 10;
    public float maxDistance = 20;

    void Start()
    {
        // These references are only looked up for ending zones. Update and the ending call only
        // use them in that case.
        if(isEnding)
        {
            eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
            playerBehaviour = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            if(enablePhysics)
            {
                other.GetComponent<PlayerBehaviour>().SetPhysics(true);
                StartCoroutine(WaitToExit(other));
                if(isEnding)
                {
                    eventManager.Ending_11();
                }
            }
            else
            {

                other.GetComponent<PlayerBehaviour>().SetPhysics(false);
                other.GetComponent<PlayerBehaviour>().SetCanMove(true);
                FMODUnity.RuntimeManager.StudioSystem.setParameterByName("Zone", 1);
            }
        }
    }

    void Update()
    {
        if(!isEnding)
        {
            return;
        }

        // Maps distance to 100 at the player's position, falling to 0 at 5 units. For example, at
        // 2 units: 2/5 = 0.4, ×100 = 40, and 100−40 = 60. Past 5 units the value goes negative.
        float distance = Vector3.Distance(transform.position, playerBehaviour.transform.position);
        distance /= 5;
        distance *= 100;
        distance = 100 - distance;
        SetParameter("Proximidad Abuelo", distance);
    }

    void SetParameter(string parameterName, float value)
    {
        FMODUnity.RuntimeManager.StudioSystem.setParameterByName(parameterName, value);
    }

    System.Collections.IEnumerator WaitToExit(Collider other)
    {
        // The short delay lets the player keep moving briefly after entering, before movement is
        // disabled.
        yield return new WaitForSeconds(0.3f);
        other.GetComponent<PlayerBehaviour>().SetCanMove(false);
    }
}
