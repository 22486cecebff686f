/*
 * Controls a clue character that reacts when photographed: Photoed plays its reaction animation
 * and sound, RunAway sends its agent to destination and hides its head, and Update then
 * deactivates the object once it comes within 0.8 units.
 */
using UnityEngine;
using UnityEngine.AI;

public class ResuEventClue : MonoBehaviour
{

    protected FMODUnity.StudioEventEmitter eventEmitter; //FMOD

    Animator animator;
    NavMeshAgent agent;

    public Transform destination;
    public GameObject head;
    bool runningAway;

    float reachAttack = 0.8f;

    Transform target;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponentInChildren<Animator>();
        agent = GetComponent<NavMeshAgent>();

        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();

        target = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>();

        runningAway = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (runningAway)
        {
            // Arrival within reachAttack removes the character from the scene.
            if (Vector3.Distance(this.transform.position, destination.position) < reachAttack)
            {
                this.gameObject.SetActive(false);
                agent.enabled = false;
            }
        }
    }

    public void Photoed()
    {
        animator.SetTrigger("Photoed");
        animator.SetBool("Run", true);
        eventEmitter.Play();
    }

    public void RunAway()
    {
        // destination must be set beforehand, since Update also reads it every frame while
        // runningAway is set.
        agent.SetDestination(destination.position);
        head.SetActive(false);
        runningAway = true;
    }
}
