/*
 * Makes an Enemy that starts in Chase and treats the player as always seen, because Update sets
 * isInFov to true every frame. Photos stun it up to stuntsToRunAway times, and the next photo
 * sends it into RunAway. Its attack is a lunge three units forward at minAcceleration. When its
 * Weapon touches the player, GetPlayer puts it in Idle, where IdleUpdate pins the player's local
 * transform and turns the player's head toward lookAt.
 */
using FMODUnity;
using UnityEngine;

public class Enemy_Resu : Enemy
{

    private int stuntCounter;
    public int stuntsToRunAway;

    public Transform headPos;
    public Transform lookAt;

    protected override void Start()
    {
        base.Start();
        stuntCounter = 0;
        // Overrides the Idle set by base.Start without calling SetChase; because isInFov is always
        // true, the first ChaseUpdate calls SetChase, which restarts the stopped agent.
        state = State.Chase;
    }

    /// <summary>
    /// Resets the stun count and returns to Chase; as in Start, the next ChaseUpdate performs the
    /// full SetChase setup.
    /// </summary>
    public void InvokeAgain()
    {
        stuntCounter = 0;
        state = State.Chase;
    }
    // Update is called once per frame
    void Update()
    {
        agent.speed = currentSpeed;

        // With isInFov always true, ChaseUpdate calls SetChase every frame and attacks whenever
        // the player is within reachAttack.
        isInFov = true;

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
                StuntUpdate();
                break;

        }

    }

    protected override void IdleUpdate()
    {
        // Holds the player at its parent's origin with no local rotation for every frame spent in
        // Idle.
        playerBehaviour.transform.localPosition = Vector3.zero;
        playerBehaviour.transform.localRotation = Quaternion.identity;
        Transform m = playerBehaviour.head.transform;

        Vector3 targetD = lookAt.position - m.position;

        // RotateTowards takes a limit in radians, so the head turns at most 10 rad/s, or about
        // 0.17 rad per frame at 60 fps.
        float step = 10 * Time.deltaTime;

        Vector3 dir = Vector3.RotateTowards(m.forward, targetD, step, 0);

        m.rotation = Quaternion.LookRotation(dir);
    }

    /// <summary>
    /// Unlike the base class, the end of a stun returns to Chase; SetChase also clears isStunned,
    /// so photos count again.
    /// </summary>
    protected override void StuntUpdate()
    {
        //logica del stunt
        if (timeCounter >= stuntTime)
        {

            SetChase();
            timeCounter = 0;

        }
        else
        {
            timeCounter += Time.deltaTime;

        }
    }

    public override void Photoed()
    {
        Debug.Log("Photoed");
        if (isStunned)
        {
            return;
        }

        // With stuntsToRunAway = 3, photos one to three stun it (counter 0→3), and the fourth
        // sends it into RunAway.
        if (stuntCounter >= stuntsToRunAway)
        {
            SetRunAway();
            PlaySound(eventReferenceAttack);
        }
        else
        {
            SetStunt();
        }
    }

    /// <summary>
    /// Same as the base version but without setting the player's chased flag.
    /// </summary>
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
        anim.SetBool("Walking", true);
        weaponObj.canBeUsed = false;
    }

    protected override void SetAttack()
    {
        state = State.Attack;

        timeCounter = 0;
        // The destination is three units ahead of the current facing, reached with
        // minAcceleration; base AttackUpdate enables the weapon and returns to Chase after
        // stuntTime.
        agent.SetDestination(transform.position + transform.forward*3);
        agent.isStopped = false;
        agent.acceleration = minAcceleration;
        PlaySound(eventReferenceAttack);

        

    }

    /// <summary>
    /// Called by the Resu Weapon on contact; the Idle state entered here is what IdleUpdate uses to
    /// hold the player.
    /// </summary>
    public override void GetPlayer()
    {
        state = State.Idle;
        agent.isStopped = true;
        agent.acceleration = maxAcceleration;
        playerBehaviour.DeadByResu(headPos);
        anim.SetTrigger("Attack");
    }

    protected override void SetStunt()
    {
        state = State.Stunt;
        agent.isStopped = false;
        timeCounter = 0;
        // Stunned at half walking speed without stopping the agent, so it keeps drifting toward
        // its last destination.
        currentSpeed = walkingSpeed / 2;
        agent.acceleration = maxAcceleration;
        anim.SetBool("StunnedRun", true);
        isStunned = true;
        
        stuntCounter++;
    }

    public void Scream()
    {
        PlaySound(eventReferenceAttack);
        RuntimeManager.PlayOneShot("event:/Jumpscare_Resu", transform.position);
    }
}
