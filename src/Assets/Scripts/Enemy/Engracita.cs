/*
 * Makes an Enemy that patrols like the base class. On spotting the player, it plays a jumpscare,
 * stuns the player for stunPlayerTime and walks to where the player stood. Within reachAttack and
 * in view, it stops and points; each attack adds an encounter in EventManager, and once that count
 * reaches 3 it activates and places resurreccion. After attackTime it heads to runAwayPoint and
 * deactivates on arrival; photos only play a sound, and the Stunt state does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Engracita : Enemy
{
    private Transform playerHead;
    public GameObject neck;

    private EventManager eventManager;

    public float stunPlayerTime;

    public Transform spawnPosition;
    public GameObject resurreccion; 
    public float attackTime;

  
    public FMODUnity.EventReference eventReferenceResu;
    public FMODUnity.EventReference eventReferenceSearch;
    protected override void Start()
    {
        // weaponObj is never fetched here, and none of the overridden Set* or Update methods in
        // this class use it.
        playerBehaviour = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();
        anim = GetComponentInChildren<Animator>();
        agent = GetComponent<NavMeshAgent>();

        SetIdle();
        // SetIdle's GoNextPoint has already moved the index, so it is reset to -1 and the next
        // call makes points[0] the first target.
        currentPoint = -1;
        GoNextPoint();
        currentSpeed = walkingSpeed;
        finalDestination = false;
        AddToList();
    }

    // Update is called once per frame
    void Update()
    {
        isInFov = InFOV(transform, playerBehaviour.transform, maxAngle, maxRadius);
        agent.speed = currentSpeed;

        switch (state)
        {
            case State.Idle:
                IdleUpdate();
                break;
            case State.Patrol:
                PatrolUpdate();
                break;
            case State.Chase:
                ChaseUpdate();
                break;
            case State.RunAway:
                RunAwayUpdate();
                break;
            case State.Attack:
                AttackUpdate();
                break;
            case State.Stunt:
                // Stunt has no update here, and Photoed never enters it.
                break;
                
        }

    }
    /// <summary>
    /// There is no lost-sight timeout and no re-targeting: the agent keeps the destination set on
    /// entry until the attack condition is met.
    /// </summary>
    protected override void ChaseUpdate()
    {
        //Lógica de chase
        if (isInFov && Vector3.Distance(transform.position, playerBehaviour.transform.position) < reachAttack)
        {
            SetAttack();
        }
    }

    /// <summary>
    /// After attackTime seconds of pointing, the enemy runs away instead of resuming the chase.
    /// </summary>
    protected override void AttackUpdate()
    {
        //Logica de que si llegamos al punto, se vuelve a patrullar o ir a chase
        if (timeCounter >= attackTime)
        {
                SetRunAway();
                timeCounter = 0;  
        }
        else
        {
            timeCounter += Time.deltaTime;
        }
    }

    /// <summary>
    /// Sets the walking animation every frame, then runs the base patrol and detection logic.
    /// </summary>
    protected override void PatrolUpdate()
    {
        anim.SetBool("Walking",true);
        base.PatrolUpdate();
    }

    /// <summary>
    /// Compares against runAwayPoint directly because this class's SetRunAway never sets
    /// destination.
    /// </summary>
    protected override void RunAwayUpdate()
    {
        if (Vector3.Distance(transform.position, runAwayPoint.position) < reachDistance)
        {
            this.gameObject.SetActive(false);
            Debug.Log("ByeBye");
        }
    }

    protected override void SetIdle()
    {
        state = State.Idle;
        currentAngle = maxAngle;
        currentRadius = maxRadius;
        currentSpeed = walkingSpeed;
        isStunned = false;
        timeCounter = 0;
        agent.isStopped = true;
        agent.acceleration = maxAcceleration;
        anim.SetBool("Walking", false);

        // Chooses the next patrol point while stopped; SetPatrol only unstops the agent.
        GoNextPoint();

        // Values 1–20 out of 1–100 give a 20% chance of the search sound.
        if (GetRandom() <= 20)
        {
            PlaySound(eventReferenceSearch);
        }
    }

    protected override void SetPatrol()
    {
        state = State.Patrol;
        currentAngle = maxAngle;
        currentSpeed = walkingSpeed;
        currentRadius = maxRadius;
        timeCounter = 0;
        agent.isStopped = false;
        agent.stoppingDistance = 0;
        agent.acceleration = maxAcceleration;
        anim.SetBool("Walking", true);
    }
    protected override void SetChase()
    {
        state = State.Chase;
        currentSpeed = walkingSpeed;
        isStunned = false;
        timeCounter = 0;
        agent.isStopped = false;
        agent.stoppingDistance = 0;
        agent.acceleration = maxAcceleration;
        agent.SetDestination(playerBehaviour.transform.position);
        // Plays once per entry into Chase, since this ChaseUpdate never calls SetChase again.
        FMODUnity.RuntimeManager.PlayOneShot("event:/Jumpscare_Engracita", transform.position);
        anim.SetBool("WalkPointing", true);
        anim.SetTrigger("WalkPointingT");
        anim.SetBool("Walking",false);

        SetPlayerStunned();

    }

    protected override void SetAttack()
    {
        state = State.Attack;
        agent.isStopped = true;
        currentSpeed = 0;
        timeCounter = 0;
        agent.acceleration = maxAcceleration;
        anim.SetBool("Walking", false);
        anim.SetBool("WalkPointing", false);
        anim.SetTrigger("Point");
        anim.SetBool("Pointing",true);

        // AddEngracitaEncounters is called on every attack, so each one counts as an encounter;
        // from a returned 3 onward, resurreccion is activated and placed at spawnPosition.
        if (eventManager.AddEngracitaEncounters()>=3)
        {
            PlaySound(eventReferenceResu);
            resurreccion.SetActive(true);
            resurreccion.GetComponent<Enemy_Resu>().Scream();
            resurreccion.transform.position = spawnPosition.position;
        }
        else
        {
            PlaySound(eventReferenceAttack);
        }
    }

    protected override void SetRunAway()
    {
        state = State.RunAway;
        currentSpeed = runAwaySpeed;
        timeCounter = 0;
        agent.isStopped = false;
        agent.stoppingDistance = 0;
        agent.acceleration = maxAcceleration;
        finalDestination = true;
        // Always heads to runAwayPoint, without the farthest-point choice made by the base class.
        agent.SetDestination(runAwayPoint.position);
        anim.SetBool("Pointing",false);
        anim.SetBool("RunAway", true);

    }


    /// <summary>
    /// Photos only play a sound; there is no stun.
    /// </summary>
    public override void Photoed()
    {
        PlaySound(eventReferenceRandom);
    }

    //Corrutines
    private void SetPlayerStunned()
    {
        Debug.Log("Stunning");
        playerBehaviour.StunnedState();
        // Coroutines stop when this GameObject is deactivated, so RemoveStunned runs only if the
        // object is still active after stunPlayerTime seconds.
        StartCoroutine(StunnedTimer());
    }

    IEnumerator StunnedTimer()
    {
        yield return new WaitForSeconds(stunPlayerTime);
        Debug.Log("FinishStun");
        playerBehaviour.RemoveStunned();
    }
}
