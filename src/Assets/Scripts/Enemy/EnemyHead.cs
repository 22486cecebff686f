/*
 * Turns sightings into photos. When this object becomes visible to a camera, it casts a ray toward
 * the object tagged Reflex, limited to a distance of 16. If the first collider hit carries that
 * tag, it calls Photoed on whichever parent components the flags selected in Start: Enemy, Aranya
 * or EventObj.
 */
using UnityEngine;

public class EnemyHead : MonoBehaviour
{

    private Reflex cameraReflex;
    private Enemy enemy;
    private Aranya spider;
    private EventObj eventObj;
    private float maxDistance;

    public bool isSpider;
    public bool isEnemy;
    public bool isEventEngracita;

    // Start is called before the first frame update
    void Start()
    {
        maxDistance = 16;
        // Each flag chooses which parent component to fetch; a flag with no matching parent leaves
        // that field null.
        if (isEnemy)
        {
            enemy = GetComponentInParent<Enemy>();
        }

        if (isSpider)
        {
            spider = GetComponentInParent<Aranya>();
        }

        if (isEventEngracita)
        {
            eventObj = GetComponentInParent<EventObj>();
        }
    }

    private void OnBecameVisible()
    {
        // The Reflex object is looked up again on every visibility event rather than cached.
        cameraReflex = GameObject.FindGameObjectWithTag("Reflex").GetComponent<Reflex>();

        RaycastHit hit;
        if (Physics.Raycast(new Ray(transform.position, cameraReflex.transform.position - transform.position), out hit, maxDistance))
        {
              if (hit.collider.tag == "Reflex")
              {
                Debug.Log("Enemy hit");
                if (isEnemy)
                {
                    enemy.Photoed();
                }

                if (isSpider)
                {
                  spider.Photoed();
                }

                if (isEventEngracita)
                {
                    eventObj.Photoed();
                }
            }
              else
              {
                Debug.Log(hit.collider.name);
              }

        }
    }
}
