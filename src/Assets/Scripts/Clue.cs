/*
 * Marks a clue found when any camera sees its renderer, and each such time has the EventManager on
 * the InputManager-tagged object recheck clues.
 */
using UnityEngine;

public class Clue : MonoBehaviour
{
    public bool isPassport;
    private bool found;
    private EventManager eventManager;

    void Start()
    {
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        found = false;
    }

    private void OnBecameVisible()
    {
        found = true;
        eventManager.CheckClues();
    }

    public bool HasBeenFound()
    {
        return found;
    }

    public bool GetPassport()
    {
        return isPassport;
    }
}
