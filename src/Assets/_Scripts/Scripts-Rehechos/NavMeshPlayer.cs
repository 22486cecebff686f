using UnityEngine;
using UnityEngine.AI;

public class NavMeshPlayer : MonoBehaviour
{
    [SerializeField] private NavMeshAgent agent;

    private Vector3 TargetDirection;

    [SerializeField, Range(0, 0.99f)]
    private float Smoothing = 0.25f;

    private float LerpTime;

    [SerializeField]
    private float TargetLerpSpeed = 1.0f;

    private Vector3 LastDirection;

    private Vector3 MovementVector;

    public float headRotationLimit;
    private float xRotation;
    private float yRotation;
    public float sensitivyX;
    public float sensitivyY;

    public Transform head;
    public Transform reference;

    void Awake()
    {
        agent = GetComponent<NavMeshAgent>();
        // The cursor is locked and hidden so mouse deltas turn the view instead of moving a
        // pointer.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    void Update()
    {
        // Raw axes skip Unity's input smoothing. The zero checks avoid calls on idle frames.
        if (Input.GetAxisRaw("Mouse X") != 0 || Input.GetAxisRaw("Mouse Y") != 0)
        {
            float x = Input.GetAxisRaw("Mouse X"); //Lo guardamos en una variable para poder mandar la rotacion por parámetro en RotatePlayer
            float y = Input.GetAxisRaw("Mouse Y"); //Lo guardamos en una variable para poder mandar la rotacion por parámetro en RotatePlayer
            RotatePlayer(x, y);
        }
        if (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0)
        {
            float x = Input.GetAxisRaw("Horizontal"); //Lo guardamos en una variable para poder mandar el movimiento por parámetro en MovePlayer
            float y = Input.GetAxisRaw("Vertical"); //Lo guardamos en una variable para poder mandar el movimiento por parámetro en MovePlayer
            MovePlayer(x, y);
        }

        // The agent type changes only while Crouch is held, and release always restores type 0.
        if(Input.GetButtonDown("Crouch"))
        {
            SetCrouchState(true);              
        }
        else if(Input.GetButtonUp("Crouch")) 
        {
            SetCrouchState(false);
        }
    }

    public void MovePlayer(float x, float y) //Función de movimiento
    {
        // Movement follows the body's facing. A diagonal of (1,1) has length 1.41 and is
        // normalized to 1, so it is never faster than straight movement.
        Vector3 move = transform.right * x + transform.forward * y; 
        if(move.magnitude > 1)
            move.Normalize();
       //Movimiento con navmesh
        agent.Move(move * agent.speed * Time.deltaTime);
    }

    private void SetCrouchState(bool isCrouch)
    {
        if(isCrouch)
        {
            agent.agentTypeID = -1372625422;
        }
        else
        {
            agent.agentTypeID = 0;
        }
    }


    void DoOldInputSystemMovement()
    {

        MovementVector = Vector3.zero;

        if (Input.GetKey(KeyCode.W))
            MovementVector += Vector3.forward;
        if (Input.GetKey(KeyCode.A))
            MovementVector += Vector3.left;
        if (Input.GetKey(KeyCode.D))
            MovementVector += Vector3.right;
        if (Input.GetKey(KeyCode.S))
            MovementVector += Vector3.back;

        MovementVector.Normalize();

        //Reset our Lerp time if a new direction is provided
        if (MovementVector != LastDirection)
            LerpTime = 0.0f;

        LastDirection = MovementVector;

        //Determine the new TargetDirection for the NavMeshAgent
        //Where we lerp by a percentage based on the calculated smoothing, target speed, and lerp time
        //Multiplied by the inverse smoothing to ensure at 1.0f smoothing we don't move
        TargetDirection = Vector3.Lerp(TargetDirection, MovementVector, Mathf.Clamp01(LerpTime * TargetLerpSpeed * (1.0f - Smoothing)));

        //Move our agent
        agent.Move(TargetDirection * agent.speed * Time.deltaTime);


        //Get our current look vector
        Vector3 lookVector = MovementVector.normalized;

        //Lerp from our current rotation to our look direction
        if (lookVector != Vector3.zero)
            agent.transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(lookVector), Mathf.Clamp01(LerpTime * TargetLerpSpeed * (1.0f - Smoothing)));

        //Update our LerpTime
        LerpTime += Time.deltaTime;

    }


    void LateUpdate()
    {
        
    }

    public void RotatePlayer(float x, float y) //Función de rotación
    {

        // Yaw accumulates without bounds. Only pitch is clamped to ±headRotationLimit degrees.
        yRotation += x * sensitivyX; //Asigno los parámetros de x e y multiplicados por la sensibilidad en cada eje
        xRotation -= y * sensitivyY;

        xRotation = Mathf.Clamp(xRotation, -headRotationLimit, headRotationLimit); //Clampeo la rotación

        // The head takes pitch and yaw as a world rotation, while the body takes only yaw, so the
        // body stays upright when looking up or down.
        head.rotation = Quaternion.Euler(xRotation, yRotation, 0); //Rotas la cabeza
        transform.rotation = Quaternion.Euler(0, yRotation, 0); //Rotas el player

    }
}
