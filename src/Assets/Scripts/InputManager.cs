/*
 * Polls input each frame and routes it. The pause button toggles pause through UI and GameManager,
 * and other input drives PlayerBehaviour and Headbob. Any "if (paused) return" exits the whole
 * Update, so while paused every check after that one is skipped for the frame. Resume is public so
 * it can also be called from outside.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class InputManager : MonoBehaviour
{
  PlayerBehaviour playerBe;
  GameManager gameManager;
  Headbob headBob;
  UI ui;
  bool paused;

  bool pressed;
  // Start is called before the first frame update
  void Start()
  {
    Cursor.lockState = CursorLockMode.Locked;
    Cursor.visible = false;
    playerBe = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerBehaviour>();
    headBob = GameObject.FindGameObjectWithTag("Player").GetComponent<Headbob>();
    ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UI>();
    gameManager = GetComponent<GameManager>();
    paused = false;
    pressed = false;
  }

  // Update is called once per frame
  void Update()
  {
      if (Input.GetButtonDown("Pause"))
      {
        if(paused == false)
        {
          ui.PauseGame();
          gameManager.PauseGame();
          paused = true;
        }else
        {
          // A second press of the pause button resumes.
          Resume();
        }
      }

    //************* Camera Movement **************
    //Mouse
    if (Input.GetAxisRaw("Mouse X") != 0 || Input.GetAxisRaw("Mouse Y") != 0)
    {
      if (paused) { return; }

      float x = Input.GetAxisRaw("Mouse X");
      float y = Input.GetAxisRaw("Mouse Y");
      playerBe.RotatePlayer(x, y);
    }
    //Controller
    if (Input.GetAxisRaw("Controller X") != 0 || Input.GetAxisRaw("Controller Y") != 0)
    {
      if (paused) { return; }

      float x = Input.GetAxisRaw("Controller X");
      float y = Input.GetAxisRaw("Controller Y");
      playerBe.RotatePlayer(x, y);
    }

    //************* Player Movement **************
    //moving
    if (Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0)
    {
      
      // While paused, movement input goes to ui.GetLastSelected instead of the player.
      if (paused) { ui.GetLastSelected();return; }

      float horizontalMove = Input.GetAxisRaw("Horizontal");
      float verticalMove = Input.GetAxisRaw("Vertical");
      playerBe.MovePlayer(horizontalMove, verticalMove);
      headBob.CheckMotion();
    }
    //not moving
    if (Input.GetAxisRaw("Horizontal") == 0 && Input.GetAxisRaw("Vertical") == 0)
    {
      // There is no pause check here, so the idle state and the headbob reset also run while
      // paused.
      playerBe.Idle();
      headBob.Idle();
      headBob.CheckMotion();
    }

    //************* Player Actions **************
    //running
    if (Input.GetButtonDown("Run"))
    {
      if (paused) { return; }
      playerBe.SetRunState(true);
    }
    else if (Input.GetButtonUp("Run"))
    {
      if (paused) { return; }
      playerBe.SetRunState(false);
    }
    //crouching
    if (Input.GetButtonDown("Crouch"))
    {
      if (paused) { return; }
      playerBe.SetCrouchState(true);
    }
    else if (Input.GetButtonUp("Crouch"))
    {
      if (paused) { return; }
      playerBe.SetCrouchState(false);
    }
    //do action
    if (Input.GetButtonDown("Fire1")) //Mouse Button 1 - F
    {
      if (paused) { return; }
      playerBe.DoObjectAction();
    }
    // Unlike the mouse button, this calls DoObjectAction every frame the trigger is held.
    if (Input.GetAxis("Fire1Controller") > 0)
    {
      if (paused) { return; }
      playerBe.DoObjectAction();
    }
    // pressed turns the analog trigger into single press and release events, matching
    // GetButtonDown and GetButtonUp for Fire2.
    if (Input.GetAxisRaw("Fire2Controller") > 0 && !pressed)
    {
      if (paused) { return; }
        playerBe.SetObjectState(true);
        pressed = true;
    }
    if (Input.GetAxisRaw("Fire2Controller") <= 0 && pressed)
    {
      if (paused) { return; }
        playerBe.SetObjectState(false);
        pressed = false;
    }
    //aim object
    if (Input.GetButtonDown("Fire2")) //Mouse Button 2
    {
      if (paused) { return; }
      playerBe.SetObjectState(true);
    }
    else if (Input.GetButtonUp("Fire2"))
    {
      if (paused) { return; }
      playerBe.SetObjectState(false);
    }


    //switch item - mouse scroll
    if (Input.GetAxisRaw("Mouse ScrollWheel") > 0)
    {
      if (paused) { return; }
      // Scrolling up switches forward (+1) and scrolling down switches backward (-1).
      playerBe.SwitchRightHandObjs(1);
    }
    else if (Input.GetAxisRaw("Mouse ScrollWheel") < 0)
    {
      if (paused) { return; }
      playerBe.SwitchRightHandObjs(-1);
    }
    if (Input.GetButtonDown("Switch"))
    {
      if (paused) { return; }
      playerBe.SwitchRightHandObjs(1);
    }
    if (Input.GetButtonDown("SwitchAlt"))
    {
      if (paused) { return; }
      playerBe.SwitchRightHandObjs(-1);
    }

  }

  public void Resume()
  {
          ui.ResumeGame();
          gameManager.ResumeGame();
          paused = false;
  }
}
