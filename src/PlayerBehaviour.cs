/*
 * Drives the first-person player: Update applies look smoothing, a scripted run to a destination,
 * a gravity-like fall inside physics zones and an enemy-distance sound parameter, while other
 * callers feed input through RotatePlayer, MovePlayer, the Set*State methods and the hand-object
 * methods. Movement goes through the NavMeshAgent, and speed, footstep interval and arm animation
 * bools are rewritten by CheckRunState, CheckCrouchState and GetUp, which call one another. Flags
 * such as isDead, isStunned, gameStart, cinematic and skipCinematic gate most public methods, so
 * gameStart stays set until RunCinematic's run reaches its destination. Three coroutines loop for
 * the object's lifetime by restarting themselves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

public class PlayerBehaviour : MonoBehaviour
{

    #region Variables

    /// <summary>
    /// Filled in Start by tag: slot 0 reflex camera, 1 photo, 2 phone; SwitchRightHandObjs wraps
    /// currentObj over this length.
    /// </summary>
    private GameObject[] handObjects = new GameObject[3];
    /// <summary>
    /// Grows only through AddEnemy, with duplicates allowed, and is scanned once a second by
    /// FindClosestEnemy.
    /// </summary>
    private List<GameObject> enemies = new List<GameObject>(); //array of enemies

    [Header("Camera")]
    public float sensitivy;
    /// <summary>
    /// Holds the full sensitivity while StunnedState quarters sensitivy, so RemoveStunned can put
    /// it back.
    /// </summary>
    private float tempSensitivity;
    public float headRotationLimit;
    [Space]
    [Header("Speed")]
    public float walkingSpeed;
    public float runningSpeed;
    public float crouchSpeed;
    /// <summary>
    /// Copied into agent.speed at the start of each MovePlayer call, so a change here takes effect
    /// on the next move.
    /// </summary>
    private float currentSpeed;
    /// <summary>
    /// Pitch, clamped to ±headRotationLimit; yRotation below is yaw, never wrapped and seeded from
    /// the transform in Start.
    /// </summary>
    private float xRotation;
    public float yRotation;
    private bool isCrouch;
    /// <summary>
    /// Raw input wishes; isCrouch and isRunning are the states derived from them by
    /// CheckCrouchState and CheckRunState.
    /// </summary>
    private bool istryingtoCrouch;
    private bool istryingtoRun;
    private bool isRunning;
    [Space]
    [Header("Raycast")]
    public float rayFloorDistance;
    public float rayForwardDistance;
    public float stepHeight;
    [Space]
    [Header("Components")]
    private NavMeshAgent agent;
    public Transform head;
    public Transform arms;
    public Transform body;
    public Transform reference;
    private CapsuleCollider bodyCollider;
    private CharacterController charController;
    private Animator animator;
    public Animator animsArms;
    /// <summary>
    /// Set by UpdateLimits when a ceiling is detected above; it forces crouching regardless of
    /// input.
    /// </summary>
    private bool lowCeiling;
    [Space]
    [Header("Object Interactions")]
    private bool isSelfie;
    /// <summary>
    /// Index into handObjects of the selected object; ActivateRightHandObj reads it to decide what
    /// to show.
    /// </summary>
    public int currentObj;
    /// <summary>
    /// The object currently shown, so ActivateRightHandObj can hide it before showing the new one.
    /// </summary>
    private GameObject previousObj;

    private bool reflexActive;
    private bool phoneActive;
    private bool photoActive;
    public Reflex reflexView;
    private bool phoneOpen;
    private bool canSwitchHandObj;
    private Headbob headBob;
    private Mobil phoneFunctions;
    private UI ui;
    public Transform parentBrazos, mainCamera;
    GameObject decalsPhoto, brazoDerecho;

    private float movementY;
    private float movementX;

    [Space]
    [Header("Smoothing")]
    public bool activateSmoothing;
    public float smoothSpeed;

    private bool hasKey;

    bool isDead;
    bool isStunned;
    bool isChasedLeo;
    bool canMove, canRotate;
    bool physicsZone;
    /// <summary>
    /// Vertical speed used only while physicsZone is set; reset to 0 by SetPhysics(true).
    /// </summary>
    float acceleration;


    /// <summary>
    /// Shared by the cinematic footsteps in Update and the footsteps in MovePlayer, compared
    /// against runStep or stepTime.
    /// </summary>
    private float timeCounter;
    private float stepTime;
    public float walkStep, runStep, crouchStep;

    FMOD.Studio.EventInstance instancePasos, instance;
    public Transform destination;
    bool cinematic;
    /// <summary>
    /// gameStart is true from Start until the cinematic run reaches its destination; skipCinematic
    /// is set when the intro ends either way; isCallingState turns on one second after
    /// CallingState.
    /// </summary>
    bool gameStart, skipCinematic, isCallingState;
    /// <summary>
    /// True while the skip prompt is shown, so a second Interact press ends the call instead of
    /// showing the prompt again.
    /// </summary>
    bool interacted;

    /// <summary>
    /// Nearest enemy, refreshed each second by FindClosestEnemy and read by Update for the Risk
    /// parameter.
    /// </summary>
    public GameObject closerEnemy;

    protected FMODUnity.StudioEventEmitter eventEmitter; //FMOD

    public FMODUnity.EventReference eventReferenceRandom, eventReferenceEnemy, eventReferenceDead;
    public FMODUnity.EventReference[] eventReferencePhotos;

    bool runCine;

    #endregion

    #region Start & Updates
    void Start()
    {
        // Seeds yaw from the current facing so the first rotation does not snap the player.
        yRotation = this.transform.localEulerAngles.y;
        agent = GetComponent<NavMeshAgent>();
        bodyCollider = GetComponent<CapsuleCollider>();
        charController = GetComponent<CharacterController>();
        animator = GetComponent<Animator>();
        headBob = GetComponent<Headbob>();
        phoneFunctions = GetComponentInChildren<Mobil>();

        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();

        ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UI>();

        decalsPhoto = GameObject.FindGameObjectWithTag("Decals");
        brazoDerecho = GameObject.FindGameObjectWithTag("BrazoDerecho");
        // The right arm object is hidden at start.
        brazoDerecho.SetActive(false);

        physicsZone = false;

        currentSpeed = walkingSpeed;

        istryingtoCrouch = false;

        //handObjects[0] = Reflex
        handObjects[0] = GameObject.FindGameObjectWithTag("Reflex");
        // Only the reflex camera starts visible, matching reflexActive and currentObj 0.
        handObjects[0].SetActive(true);
        reflexActive = true;
        //handObjects[1] = Photo
        handObjects[1] = GameObject.FindGameObjectWithTag("Photo");
        handObjects[1].SetActive(false);
        photoActive = false;
        //handObjects[2] = Phone
        handObjects[2] = GameObject.FindGameObjectWithTag("Phone");
        handObjects[2].SetActive(false);
        phoneActive = false;

        currentObj = 0;
        // Pointing previousObj at slot 0 lets the first ActivateRightHandObj hide the reflex
        // camera when something else is chosen.
        previousObj = handObjects[0];
        phoneOpen = false;

        CanChangeObj(true);

        SetKey(false);
        animsArms.SetLayerWeight(3, 0); // capa del reflex 1
        animsArms.SetLayerWeight(4, 0); // capa del Movil 2
        animsArms.SetLayerWeight(5, 0); // capa de las fotos 3
        animsArms.SetLayerWeight(1, 1); //capa idle arms 0

        isDead = false;
        isStunned = false;
        isChasedLeo = false;

        instancePasos = FMODUnity.RuntimeManager.CreateInstance("event:/Pasos Tierra");

        // Movement and looking stay blocked until the cinematic run finishes or SetCanMove is
        // called.
        canMove = false;
        canRotate = false;
        gameStart = true;
        skipCinematic = false;
        isCallingState = false;
        interacted = false;
        runCine = false;
        decalsPhoto.SetActive(false);

        // StartCinematic ends the intro pose; FindClosestEnemy and PlayRandom each rerun
        // themselves forever.
        StartCoroutine(StartCinematic());
        StartCoroutine(FindClosestEnemy());
        StartCoroutine(PlayRandom());

    }

    void Update()
    {
        if(cinematic)
        {
            // runCine makes the run animation setup happen once, on the first frame of the
            // cinematic.
            if(!runCine)
            {
                Debug.Log("StartRunning");
                
                animsArms.SetBool("TakeHandsOut", false);
                animsArms.SetBool("Running", true);
                animsArms.SetBool("Walking", false);

                animsArms.SetTrigger("RunTrigger");
                runCine = true;
            }

            // Arrival within 0.5 units hands control to the player and clears gameStart, which
            // unblocks CheckRunState, Idle and DoObjectAction.
            if (Vector3.Distance(this.transform.position, destination.position) < 0.5f)
            {
                Debug.Log("StopRunning");
                animsArms.SetBool("Running", false);
                canMove = true;
                canRotate = true;
                cinematic = false;
                gameStart = false;
                destination = null;

                //cuando llego a mi destino, hago un ReLink del agente
                this.agent.enabled = false;
                this.agent.enabled = true;
            }
            else
            {
                agent.SetDestination(destination.position);
            }
            

            // The cinematic always uses the running interval, since CheckRunState is blocked and
            // does not set stepTime then.
            if (timeCounter >= runStep)
            {
                instancePasos = FMODUnity.RuntimeManager.CreateInstance("event:/Pasos Tierra"); 

                instancePasos.start();
                instancePasos.release();
                instancePasos.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));

                timeCounter = 0;
            }
            else
            {
                timeCounter += Time.deltaTime;
            }
        }

        if (isCallingState)
        {
            // First press of Interact, or release of Fire1, shows the skip prompt and starts
            // UnshowMessage, which hides it and clears interacted after four seconds.
            if ((Input.GetButtonDown("Interact") && !interacted) || (Input.GetButtonUp("Fire1") && !interacted))
            {
                // Picks the Spanish text when the selected locale is the "es" locale, otherwise
                // English.
                if(LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                {
                    ui.ShowMessage("Pulsa 'E'/'A' de nuevo para omitir", true);
                }
                else
                {
                    ui.ShowMessage("Press 'E'/'A' again to skip", true);
                }
                    
                interacted = true;

                StartCoroutine(UnshowMessage());
            }
            else if (Input.GetButtonDown("Interact") && interacted)
            {
                if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
                {
                    ui.ShowMessage("Pulsa 'E'/'A' de nuevo para omitir", false);
                }
                else
                {
                    ui.ShowMessage("Press 'E'/'A' again to skip", false);
                }
                    
                // A second Interact press within the four-second window hides the prompt and ends
                // the call.
                phoneFunctions.StopCall();
            }
        }

        if (isDead) //to block raycast
        {
            return;
        }
        
        // With smoothing, mouse input is read here each frame and the head eases toward the
        // target; arms and body use half the rate, so with smoothSpeed 10 at 60 fps the head
        // closes about 17% of the gap per frame and the arms and body about 8%.
        if (activateSmoothing)
        {
            yRotation += Input.GetAxisRaw("Mouse X") * sensitivy;
            xRotation -= Input.GetAxisRaw("Mouse Y") * sensitivy;
            xRotation = Mathf.Clamp(xRotation, -headRotationLimit, headRotationLimit);

            Quaternion headTarget = Quaternion.Euler(xRotation, yRotation, 0);
            head.rotation = Quaternion.Slerp(head.rotation, headTarget, Time.deltaTime * smoothSpeed);
            arms.rotation = Quaternion.Slerp(arms.rotation, headTarget, Time.deltaTime * (smoothSpeed / 2));

            Quaternion bodyTarget = Quaternion.Euler(0, yRotation, 0);
            body.rotation = Quaternion.Slerp(body.rotation, bodyTarget, Time.deltaTime * (smoothSpeed / 2));
            reference.rotation = Quaternion.Euler(0, yRotation, 0);

        }
        else
        {
            // Without smoothing, RotatePlayer sets the head directly, and only arms and body ease
            // toward it here.
            Quaternion armsTarget = Quaternion.Euler(xRotation, yRotation, 0);
            arms.rotation = Quaternion.Slerp(arms.rotation, armsTarget, Time.deltaTime * (smoothSpeed / 2));

            Quaternion bodyTarget = Quaternion.Euler(0, yRotation, 0);
            body.rotation = Quaternion.Slerp(body.rotation, bodyTarget, Time.deltaTime * (smoothSpeed / 2));

        }

        // Simulated fall: the transform moves by acceleration each frame, and acceleration drops
        // 0.0981 per frame until it is no longer above -9.81, about 100 frames after entering the
        // zone.
        if (physicsZone)
        {
            transform.Translate(new Vector3(0, acceleration * Time.deltaTime, 0));
            if (acceleration > -9.81f)
            {
                acceleration -= 0.0981f;
            }
        }

        if (closerEnemy != null && closerEnemy.activeInHierarchy)
        {
            // Maps distance to a 0–100 risk that grows as the enemy nears: 6 units gives 6/15*100
            // = 40, then 100 - 40 = 60; at 15 units it is 0, and beyond 15 it goes negative, such
            // as -100 at 30 units.
            float dist = Vector3.Distance(transform.position, closerEnemy.transform.position);
            dist = dist / 15;
            dist = dist * 100;
            dist = 100 - dist;

            FMODUnity.RuntimeManager.StudioSystem.setParameterByName("Risk", dist);

        }
    }
    #endregion

    public void AddEnemy(GameObject gO)
    {
        enemies.Add(gO);
    }

    /// <summary>
    /// Every second picks the enemy nearest to the player from the list; with an empty list
    /// closerEnemy becomes null, which Update skips.
    /// </summary>
    private IEnumerator FindClosestEnemy()
    {
        yield return new WaitForSeconds(1);

        GameObject closestEnemy = null;
        float closestDistance = Mathf.Infinity;

        if (enemies != null)
        {
            foreach (GameObject enemy in enemies)
            {
                float distance = Vector3.Distance(transform.position, enemy.transform.position);
                if (distance < closestDistance)
                {
                    closestEnemy = enemy;
                    closestDistance = distance;
                }
            }

            closerEnemy = closestEnemy;
        }

        // Starting a fresh copy of itself keeps the search running once a second for the object's
        // lifetime.
        StartCoroutine(FindClosestEnemy());
    }

    /// <summary>
    /// Holds the unconscious pose for 50 seconds, then starts the intro unless SkipCinematic
    /// already did it, so the start sequence runs only once.
    /// </summary>
    private IEnumerator StartCinematic()
    {
        animsArms.SetTrigger("Inconsciente");
        yield return new WaitForSeconds(50);
        if (!skipCinematic)
        {
            animsArms.SetTrigger("Start");
            animsArms.SetBool("TakeHandsOut", true);
            mainCamera.transform.SetParent(parentBrazos, true);
            skipCinematic = true;
        }
    }

    /// <summary>
    /// Ends the intro pose at once; setting skipCinematic makes StartCinematic's later check do
    /// nothing and unblocks SetObjectState and SwitchRightHandObjs.
    /// </summary>
    public void SkipCinematic()
    {
        skipCinematic = true;
        animsArms.SetTrigger("Start");
        animsArms.SetBool("TakeHandsOut", true);
        mainCamera.transform.SetParent(parentBrazos, true);
    }

    /// <summary>
    /// Update then drives the agent to destination each frame; destination must be set before this
    /// is called.
    /// </summary>
    public void RunCinematic()
    {
        cinematic = true;
    }

    /// <summary>
    /// Reattaches the camera to the head and resets its local offset and scale so it sits at the
    /// head origin.
    /// </summary>
    public void ChangeCamera()
    {
        mainCamera.transform.SetParent(head, true);
        mainCamera.transform.localPosition = Vector3.zero;
        mainCamera.transform.localScale = Vector3.one;
    }

    #region Player Functions

    /// <summary>
    /// Applies look input only when smoothing is off; with smoothing on, Update reads the mouse
    /// itself and this call does nothing.
    /// </summary>
    public void RotatePlayer(float x, float y)
    {

        if (isDead || !canRotate)
        {
            return;
        }

        if (!activateSmoothing)
        {
            yRotation += x * sensitivy;
            xRotation -= y * sensitivy;
            xRotation = Mathf.Clamp(xRotation, -headRotationLimit, headRotationLimit);
            head.rotation = Quaternion.Euler(xRotation, yRotation, 0);

            reference.rotation = Quaternion.Euler(0, yRotation, 0);

            // Moving the view can change what is overhead, so the crouch ceiling check is rerun.
            UpdateLimits();
        }
    }

    /// <summary>
    /// Moves relative to the yaw-only reference so looking up or down does not change walking
    /// direction, then updates run and crouch state and plays footsteps at the current interval.
    /// </summary>
    public void MovePlayer(float x, float y)
    {

        if (isDead)
        {
            return;
        }

        if(!canMove)
        {
            return;
        }

        movementX = x;
        movementY = y;

        agent.speed = currentSpeed;
        Vector3 move = reference.right * x + reference.forward * y;
        // Diagonal input such as (1, 1) has length 1.414 and is scaled back to 1, so diagonal
        // moves are no faster.
        if (move.magnitude > 1f)
        {
            move.Normalize();
        }

        // The agent is disabled inside a physics zone, so there the transform is translated by the
        // negated move vector instead.
        if (!physicsZone)
        {
            agent.Move(move * agent.speed * Time.deltaTime);
        }
        else
        {
            transform.Translate(-move * agent.speed * Time.deltaTime);
        }


        // CheckRunState writes walking values even while crouched; UpdateLimits runs after it so
        // that, when crouched, CheckCrouchState restores crouch speed and step time before they
        // are used.
        CheckRunState();

        UpdateLimits();

        //********** Sound Of Steps ************

        if (timeCounter >= stepTime)
        {
            RaycastHit hit;
            // Casts down from the reference; a floor tagged "Viscoso" picks the puddle footstep,
            // any other hit or no hit picks the dirt one.
            if (Physics.Raycast(reference.position, -reference.up, out hit, rayFloorDistance))  //STEPS DEPENDING ON THE FLOOR
            {
                if (hit.collider.gameObject.tag == "Viscoso")
                {
                    instancePasos = FMODUnity.RuntimeManager.CreateInstance("event:/Pasos Charco");
                }
                else
                {
                    instancePasos = FMODUnity.RuntimeManager.CreateInstance("event:/Pasos Tierra");
                }
            }
            else
            {
                instancePasos = FMODUnity.RuntimeManager.CreateInstance("event:/Pasos Tierra");
            }

            // Each step is its own event instance, started and released at once so it frees itself
            // when the sound ends.
            instancePasos.start();
            instancePasos.release();
            instancePasos.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(gameObject));

            timeCounter = 0;
        }
        else
        {
            timeCounter += Time.deltaTime;
        }
    }


    /// <summary>
    /// Only while crouched, casts upward rayFloorDistance; a hit tagged "ground" counts as a low
    /// ceiling and keeps the player crouched, anything else lets CheckCrouchState stand the player
    /// up if crouch input is off.
    /// </summary>
    private void UpdateLimits()
    {
        if (isCrouch)
        {
            RaycastHit hit;
            if (Physics.Raycast(reference.position, reference.up, out hit, rayFloorDistance))
            {
                if (hit.collider.gameObject.tag == "ground")
                {
                    lowCeiling = true;
                    CheckCrouchState();
                    return;
                }
                lowCeiling = false;
                CheckCrouchState();
            }
            else
            {
                lowCeiling = false;
                CheckCrouchState();
            }

        }


    }

    public void SetRunState(bool x)
    {
        istryingtoRun = x;
    }

    /// <summary>
    /// Running needs all of: not crouched, run held and forward input above 0, so strafing or
    /// backing up always walks; the result sets speed, step interval, arm bools and head bob.
    /// </summary>
    public void CheckRunState()
    {
        // While stunned, in the cinematic or before the game starts, the speed set by those states
        // is left untouched.
        if(isStunned || cinematic || gameStart) { return; }
        if (!isCrouch && istryingtoRun && movementY > 0)
        {
            isRunning = true;
        }
        else
        {
            isRunning = false;
        }

        if (isRunning)
        {
            currentSpeed = runningSpeed;
            stepTime = runStep;
            animsArms.SetBool("Running", true);
            animsArms.SetBool("Walking", false);
            headBob.Run();
        }
        else
        {
            currentSpeed = walkingSpeed;
            stepTime = walkStep;
            animsArms.SetBool("Walking", true);
            animsArms.SetBool("Running", false);
            headBob.Walk();
        }
    }

    /// <summary>
    /// Clears both movement bools so the arms fall back to idle, except during the intro when the
    /// run animation is scripted.
    /// </summary>
    public void Idle()
    {
        if(cinematic || gameStart) { return; }
        animsArms.SetBool("Walking", false);
        animsArms.SetBool("Running", false);
    }

    public void SetCrouchState(bool x)
    {
        istryingtoCrouch = x;

        CheckCrouchState();
    }

    /// <summary>
    /// Crouching happens when crouch is held and not running, or whenever lowCeiling is set;
    /// stunned players keep their current state.
    /// </summary>
    public void CheckCrouchState()
    {
        if (isStunned) { return; }

        if ((!isRunning && istryingtoCrouch) || (lowCeiling))
        {
            isCrouch = true;
        }
        else
        {
            isCrouch = false;
        }

        if (isCrouch)
        {
            currentSpeed = crouchSpeed;
            stepTime = crouchStep;
            animator.SetBool("crouch", isCrouch);
            // Crouching switches the agent to another agent type ID; GetUp sets it back to 0.
            agent.agentTypeID = -1372625422;
        }
        else
        {
            GetUp();
        }
    }

    /// <summary>
    /// Restores the standing agent type and animator flag, then recomputes running so speed fits
    /// the current input.
    /// </summary>
    private void GetUp()
    {
        animator.SetBool("crouch", isCrouch);
        agent.agentTypeID = 0;

        CheckRunState();
        if (isRunning)
        {
            currentSpeed = runningSpeed;
        }
        else
        {
            currentSpeed = walkingSpeed;
        }
    }

    /// <summary>
    /// Primary action for the selected object: the reflex takes a photo, the phone answers only
    /// while ringing, and the photo has none.
    /// </summary>
    public void DoObjectAction()
    {
        if (isDead || gameStart)
        {
            return;
        }
        if (reflexActive)
        {
            TakePhoto();
            //left click action for reflex
        }
        else if (phoneActive)
        {
            if (phoneFunctions.ReceivingCall())
            {
                phoneFunctions.PickupPhone();
            }
        }
        else if (photoActive)
        {
            //left click action for photo
        }
    }

    /// <summary>
    /// Reflex.PreparePhoto decides whether a shot actually happens; the arm trigger fires either
    /// way.
    /// </summary>
    void TakePhoto()
    {
        reflexView.PreparePhoto();
        animsArms.SetTrigger("TakePhoto");
    }

    /// <summary>
    /// Toggles the animator's openPhone bool and the phoneOpen flag together so they stay in step.
    /// </summary>
    void OpenPhone()
    {
        if (phoneOpen)
        {
            animator.SetBool("openPhone", false);
            phoneOpen = false;
        }
        else
        {
            animator.SetBool("openPhone", true);
            phoneOpen = true;
        }
    }

    /// <summary>
    /// Secondary action, allowed only after the intro is skipped and when not dead, stunned or in
    /// the cinematic.
    /// </summary>
    public void SetObjectState(bool x)
    {
        if (isDead || cinematic || isStunned || !skipCinematic)
        {
            return;
        }

        if (reflexActive)
        {
            // Plays the sound indexed by photos left; Reflex starts at 24, so indices 0 to 24 can
            // be read.
            if(x) { Debug.Log(reflexView.PhotosLeft()); PlaySound(eventReferencePhotos[reflexView.PhotosLeft()]); }
            //right click action for reflex
        }
        else if (phoneActive)
        {
            SetPhoneState(x);
        }
        else if (photoActive)
        {
            SetPhotoState(x);
        }
    }

    void SetPhoneState(bool x)
    {
        animsArms.SetBool("CheckPhone", x);
    }

    public void ReceiveCall(float time)
    {
        phoneFunctions.PlayRingTone(time);
    }

    public void AddMapPhone()
    {
        phoneFunctions.IncrementImage();
    }

    void SetPhotoState(bool x)
    {
        animsArms.SetBool("CheckPhoto", x);
    }

    /// <summary>
    /// Steps currentObj by i with wrap-around: from 2 with i = 1 it goes to 0, from 0 with i = -1
    /// it goes to 2. It plays a switch sound and trigger, then blocks further switching until
    /// CanChangeObj(true) is called.
    /// </summary>
    public void SwitchRightHandObjs(int i)
    {
        if (!canSwitchHandObj || isDead || cinematic || !skipCinematic)
        {
            return;
        }

        currentObj += i;

        // Any switch lets the reflex take a photo again.
        reflexView.RestartTimer();

        if (currentObj > (handObjects.Length - 1))
        {
            currentObj = 0;
            reflexActive = true;
            photoActive = false;
            phoneActive = false;
        }
        else if (currentObj < 0)
        {
            currentObj = (handObjects.Length - 1);
        }

        // The sound and trigger are chosen by the tag of the new slot; slot 0 always gets the
        // general change sound.
        if (currentObj != 0 && handObjects[currentObj].tag == "Phone")
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/INT/Movil/Flip Pantalla", transform.position);
            animsArms.SetTrigger("ChangePhone");
        }
        else if (currentObj != 0 && handObjects[currentObj].tag == "Photo")
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/INT/Camara/Sacar Foto", transform.position);
            animsArms.SetTrigger("ChangeObj");
        }
        else
        {
            FMODUnity.RuntimeManager.PlayOneShot("event:/INT/Cambio de objeto general", transform.position);
            animsArms.SetTrigger("ChangeObj");
        }


        CanChangeObj(false);
    }

    /// <summary>
    /// Hides the previously shown object, shows the selected one and sets the active flags, decals
    /// and arm layer weights from its tag, so exactly one of layers 3, 4 and 5 gets weight 1 and
    /// layer 1 gets 0.
    /// </summary>
    public void ActivateRightHandObj()
    {
        if (previousObj != null)
        {
            previousObj.SetActive(false);
        }

        handObjects[currentObj].SetActive(true);
        previousObj = handObjects[currentObj];

        //SWITCH TAG TO ACTIVATE DESACTIVATE BOOLs

        if (handObjects[currentObj].tag == "Reflex")
        {
            reflexActive = true;
            photoActive = false;
            phoneActive = false;
            decalsPhoto.SetActive(false);

            animsArms.SetLayerWeight(3, 1);
            animsArms.SetLayerWeight(4, 0);
            animsArms.SetLayerWeight(5, 0);
            animsArms.SetLayerWeight(1, 0);
        }
        else if (handObjects[currentObj].tag == "Photo")
        {
            reflexActive = false;
            photoActive = true;
            phoneActive = false;
            decalsPhoto.SetActive(true);

            animsArms.SetLayerWeight(3, 0);
            animsArms.SetLayerWeight(4, 0);
            animsArms.SetLayerWeight(5, 1);
            animsArms.SetLayerWeight(1, 0);
        }
        else if (handObjects[currentObj].tag == "Phone")
        {
            reflexActive = false;
            photoActive = false;
            phoneActive = true;
            decalsPhoto.SetActive(false);

            animsArms.SetLayerWeight(3, 0);
            animsArms.SetLayerWeight(4, 1);
            animsArms.SetLayerWeight(5, 0);
            animsArms.SetLayerWeight(1, 0);
        }
    }

    public void CanChangeObj(bool i)
    {
        canSwitchHandObj = i;
    }

    #endregion

    public void SetKey(bool b)
    {
        hasKey = b;
    }

    public bool GetKey()
    {
        return hasKey;
    }

    /// <summary>
    /// Editor-only rays: floor ray from the transform, forward, back, right and left rays at three
    /// heights offset by stepHeight, and the ceiling ray UpdateLimits uses.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Vector3 downwards = (-Vector3.up) * rayFloorDistance;
        Gizmos.DrawRay(transform.position, downwards);

        //FORWARD
        Vector3 forward = (reference.forward) * rayForwardDistance;
        Gizmos.DrawRay(reference.position, forward);
        Gizmos.DrawRay(reference.position + new Vector3(0, stepHeight, 0), forward);
        Gizmos.DrawRay(reference.position - new Vector3(0, stepHeight, 0), forward);

        //BACK
        Vector3 back = -(reference.forward) * rayForwardDistance;
        Gizmos.DrawRay(reference.position, back);
        Gizmos.DrawRay(reference.position + new Vector3(0, stepHeight, 0), back);
        Gizmos.DrawRay(reference.position - new Vector3(0, stepHeight, 0), back);

        //RIGHT
        Vector3 right = (reference.right) * rayForwardDistance;
        Gizmos.DrawRay(reference.position, right);
        Gizmos.DrawRay(reference.position + new Vector3(0, stepHeight, 0), right);
        Gizmos.DrawRay(reference.position - new Vector3(0, stepHeight, 0), right);

        //LEFT
        Vector3 left = -(reference.right) * rayForwardDistance;
        Gizmos.DrawRay(reference.position, left);
        Gizmos.DrawRay(reference.position + new Vector3(0, stepHeight, 0), left);
        Gizmos.DrawRay(reference.position - new Vector3(0, stepHeight, 0), left);

        //CEILING
        Vector3 obs = (reference.up) * rayFloorDistance;
        Gizmos.DrawRay(reference.position, obs);
    }

    #region Sound Functions

    /// <summary>
    /// Slows the player: footsteps at twice the crouch interval, look sensitivity quartered (2
    /// becomes 0.5), speed half the crouch speed; isStunned stops run and crouch checks from
    /// overwriting these.
    /// </summary>
    public void StunnedState()
    {
        isStunned = true;

        stepTime = crouchStep * 2;

        // A second call before RemoveStunned would store the already quartered value here.
        tempSensitivity = sensitivy;
        sensitivy = sensitivy / 4;

        currentSpeed = crouchSpeed / 2;

        animsArms.SetBool("Running", false);
        animsArms.SetBool("Walking", false);
    }

    public void RemoveStunned()
    {
        isStunned = false;

        sensitivy = tempSensitivity;

        currentSpeed = walkingSpeed;
    }

    /// <summary>
    /// Reuses isStunned so run and crouch checks leave the crouch speed in place during the call.
    /// </summary>
    public void CallingState()
    {
        isStunned = true;

        // The skip prompt in Update only becomes active after this one-second delay.
        StartCoroutine(DelayState());

        stepTime = crouchStep;

        currentSpeed = crouchSpeed;

        animsArms.SetBool("Running", false);
        animsArms.SetBool("Walking", false);
    }

    IEnumerator DelayState()
    {
        yield return new WaitForSeconds(1);
        isCallingState = true;
    }

    /// <summary>
    /// Clears the stun and the skip handling together and goes back to walking speed.
    /// </summary>
    public void RemoveCalling()
    {
        isStunned = false;
        isCallingState = false;

        currentSpeed = walkingSpeed;
    }

    public bool GetStunned()
    {
        return isStunned;
    }

    /// <summary>
    /// Runs once; later calls return early because isDead is set last.
    /// </summary>
    public void Dead()
    {
        if (isDead)
        {
            return;
        }
        headBob.enabled = false;
        // The camera keeps its world pose while moving under the arms so the death animation
        // carries it.
        mainCamera.transform.SetParent(parentBrazos, true);

        PlaySound(eventReferenceDead);

        animsArms.SetTrigger("Dead");

        isDead = true;
    }

    /// <summary>
    /// Attaches the player to obj at its local origin and marks it dead; the position is zeroed
    /// again after parenting so the player ends up exactly at obj's origin.
    /// </summary>
    public void DeadByResu(Transform obj)
    {
        if (isDead)
        {
            return;
        }

        headBob.enabled = false;

        isDead = true;

        animsArms.SetTrigger("Pillada");
        this.transform.localPosition = Vector3.zero;
        this.transform.SetParent(obj.transform, true);
        this.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Forces the reflex as current object if another is held, plays the hit animation and marks
    /// the player dead, which blocks input and Update after this point.
    /// </summary>
    public void CameraHit()
    {
        if (isDead) { return; }

        Debug.Log(handObjects);
        if(currentObj != 0)
        {
            currentObj = 0;
            animsArms.SetTrigger("ChangeObj");
            animsArms.SetTrigger("Golpearse");
            isDead = true;
        }
        else
        {
            animsArms.SetTrigger("Golpearse");
            isDead = true;
        }

        isDead = true;
    }

    /// <summary>
    /// Entering a physics zone resets the fall speed and disables the agent so Update and
    /// MovePlayer move the transform directly; leaving re-enables the agent.
    /// </summary>
    public void SetPhysics(bool b)
    {
        physicsZone = b;
        if (physicsZone)
        {
            acceleration = 0;
            agent.enabled = false;
        }
        else
        {
            agent.enabled = true;
        }
    }

    public void SetCanMove(bool b)
    {
        canMove = b;
    }

    /// <summary>
    /// Acts only on a change of state; on becoming chased there is a 30 in 100 chance of the enemy
    /// sound.
    /// </summary>
    public void SetBeingChasedByLeo(bool b)
    {
        if (b != isChasedLeo)
        {
            isChasedLeo = b;

            if (isChasedLeo && GetRandom() <= 30)
            {
                PlaySound(eventReferenceEnemy);
            }

        }
        else
        {
            return;
        }
    }

    public bool GetBeingChasedByLeo()
    {
        return isChasedLeo;
    }

    /// <summary>
    /// Same flow as CameraHit with the film roll animation, and it also marks the player dead.
    /// </summary>
    public void TakeOutCarrete()
    {
        if (currentObj != 0)
        {
            currentObj = 0;
            animsArms.SetTrigger("ChangeObj");
            animsArms.SetTrigger("TakeOutCarrete");
            isDead = true;
        }
        else
        {
            animsArms.SetTrigger("TakeOutCarrete");
            isDead = true;
        }
    }

    #endregion

    /// <summary>
    /// All these sounds share one emitter, so a new one stops whatever it was playing.
    /// </summary>
    public void PlaySound(FMODUnity.EventReference eventRef)
    {
        if (eventEmitter.IsPlaying())
        {
            eventEmitter.Stop();
        }
        eventEmitter.ChangeEvent(eventRef);
        eventEmitter.Play();
    }

    /// <summary>
    /// Every 300 seconds plays the ambient sound with a 50 in 100 chance, then restarts itself.
    /// </summary>
    IEnumerator PlayRandom()
    {
        yield return new WaitForSeconds(300);
        if (GetRandom() <= 50)
        {
            PlaySound(eventReferenceRandom);
        }
        StartCoroutine(PlayRandom());
    }

    int GetRandom()
    {
        // The upper bound is exclusive for integers, so this returns 1 to 100.
        return Random.Range(1, 101);
    }

    /// <summary>
    /// Hides the skip prompt after four seconds and re-arms the first-press branch in Update.
    /// </summary>
    IEnumerator UnshowMessage()
    {
        yield return new WaitForSeconds(4);
        
        if (LocalizationSettings.SelectedLocale == LocalizationSettings.AvailableLocales.GetLocale("es"))
        {
            ui.ShowMessage("Pulsa 'E'/'A' de nuevo para omitir", false);
        }
        else
        {
            ui.ShowMessage("Press 'E'/'A' again to skip", false);
        }
            
        interacted = false;
    }
}
