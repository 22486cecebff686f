using UnityEngine;

/// <summary>
/// Turns toward target at up to 2 radians per second. A zero magnitude delta keeps the direction
/// the same length as forward.
/// </summary>
public class testrotation : MonoBehaviour
{
    public Transform target;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

        float step = 2 * Time.deltaTime;

        Vector3 directionToTarget = target.position - transform.position;
        Vector3 rotationDirection = Vector3.RotateTowards(transform.forward, directionToTarget, step, 0);

        Debug.Log(rotationDirection);

        transform.rotation = Quaternion.LookRotation(rotationDirection);

        Debug.DrawRay(transform.position, rotationDirection, Color.red);



    }
}
