/*
 * Receives animation events and plays one-shot FMOD events placed at this object: MakeStep on
 * every call, and ClinkKeys only while the player's GetKey returns false. Each call creates a new
 * instance, starts and releases it, then sets its 3D position.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class EnemyAnim_Events : MonoBehaviour
{
    EventInstance instancePasos;
    EventInstance instanceKeys;
    private PlayerBehaviour playerBehaviour;

    // Start is called before the first frame update
    void Start()
    {
        playerBehaviour = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        instancePasos = RuntimeManager.CreateInstance("event:/Pasos Tierra");
        instanceKeys = RuntimeManager.CreateInstance("event:/Sonido llaves");

    }

    public void MakeStep()
    {
        instancePasos = RuntimeManager.CreateInstance("event:/Pasos Tierra");
        instancePasos.start();
        // Release lets FMOD free the instance once it stops, so the per-call instances need no
        // further cleanup.
        instancePasos.release();
        instancePasos.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
    }

    public void ClinkKeys()
    {
        // Stays silent once the player's GetKey returns true.
        if (playerBehaviour.GetKey())
        {
            return;
        }
        
        instanceKeys = RuntimeManager.CreateInstance("event:/Sonido llaves");
        instanceKeys.start();
        instanceKeys.release();
        instanceKeys.set3DAttributes(RuntimeUtils.To3DAttributes(gameObject));
    }
}
