/*
 * Drives a phone prop's screen and sound through an incoming call. While ringing, two coroutines
 * call each other to blink the screen material's emission every second, for as long as
 * receivingCall is true. Picking up clears that flag and switches the FMOD emitter to another
 * event. It then plays a dialogue line, puts the player into the calling state and ends the call
 * after callTime seconds. PlayRingTone must therefore run before PickupPhone, so that callTime is
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Mobil : MonoBehaviour
{
    AudioSource aSource;
    public AudioClip ringtone;
    public Material screenMat;
    public Texture[] textures;
    private PlayerBehaviour playerBehaviour;
    private EventManager eventManager;
    private FMOD.Studio.EventInstance instancePasos;
    private FMODUnity.StudioEventEmitter eventEmitter;
    bool receivingCall;
    int currentImage;
    float callTime;
    [SerializeField] public FMODUnity.EventReference eventReference;
    void Start()
    {
        aSource = GetComponent<AudioSource>();
        screenMat.EnableKeyword("_EMISSION");
        playerBehaviour = GetComponentInParent<PlayerBehaviour>();
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();
        eventEmitter = GetComponent<FMODUnity.StudioEventEmitter>();
        currentImage = 0;
        SwapImage(currentImage);
    }

    /// <summary>
    /// time is only stored here. It sets how long the call lasts once picked up.
    /// </summary>
    public void PlayRingTone(float time)
    {
        if(!eventEmitter.IsPlaying())
        {
            eventEmitter.Play();  
        }
        receivingCall = true;
        StartCoroutine(TurnOn());
        callTime = time;
    }

    public void PickupPhone()
    {
        screenMat.EnableKeyword("_EMISSION");
        screenMat.globalIlluminationFlags = MaterialGlobalIlluminationFlags.None;
        // Emission is forced on just above, so clearing the flag makes the blink loop stop with
        // the screen lit rather than dark.
        receivingCall = false;
        eventEmitter.Stop();
        eventEmitter.ChangeEvent(eventReference);
        eventEmitter.Play();
        eventManager.PlayLine(2);
        playerBehaviour.CallingState();
        StartCoroutine(CallTimer());
    }
    
    /// <summary>
    /// TurnOn and TurnOff each wait one second and then start the other, so the screen toggles lit
    /// and dark every second.
    /// </summary>
    IEnumerator TurnOn()
    {
        if(!receivingCall) yield break;
        screenMat.EnableKeyword("_EMISSION");
        screenMat.globalIlluminationFlags = MaterialGlobalIlluminationFlags.None;
        yield return new WaitForSeconds(1f);
        StartCoroutine(TurnOff());
    }
    IEnumerator TurnOff()
    {
        if(!receivingCall) yield break;
        screenMat.DisableKeyword("_EMISSION");
        screenMat.globalIlluminationFlags = MaterialGlobalIlluminationFlags.EmissiveIsBlack;
        yield return new WaitForSeconds(1f);
        StartCoroutine(TurnOn());
    }

    public bool ReceivingCall()
    {
        return receivingCall;
    }

    /// <summary>
    /// currentImage must stay below textures.Length, because SwapImage indexes the array directly.
    /// </summary>
    public void IncrementImage()
    {
        currentImage++;
        SwapImage(currentImage);
    }

    void SwapImage(int i)
    {
        // The same texture goes into both maps, so the image also shows while emission is lit.
        screenMat.SetTexture("_BaseMap", textures[i]);
        screenMat.SetTexture("_EmissionMap", textures[i]);
    }

    IEnumerator CallTimer()
    {
        yield return new WaitForSeconds(callTime);
        StopCall();
    }

    /// <summary>
    /// This runs from CallTimer and can also be called directly. The emitter is stopped only if it
    /// is playing.
    /// </summary>
    public void StopCall()
    {
        if(eventEmitter.IsPlaying())
        {
            eventEmitter.Stop();
        }
        playerBehaviour.RemoveCalling();
        eventManager.StopSubs();
    }
}
