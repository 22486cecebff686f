/*
 * Runs the handheld reflex camera: a shot is allowed once per RestartTimer and only while film
 * remains, and taking it renders the child camera to its render texture, saves a PNG and
 * decrements the 24-shot counter. When the counter hits zero and the event manager reports no
 * clues, Ending_5 is triggered.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class Reflex : MonoBehaviour
{
    private Camera reflexView;
    Animator animator;
    EventManager eventManager;
    private int photosLeft;
    private bool canTakePhoto;

    void Start()
    {
        reflexView = GetComponentInChildren<Camera>();
        animator = GetComponent<Animator>();
        eventManager = GameObject.FindGameObjectWithTag("InputManager").GetComponent<EventManager>();

        photosLeft = 24;
        canTakePhoto = true;

        reflexView.enabled = false;
    }

    /// <summary>
    /// Only starts the shot animation and flash; canTakePhoto stays false until RestartTimer, so
    /// repeated clicks do nothing.
    /// </summary>
    public void PreparePhoto()
    {
        if (canTakePhoto && photosLeft > 0)
        {
            animator.SetTrigger("TakePhoto");
            canTakePhoto = false;
            FMODUnity.RuntimeManager.PlayOneShot("event:/INT/Camara/Flash Camara", transform.position);
        }
    }

    void TakePhoto()
    {
        // The camera is enabled just long enough to render one frame into its target texture.
        if (photosLeft > 0)
        {
            reflexView.enabled = true;

            Texture2D imageOverview = RTImage(reflexView);
            StartCoroutine(SaveImage(imageOverview));

            photosLeft -= 1;

            reflexView.enabled = false;

            // Using the last shot without the clues collected ends the game through Ending_5.
            if(photosLeft <= 0 && !eventManager.GetClues())
            {
                eventManager.Ending_5();
            }
        }
        else
        {
            //playSound photo empty
            FMODUnity.RuntimeManager.PlayOneShot("event:/INT/Camara/Carrete Agotado", transform.position);
            Debug.Log("NoPhotosLeft");
        }
    }

    public int PhotosLeft()
    {
        return photosLeft;
    }



    /// <summary>
    /// Called by PlayerBehaviour on each hand-object switch to allow another shot.
    /// </summary>
    public void RestartTimer()
    {
        canTakePhoto = true;
    }

    /// <summary>
    /// Renders the camera into its target texture and copies that into a new Texture2D, restoring
    /// the previously active render texture afterwards.
    /// </summary>
    Texture2D RTImage(Camera camera)
    {
        // The Render Texture in RenderTexture.active is the one
        // that will be read by ReadPixels.
        var currentRT = RenderTexture.active;
        RenderTexture.active = camera.targetTexture;

        // Render the camera's view.
        camera.Render();

        // Make a new texture and read the active Render Texture into it.
        Texture2D image = new Texture2D(camera.targetTexture.width, camera.targetTexture.height);
        image.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
        image.Apply();

        // Replace the original active Render Texture.
        RenderTexture.active = currentRT;
        return image;
    }
    IEnumerator SaveImage(Texture2D screenshotTexture)
    {
        // The PNG bytes are taken before the texture is destroyed, so only the bytes are kept.
        byte[] _bytes = screenshotTexture.EncodeToPNG();
        Destroy(screenshotTexture);
        int i = 0;
        string _screenshotFilename = Application.dataPath + "/Baptisterio_Data" + i + ".png";
        // Tries Baptisterio_Data0.png, Baptisterio_Data1.png and so on, writing to the first free
        // name; if all 300 names exist, nothing is written.
        for (int j = 0; j < 300; j++)
        {
            if (!File.Exists(_screenshotFilename))
            {
                File.WriteAllBytes(_screenshotFilename, _bytes);
                Debug.Log("Taking Screenshot " + _screenshotFilename);
                yield break;
            }
            i++;
            _screenshotFilename = Application.dataPath + "/Baptisterio_Data" + i + ".png";
        }
        yield break;
    }

}
