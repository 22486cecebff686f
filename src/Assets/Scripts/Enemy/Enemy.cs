/*
 * Runs a navigation-mesh enemy through a per-frame state machine. Each Update first refreshes
 * isInFov from a view-cone-and-line-of-sight test against the player. It then dispatches to the
 * update method of the current State. The Set* methods enter states by reconfiguring the agent,
 * the animator and, in some cases, the weapon flag and the player's chased flag; the *Update
 * methods decide when to switch. timeCounter is one timer shared by Idle, Chase, Attack and Stunt,
 * and every Set* method zeroes it. Photoed is the outside trigger into Stunt, which leads to
 * RunAway and then deactivation; subclasses override the virtual members to change this flow.
 */
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    // Su funcion es ser la base de un enemigo comun que usa el FOV

    public enum State { Idle, Patrol, Chase, Attack, Stunt, RunAway}

    protected NavMeshAgent agent;
    protected Weapon weaponObj;
    /// <summary>
    /// Read by Update's switch every frame; the Set* methods write it together with the matching
    /// agent and animator setup.
    /// </summary>
    public State state;

    /// <summary>
    /// maxAngle is the half-width of the view cone in degrees: InFOV accepts up to maxAngle on
    /// either side of forward, and OnDrawGizmos draws both edges.
    /// </summary>
    [Header("Detect Adjustments")]
    public float maxAngle;
    /// <summary>
    /// Radius of the overlap sphere and length of the line-of-sight ray in InFOV.
    /// </summary>
    public float maxRadius;
    /// <summary>
    /// Distance at which a patrol point or the run-away destination counts as reached.
    /// </summary>
    public float reachDistance;
    /// <summary>
    /// Radius for IsClose, which has no angle test, so the player is noticed here even behind the
    /// enemy.
    /// </summary>
    public float backDistance;
    /// <summary>
    /// Chase turns into Attack only when the player is in the cone and nearer than this.
    /// </summary>
    public float reachAttack;
    protected float currentAngle;
    protected float currentRadius;

    [Header("Speed Agent Adjustments")]
    public float maxAcceleration;
    public float minAcceleration;
    /// <summary>
    /// Copied into agent.speed at the top of every Update, so states change speed by writing this
    /// field rather than the agent.
    /// </summary>
    protected float currentSpeed;
    public float walkingSpeed;
    public float runAwaySpeed;

    [Header("Counters")]
    public float timeCounter;
    public float idleTime;
    public float extraChaseTime;
    /// <summary>
    /// Used both as the stun length and as the attack length in AttackUpdate.
    /// </summary>
    public float stuntTime;

    /// <summary>
    /// Patrol points visited in order by GoNextPoint; they are indexed directly, so the array must
    /// not be empty.
    /// </summary>
    public Transform[] points;
    public Transform runAwayPoint;
    /// <summary>
    /// Set by SetRunAway and read by RunAwayUpdate; it is null until SetRunAway has run.
    /// </summary>
    private Transform destination;
    /// <summary>
    /// Index into points; GoNextPoint increments it before use and wraps it to 0.
    /// </summary>
    public int currentPoint;
    protected int fartherPoint;

    // Bools
    [HideInInspector]public bool isInFov;
    /// <summary>
    /// Set by SetStunt and cleared by SetIdle and SetChase; while true, Photoed does nothing.
    /// </summary>
    protected bool isStunned;
    protected bool finalDestination;


    // Scripts
    protected PlayerBehaviour playerBehaviour;
    protected Animator anim;
    protected GameObject headProp;


    // Audios
    public FMODUnity.StudioEventEmitter eventEmitter;
    public FMODUnity.EventReference eventReferenceRandom;
    public FMODUnity.EventReference eventReferenceAttack;
    public FMODUnity.EventReference eventReferenceBad;


    //OTHER
    public float playerDistance;

    protected virtual void Start()
    {
        // Finds the player by its tag; the lookups must precede SetIdle, which uses agent, anim,
        // playerBehaviour and eventEmitter.
        playerBehaviour = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();
        anim = GetComponentInChildren<Animator>();
        weaponObj = GetComponentInChildren<Weapon>();
        agent=GetComponent<NavMeshAgent>();
        isStunned = false;
        SetIdle();
        // SetIdle already advanced currentPoint once, so this is a second step: with three points
        // and an Inspector value of 0, the index goes 0 → 1 → 2.
        GoNextPoint();
        currentSpeed = walkingSpeed;
        finalDestination = false;
        AddToList();
    }

    /// <summary>
    /// Registers this enemy with the player; virtual so that subclasses can change how registration
    /// is done.
    /// </summary>
    protected virtual void AddToList()
    {
        playerBehaviour.AddEnemy(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
        agent.speed = currentSpeed;

        // Refreshed every frame before the state logic, so all state updates in a frame see the
        // same detection result.
        if (InFOV(transform, playerBehaviour.transform, maxAngle, maxRadius))
        {
            isInFov = true;
        }
        else
        {
            isInFov = false;
        }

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
            case State.Stunt:
                StuntUpdate();
                break;
            case State.RunAway:
                RunAwayUpdate();
                break;
            case State.Attack:
                AttackUpdate();
                break;

        }
    }

    //IDLE
    protected virtual void IdleUpdate()
    {
        //Lógica del Idle

        //Backup logic
        if (timeCounter >= idleTime)
        {
            // After idleTime seconds the enemy leaves Idle and walks to the point chosen by
            // SetIdle's GoNextPoint.
            SetPatrol();
            timeCounter = 0;
        }
        else
        {
            timeCounter += Time.deltaTime;
        }

        //Player detection Logic

        if (isInFov
            || IsClose(transform, playerBehaviour.transform, backDistance))
        {
            SetChase();
            Debug.Log("IdleCalling");
        }

    }
    //PATROL

    protected virtual void PatrolUpdate()
    {
        //Lógica de obtener próximo punto
        agent.SetDestination(points[currentPoint].position);

        // Reaching a point switches to Idle, and SetIdle advances currentPoint, so the next patrol
        // heads to the following point.
        if (Vector3.Distance(transform.position, points[currentPoint].position) < reachDistance)
        {
            SetIdle();
        }

        //Player detection Logic

        if (isInFov 
            || IsClose(transform, playerBehaviour.transform, backDistance))
        {
            SetChase();
        }


    }
    //CHASE
    protected virtual void ChaseUpdate()
    {
        //Lógica de chase
        if (!isInFov && !IsClose(transform, playerBehaviour.transform, backDistance))
        {
            // Once the player is lost, the enemy keeps heading to the player's live position for
            // up to extraChaseTime seconds before giving up to Idle.
            agent.SetDestination(playerBehaviour.transform.position);

            if (timeCounter >= extraChaseTime)
            {
                SetIdle();
                timeCounter = 0;
            }
            else
            {
                timeCounter += Time.deltaTime;
            }
        }
        else
        {
            // While the player is seen or close, SetChase runs every frame; this re-targets the
            // agent and zeroes the lost-sight timer.
            SetChase();
            timeCounter = 0;
        }
        //Player detection Logic

        if (isInFov
            && Vector3.Distance(transform.position,playerBehaviour.transform.position)<reachAttack)
        {
            SetAttack();
        }


    }

    protected virtual void AttackUpdate()
    {
        // The weapon is enabled for every frame of Attack; SetPatrol and SetChase switch it off
        // again.
        weaponObj.canBeUsed = true;

        //Logica de que si llegamos al punto, se vuelve a patrullar o ir a chase
        if (timeCounter >= stuntTime)
        {
            // When the attack ends, the enemy resumes the chase if the player is still detected;
            // otherwise it moves on to the next patrol point.
            if (isInFov
               || IsClose(transform, playerBehaviour.transform, backDistance))
            {
                SetChase();
            }
            else
            {
                GoNextPoint();
                SetPatrol();
            }
            timeCounter = 0;
        }
        else
        {
            timeCounter += Time.deltaTime;

        }
    }

    //STUNT
    protected virtual void StuntUpdate()
    {
        //logica del stunt
        if (timeCounter>=stuntTime)
        {   
            // When the stun ends, the enemy always runs away; there is no return to Idle or Chase
            // from here.
            SetRunAway();
            timeCounter = 0;

        }
        else
        {
            timeCounter += Time.deltaTime;
            
        }
    }

    //RUN AWAY
    protected virtual void RunAwayUpdate()
    {
        // Arriving within reachDistance of the chosen destination deactivates the whole
        // GameObject.
        if (Vector3.Distance(transform.position, destination.position) < reachDistance)
        {
            this.gameObject.SetActive(false);
        }
    }


    public virtual void Photoed()
    {
        // Photos taken during a stun are ignored, so the stun timer is not restarted.
        if (isStunned)
        {
            return;
        }

        SetStunt();

    }

    /// <summary>
    /// Repeats Start's setup except the emitter lookup and AddToList, so the enemy is not
    /// registered with the player a second time.
    /// </summary>
    public void SetActiveFromZone()
    {
        playerBehaviour = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
        anim = GetComponentInChildren<Animator>();
        weaponObj = GetComponentInChildren<Weapon>();
        agent = GetComponent<NavMeshAgent>();
        isStunned = false;
        SetIdle();
        GoNextPoint();
        currentSpeed = walkingSpeed;
        finalDestination = false;
    }

    //Métodos para llamar estados
    protected virtual void SetIdle()
    {
        state = State.Idle;
        currentAngle = maxAngle;
        currentRadius = maxRadius;
        currentSpeed = walkingSpeed;
        isStunned = false;
        timeCounter = 0;
        // The agent is stopped here, but GoNextPoint below still sets the next destination, so
        // SetPatrol only has to unstop it.
        agent.isStopped = true;
        agent.acceleration = maxAcceleration;
        anim.SetBool("Walking", false);
        anim.SetBool("StunnedRun", false);
        GoNextPoint();
        playerBehaviour.SetBeingChasedByLeo(false);
        // GetRandom yields 1–100, so values 1–20 give a 20% chance of the random sound.
        if (GetRandom() <= 20)
        {
            PlaySound(eventReferenceRandom);
        } 
    }

    protected virtual void SetPatrol()
    {
        state = State.Patrol;
        currentAngle = maxAngle;
        currentSpeed = walkingSpeed;
        currentRadius = maxRadius;
        timeCounter = 0;
        agent.isStopped = false;
        // With a stopping distance of 0 the agent goes all the way to the point, letting the
        // reachDistance check in PatrolUpdate fire.
        agent.stoppingDistance = 0;
        agent.acceleration = maxAcceleration;
        anim.SetBool("Walking",true);
        weaponObj.canBeUsed = false;
        playerBehaviour.SetBeingChasedByLeo(false);
    }
    protected virtual void SetChase()
    {
        state = State.Chase;
        currentSpeed = walkingSpeed;
        isStunned = false;
        timeCounter = 0;
        agent.isStopped = false;
        agent.stoppingDistance = 0;
        agent.acceleration = maxAcceleration;
        agent.SetDestination(playerBehaviour.transform.position);
        anim.SetBool("Walking", true);
        weaponObj.canBeUsed = false;
        playerBehaviour.SetBeingChasedByLeo(true);
    }

    protected virtual void SetAttack()
    {
        state = State.Attack;
        // Stops the agent and sets currentSpeed to 0 so the next Update also zeroes agent.speed;
        // the weapon itself is enabled in AttackUpdate.
        agent.isStopped = true;
        currentSpeed = 0;
        timeCounter = 0;
        agent.acceleration = maxAcceleration;
        anim.SetBool("Walking", false);
        anim.SetTrigger("Attack");
        playerBehaviour.SetBeingChasedByLeo(true);
        PlaySound(eventReferenceAttack);
    }

    protected virtual void SetStunt()
    {
        state = State.Stunt;
        currentAngle = 0;
        currentRadius = 0;
        currentSpeed = 0;
        timeCounter = 0;
        // Marks the stun so that Photoed ignores further photos until SetIdle or SetChase clears
        // it.
        isStunned = true;
        agent.isStopped = true;
        agent.acceleration = maxAcceleration;
        PlaySound(eventReferenceBad);
        anim.SetBool("Walking", false);
        anim.SetTrigger("Stunned");
        anim.SetBool("StunnedRun", true);
    }


    protected virtual void SetRunAway()
    {
        state = State.RunAway;
        currentSpeed = runAwaySpeed;
        timeCounter = 0;
        agent.isStopped = false;
        agent.stoppingDistance = 0;
        agent.acceleration = maxAcceleration;
        finalDestination = true;

        // Picks whichever of the two candidates is farther: if the farthest patrol point is 12 m
        // away and runAwayPoint is 20 m away, runAwayPoint wins.
        if (Vector3.Distance(transform.position, points[GoFartherPoint()].position) < Vector3.Distance(transform.position, runAwayPoint.position))
        {
            destination = runAwayPoint;
            agent.SetDestination(runAwayPoint.position);
        }
        else
        {
            destination = points[GoFartherPoint()];
            agent.SetDestination(destination.position);
        }

        Debug.Log(Vector3.Distance(transform.position, points[GoFartherPoint()].position).ToString() + ", "+Vector3.Distance(transform.position, runAwayPoint.position).ToString());

        anim.SetBool("StunnedRun", true);
        playerBehaviour.SetBeingChasedByLeo(false);
    }

    /// <summary>
    /// Empty hook; Weapon calls it for a Resu weapon, and Enemy_Resu overrides it.
    /// </summary>
    public virtual void GetPlayer()
    {
        
    }


    //******Métodos para informarle al enemigo

        protected virtual void GoNextPoint()
        {

        // Advances and wraps: with three points, index 2 becomes 3, which wraps to 0.
        currentPoint++;

        if (currentPoint >= points.Length)
        {
            currentPoint = 0;
        }

        agent.SetDestination(points[currentPoint].position);

        }

        /// <summary>
        /// Returns the index of the point farthest from the enemy; ties keep the earlier index, and
        /// an empty array returns the previous fartherPoint.
        /// </summary>
        private int GoFartherPoint()
        {
        float currentFarter = 0;

            for (int i = 0; i < points.Length; i++)
            {
                float t = Vector3.Distance(transform.position, points[i].position);

                if (t > currentFarter)
                {
                currentFarter = t;
                fartherPoint = i;
                }

            }

            return fartherPoint;
        }

    //Sonidos
    protected void PlaySound(FMODUnity.EventReference refe)
    {   
        Debug.Log("Tryning to say something");
        // Stops any event that is already playing before the emitter is switched to the new
        // reference and started.
        if (eventEmitter != null && eventEmitter.IsPlaying())
        {
            Debug.Log("Tryning to stop");
            eventEmitter.Stop();
        }

        eventEmitter.ChangeEvent(refe);
        eventEmitter.Play();
    }



    //Metodos Útiles

    protected int GetRandom()
    {
        // The integer overload of Random.Range excludes its upper bound, so the result is 1 to 100
        // inclusive.
        return Random.Range(1, 101);
    }

    /// <summary>
    /// Public entry that lets outside code send this enemy into RunAway.
    /// </summary>
    public void RunAwayAll()
    {
        SetRunAway();
    }

    //EN CASO QUE SEA NUEVO AIVISION
    public static bool InFOV(Transform startPoint, Transform target, float maxAngle, float maxRadius)
        {
        //Se crean cosas necesarias(sphere norm)

        Collider[] overlaps = new Collider[100];


        // The buffer holds 100 colliders; if more overlap the sphere, the extra ones are dropped
        // and the target may be missed.
        int count = Physics.OverlapSphereNonAlloc(startPoint.position, maxRadius, overlaps);

            for (int i = 0; i < count; i++)
            {
            if (overlaps[i] != null && overlaps[i].transform == target)
            {
                //Distancia entre target y enemigo
                Vector3 directionBetween = (target.position - startPoint.position).normalized;
                // Removes the vertical part so only the horizontal angle counts; Vector3.Angle
                // ignores length, so the vector needs no renormalizing.
                directionBetween.y *= 0;


                //if esta dentro del ángulo máximo
                if (Vector3.Angle(startPoint.forward, directionBetween) <= maxAngle)
                {
                    RaycastHit hit;

                    // Line of sight: the first thing the ray hits within maxRadius must be the
                    // target's own transform, so anything in between blocks detection.
                    if (Physics.Raycast(new Ray(startPoint.position, target.position - startPoint.position), out hit, maxRadius))
                    {
                        if (hit.transform == target)
                        {
                            return true;
                        }
                    }

                }

            }
            }



        return false;
        }

    /// <summary>
    /// Same as InFOV without the angle test, so it detects the target in any direction within
    /// maxRadius when nothing blocks the line of sight.
    /// </summary>
    public bool IsClose(Transform startPoint, Transform target, float maxRadius)
    {
        Collider[] overlaps = new Collider[100];


        int count = Physics.OverlapSphereNonAlloc(startPoint.position, maxRadius, overlaps);

        for (int i = 0; i < count; i++)
        {
            if (overlaps[i] != null && overlaps[i].transform == target)
            {
                
                RaycastHit hit;

               
                if (Physics.Raycast(new Ray(startPoint.position, target.position - startPoint.position), out hit, maxRadius))
                {
                 
                    if (hit.transform == target)
                    {
                      
                        return true;
                    }
                }
            }
        }
        return false;
    }


    //Aquí podemos modificar el gizmo para mostrar lo que deseamos
    public virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(transform.position, maxRadius);

        // Turns forward by plus and minus maxAngle about the up axis and scales it by maxRadius to
        // draw the two edges of the view cone.
        Vector3 angle1 = Quaternion.AngleAxis(maxAngle, transform.up) * transform.forward * maxRadius;
        Vector3 angle2 = Quaternion.AngleAxis(-maxAngle, transform.up) * transform.forward * maxRadius;

        Gizmos.color = Color.blue;
        Gizmos.DrawRay(transform.position, angle1);
        Gizmos.DrawRay(transform.position, angle2);


        if (!isInFov)
        {
            Gizmos.color = Color.red;

        }
        else
        {
            Gizmos.color = Color.green;

        }
        Gizmos.color = Color.black;
        Gizmos.DrawRay(transform.position, transform.forward * maxRadius);



    }
}
