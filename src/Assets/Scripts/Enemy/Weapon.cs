/*
 * Reports the first player contact with this trigger while canBeUsed is set; the owning enemy's
 * AttackUpdate sets that flag. Without isResu it calls EventManager.Ending_2. With isResu it calls
 * GetPlayer on the parent Enemy, plays a jumpscare and calls Ending_8. gotPlayer limits this to
 * one contact.
 */
using FMODUnity;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public bool canBeUsed;
    private EventManager eventManager;

    public bool isResu;
    private Enemy enemy;
    
    private bool gotPlayer;

    // Start is called before the first frame update
    void Start()
    {
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        canBeUsed = false;
        gotPlayer = false;

        if (isResu)
        {
            // The parent Enemy is fetched only for Resu weapons, the only case that calls
            // GetPlayer.
            enemy = GetComponentInParent<Enemy>();
        }

      
    }


    private void OnTriggerEnter(Collider collision)
    {
        if (collision.gameObject.tag == "Player" && canBeUsed && !gotPlayer)
        {
            if (!isResu)
            {
                eventManager.Ending_2();
                gotPlayer = true;
            }
            else
            {
                enemy.GetPlayer();
                gotPlayer = true;
                RuntimeManager.PlayOneShot("event:/Jumpscare_Resu",transform.position);
                eventManager.Ending_8();
            }
       
        }
    }
}
