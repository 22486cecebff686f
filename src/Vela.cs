/*
 * Shortens a candle once per second until its height reaches a tenth of its starting scale, then
 * puts the flame out. The flame is halved every 0.2 seconds until it is a tenth of its size, while
 * the extinguish animation and sound play and EventManager starts ending 1.
 */
using UnityEngine;
using System.Collections;

public class Vela : MonoBehaviour
{
    public GameObject vela;
    public GameObject fuegito;
    public float consumeTime;
    public GameObject lights;
    private EventManager eventManager;
    private Animator animator;
    private float startLength;
    private float minLength;
    private float difference;
    private float speed;
    private float currentLength;
    private float currentSize;
    private float minSize;

    private void Start()
    {
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        animator = GetComponentInChildren<Animator>();
        startLength = vela.transform.localScale.y;
        minLength = startLength/10;
        difference = startLength - minLength;
        // For example, with a start height of 1 and consumeTime 90, minLength is 0.1 and speed is
        // 0.01 per one-second step, about 90 steps. consumeTime must be positive.
        speed = difference / consumeTime;

        currentLength = vela.transform.localScale.y;

        currentSize = fuegito.transform.localScale.y;
        minSize = currentSize / 10;
        StartCoroutine(OnCoroutine());
    }

    IEnumerator OnCoroutine()
    {
        while(currentLength > minLength)
        {
            vela.transform.localScale -= new Vector3(0, speed, 0);
            currentLength = vela.transform.localScale.y;
            yield return new WaitForSeconds(1);


        }
        ApagerFuegito();
    }
    public void ApagerFuegito()
    {
        StartCoroutine(ReduceFire());

        animator.SetTrigger("Apagar");
        FMODUnity.RuntimeManager.PlayOneShot("event:/Vela_Apagar", transform.position);

        eventManager.Ending_1();
    }

    /// <summary>
    /// A flame of scale 1 goes to 0.5, 0.25, 0.125 and then 0.0625, four halvings over about 0.8
    /// seconds, before it is deactivated.
    /// </summary>
    IEnumerator ReduceFire()
    {
        while(currentSize > minSize)
        {
            fuegito.transform.localScale /= 2;
            currentSize = fuegito.transform.localScale.y;
            yield return new WaitForSeconds(0.2f);
        }
        fuegito.SetActive(false);
    }
}
