/*
 * Moves a scene object toward destination and hides it on arrival. Spawn places it, optionally
 * plays its FMOD event and records its starting distance from the player. Update then moves it
 * while hasToMove is set, either in the inspector or by Photoed, or while the hasToDeactivate
 * distance rule holds. Arriving means coming within 0.5 units; the object is then parked at
 * (0,-20,0) and disabled.
 */
using UnityEngine;

public class EventObj : MonoBehaviour
{
    public Transform destination;
    PlayerBehaviour player;
    FMODUnity.StudioEventEmitter emitter;
    public FMODUnity.EventReference eventReference;
    public Animator anim;
    [Header("OnTrigger")]
    /*DEACTIVATE IS MOVE WHEN CLOSE*/
    public bool hasAudio;
    public bool hasToMove;
    public bool hasToDeactivate;
    /// <summary>
    /// Player distance at or below which a hasToDeactivate object starts moving.
    /// </summary>
    public float deactivationDistance;
    public bool hasAnimation;
    public float speed;
    /// <summary>
    /// Set by Spawn to the starting distance from the player. A hasToDeactivate object also moves
    /// once the player is more than 5 units farther away than this.
    /// </summary>
    public float iniPos;
    [Header("OnReachDestionation")]
    public bool disappearOnReach;
    public bool playAudioOnReach;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        emitter = GetComponent<FMODUnity.StudioEventEmitter>();
    }

    public void Spawn(Transform pos)
    {
        // Repeats the lookups from Start so Spawn works even if Start has not run yet.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        emitter = GetComponent<FMODUnity.StudioEventEmitter>();
        if(hasAudio)
        {
            Debug.Log("PlayingLine");
            emitter.ChangeEvent(eventReference);
            emitter.Play();
        }
        transform.position = pos.position;
        iniPos = Vector3.Distance(transform.position, player.transform.position);
    }

    // Update is called once per frame
    void Update()
    {
        if(hasToMove)
        {
           
            Vector3 moveDir = destination.position - transform.position;
            // Each step is a fraction of the remaining vector, so the object slows as it nears the
            // target; with speed 2 at 60 fps each frame covers about 1/30 of the gap.
            transform.Translate(moveDir * speed * Time.deltaTime);
            
            if(Vector3.Distance(transform.position, destination.position) <= 0.5f)
            {
                if(disappearOnReach)
                {
                    Debug.Log("Bye");
                    speed = 0;
                    transform.position = new Vector3(0,-20,0);
                    enabled = false;
                }
                // hasToDeactivate also turns off the whole GameObject on arrival, even without
                // disappearOnReach.
                if(hasToDeactivate){gameObject.SetActive(false);}
            }

        }

        if(hasToDeactivate)
        {
            // For example, an object spawned 10 units away moves when the player is within
            // deactivationDistance or more than 15 units away.
            if(Vector3.Distance(transform.position, player.transform.position) <= deactivationDistance || Vector3.Distance(transform.position, player.transform.position) > iniPos + 5)
            {
                Vector3 moveDir = destination.position - transform.position;
                transform.Translate(moveDir * speed * Time.deltaTime);
                
                if(Vector3.Distance(transform.position, destination.position) <= 0.5f)
                {
                    speed = 0;
                    transform.position = new Vector3(0,-20,0);
                    enabled = false;
                    gameObject.SetActive(false);
                }
            }
        }

        if(hasAnimation)
        {
            // Fired every frame while hasAnimation is true.
            anim.SetTrigger("Activar_2");
        }
        

    }

    public void Photoed()
    {
        // Without a destination the object stays where it is.
        if(destination != null)
        {
            hasToMove = true;
        }
        Debug.Log("MOVENOW");
    }
}
