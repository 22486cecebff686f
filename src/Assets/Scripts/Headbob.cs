/*
 * Bobs the camera while the player moves. Each CheckMotion call eases the camera back toward its
 * starting local position, adds a sine-based offset, and turns it toward a point 15 units ahead of
 * the camera holder. Walk, Run and Idle only swap the amplitude and frequency used by later calls.
 * There is no Update, so CheckMotion must be called each frame from outside.
 */
using UnityEngine;

public class Headbob : MonoBehaviour
{
    [Header("Configuration")]
    [SerializeField]
    private bool _enable;

    private float currentAmplitude;
    private float currentFrequency;

    [SerializeField]
    [Range(0,0.1f)]
    private float _Amplitude = 0.015f;
    [SerializeField]
    [Range(0,30)]
    private float _frequency = 10f;
    [SerializeField]
    [Range(0,0.1f)]
    private float amplitudeIdle= 0.015f;
    [SerializeField]
    [Range(0,30)]
    private float frequencyIdle = 10f;
    [SerializeField]
    [Range(0,0.1f)]
    private float amplitudeRun= 0.015f;
    [SerializeField]
    [Range(0,30)]
    private float frequencyRun = 10f;

    [SerializeField]
    private Transform _camera;
    [SerializeField]
    private Transform _cameraHolder;

     private Vector3 _startPos;

    void Start()
    {
        _startPos = _camera.localPosition;
        currentAmplitude = _Amplitude;
        currentFrequency = _frequency;
    }

    Vector3 FootStepMotion()
    {
        Vector3 pos = Vector3.zero;
        // Vertical bob at currentFrequency and sideways sway at half that rate with double the
        // amplitude. With 10 and 0.015, the camera moves ±0.015 vertically every ~0.63 s and ±0.03
        // sideways every ~1.26 s.
        pos.y += Mathf.Sin(Time.time * currentFrequency) * currentAmplitude;
        pos.x += Mathf.Cos(Time.time * currentFrequency/2) * currentAmplitude * 2;

        return pos;

    }
    public void CheckMotion()
    {
        if(!_enable || !enabled){return;}
        ResetPosition();
        PlayMotion(FootStepMotion());
        _camera.LookAt(FocusTarget());
    }

    public void Run()
    {
        currentAmplitude = amplitudeRun;
        currentFrequency = frequencyRun;
    }

    public void Idle()
    {
        currentAmplitude = amplitudeIdle;
        currentFrequency = frequencyIdle;
    }

    public void Walk()
    {
         currentAmplitude = _Amplitude;
         currentFrequency = _frequency;
    }

     void PlayMotion(Vector3 motion)
    {
        _camera.localPosition += motion;
    }

    Vector3 FocusTarget()
    {
        Vector3 pos = new Vector3(transform.position.x, transform.position.y + _cameraHolder.localPosition.y ,transform.position.z);
        // Aiming at a point ahead at holder height keeps the bobbing camera facing roughly the
        // same spot.
        pos = pos + _cameraHolder.forward * 15.0f;
        return pos;
    }

    void ResetPosition()
    {
        if(_camera.localPosition == _startPos)
        return;
        // The Lerp factor is Time.deltaTime, so each call closes only that fraction of the gap,
        // about 1/60 at 60 fps.
        _camera.localPosition = Vector3.Lerp(_camera.localPosition, _startPos, 1 * Time.deltaTime);
    }
}
