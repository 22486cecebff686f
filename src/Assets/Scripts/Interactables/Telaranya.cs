/*
 * Turns a web-like obstacle into a burnable one. The first collider tagged "Llama" that enters
 * plays a burn sound, fires the animator's Fire trigger and turns on the child particle emission.
 * After waitTime seconds, WaitToOpen stops the emission and disables the NavMeshObstacle so
 * navigation can pass. The contacted flag keeps this to a single run.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Telaranya : MonoBehaviour
{

    Animator animator;

    public float waitTime;

    NavMeshObstacle obstacle;

    ParticleSystem particles;
    /// <summary>
    /// EmissionModule is a handle into the particle system, so setting enabled on this stored copy
    /// changes the live system.
    /// </summary>
    ParticleSystem.EmissionModule emission;

    private bool contacted;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        obstacle = GetComponent<NavMeshObstacle>();

        particles = GetComponentInChildren<ParticleSystem>();
        contacted = false;

        emission = particles.emission;
        // Emission starts off and is only switched on by a burn.
        emission.enabled = false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Llama" && contacted == false)
        {
            RuntimeManager.PlayOneShot("event:/INT/Telaraña Quemar", transform.position);

            StartCoroutine(WaitToOpen());

            animator.SetTrigger("Fire");

            emission.enabled = true;

            contacted = true;
        }
    }

    IEnumerator WaitToOpen()
    {
        yield return new WaitForSeconds(waitTime);

        emission.enabled = false;

        obstacle.enabled = false;
    }
}
