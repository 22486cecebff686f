/*
 * Player tests in scene 2 covering the opening and its skip, movement and looking, the hand
 * objects, photos, the phone and the pause menu. Input is driven by commands such as axis, press
 * and hold, with simulated waits in between. Results are checked through positions, animator
 * parameters and triggers, FMOD lines in the log and the text Show reports. Most tests begin from
 * Despierto, where the player already has control.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests : Juego
{
    /// <summary>
    /// Looked up by name on every access, so after a Load it refers to the new scene's player.
    /// </summary>
    static PlayerBehaviour Player { get { return Get<PlayerBehaviour>("Player"); } }
    static Animator Brazos { get { return Get<Animator>("Arms"); } }

    [Fact]
    public void J05_Opening_SkippedByTheCinematicTriggerThenRunsToItsDestination()
    {
        PlayerPrefs.SetInt("subtitles", 1);
        Load(2);
        // During the opening, movement and Fire1 are ignored: the player stays at the origin, no
        // flash sound is logged, and the first subtitle line is on screen.
        Do("wait 0.2", "axis Vertical 1", "press Fire1", "wait 1");
        Assert.Equal(Vector3.zero, Pos("Player"));
        Assert.DoesNotContain("FMOD: event:/INT/Camara/Flash Camara", log);
        Assert.Contains("text Text_Subs: Línea 1, parte 1", Show());
        // The first Interact after the line shows the wake prompt and the second wakes the player.
        // The hands come out, the camera is parented under Arms, and the cinematic object and
        // subtitles go away.
        Do("axis Vertical 0", "wait 4", "press Interact");
        Assert.Contains("text Text_Interaction: Pulsa 'E' para despertar", Show());
        Do("press Interact");
        Assert.True(Brazos.GetBool("TakeHandsOut"));
        Assert.Equal(Obj("Arms").transform, Obj("MainCamera").transform.parent);
        Assert.False(Obj("Cinematica").activeSelf);
        Assert.DoesNotContain("Text_Subs", Show());
        Do("wait 1");
        // One second after waking, the fade image is already partly transparent.
        Assert.True(Get<UnityEngine.UI.Image>("FadeOut").color.a < 1);
        // RunCinematic ends within 0.5 of Destino. Forward input afterwards carries the player
        // past Destino along z, so control is back.
        Do("send Player RunCinematic", "wait 6");
        Assert.True(Vector3.Distance(Pos("Destino"), Pos("Player")) < 0.5f);
        Do("axis Vertical 1", "wait 0.5");
        Assert.True(Pos("Player").z > Pos("Destino").z);
        NoExceptions();
    }

    [Fact]
    public void Opening_TheLineWaitsForThePlayerNotAnotherCollider()
    {
        PlayerPrefs.SetInt("subtitles", 1);
        // Only one frame runs, and the player is moved to Destino, outside the Cinematica trigger.
        // Llama entering the trigger must not start the subtitle line, while the player entering
        // it must.
        SceneManager.LoadScene(2);
        Engine.Frame();
        Obj("Player").transform.position = Pos("Destino");
        Do("move Llama Cinematica", "wait 0.5");
        Assert.DoesNotContain("Text_Subs", Show());
        Do("move Player Cinematica", "wait 0.5");
        Assert.Contains("text Text_Subs: Línea 1, parte 1", Show());
    }

    [Fact]
    public void Opening_WithoutSkipTheHandsComeOutAfter50Seconds()
    {
        Load(2);
        // With nothing pressed, the hands come out by themselves between 49 and 50.1 seconds.
        Do("wait 49");
        Assert.False(Brazos.GetBool("TakeHandsOut"));
        Do("wait 1.1");
        Assert.True(Brazos.GetBool("TakeHandsOut"));
    }

    [Fact]
    public void J06_MoveAndLook_WalkRunCrouchTurnBobAndFootsteps()
    {
        Despierto();
        float z = Pos("Player").z;
        Vector3 camara = Obj("MainCamera").transform.localPosition;
        Do("axis Vertical 1", "wait 1");
        // One second of walking moves about 2 units. One second of running adds about 4 (total 5.8
        // to 6.1), and one second of crouching adds about 1 more (total 6.8 to 7.2).
        Assert.InRange(Pos("Player").z - z, 1.9, 2.1);
        Assert.NotEqual(camara, Obj("MainCamera").transform.localPosition);
        Do("hold Run", "wait 1");
        Assert.InRange(Pos("Player").z - z, 5.8, 6.1);
        Assert.Contains("FMOD: event:/Pasos Charco", log);
        // The 0.02 s wait, one frame at 60 per second, lets the Run release register before Crouch
        // is held.
        Do("release Run", "wait 0.02", "hold Crouch", "wait 1");
        Assert.InRange(Pos("Player").z - z, 6.8, 7.2);
        Do("axis Vertical 0", "release Crouch", "wait 0.1");
        // After crouching ends, the agent type ID is checked against a fixed value. J29 expects
        // the same value on NavMeshPlayer while crouched.
        Assert.Equal(-1372625422, Get<NavMeshAgent>("Player").agentTypeID);
        // Mouse Y 100 for 0.1 s leaves the head at an x angle of 280, which is -80 degrees in
        // Unity's 0 to 360 Euler range. The head's yaw stays equal to Reference's.
        Do("axis Mouse X 10", "axis Mouse Y 100", "wait 0.1", "axis Mouse X 0", "axis Mouse Y 0");
        Assert.Equal(280, Obj("Head").transform.rotation.eulerAngles.x, 1);
        Assert.Equal(Obj("Head").transform.rotation.eulerAngles.y, Obj("Reference").transform.rotation.eulerAngles.y, 1);
        Assert.True(Count("FMOD: event:/Pasos Tierra") > 3);
        NoExceptions();
    }

    [Fact]
    public void J07_HandObjects_SwitchActivateAndCheck()
    {
        Despierto();
        // The first Switch plays the camera take-out sound. A second Switch before
        // ActivateRightHandObj does not play the phone flip, so the object does not change yet.
        Do("send Pista_1 OnBecameVisible", "press Switch");
        Assert.Contains("FMOD: event:/INT/Camara/Sacar Foto", log);
        Do("press Switch");
        Assert.DoesNotContain("FMOD: event:/INT/Movil/Flip Pantalla", log);
        Do("send Player ActivateRightHandObj");
        // Activating shows the photo instead of the camera, with only the decal of the clue
        // already found (Pista_1), and sets arms layer 5 to full weight.
        Assert.True(Obj("Photo").activeSelf && !Obj("Reflex").activeSelf);
        Assert.True(Obj("Decal_1").activeInHierarchy && !Obj("Decal_2").activeSelf);
        Assert.Equal(1, Brazos.GetLayerWeight(5));
        Do("hold Fire2", "wait 0.1");
        Assert.True(Brazos.GetBool("CheckPhoto"));
        // Either Fire2 held or the controller axis above zero keeps CheckPhoto set. Only the axis
        // back at 0 clears it.
        Do("release Fire2", "wait 0.1", "axis Fire2Controller 0.5", "wait 0.1");
        Assert.True(Brazos.GetBool("CheckPhoto"));
        Do("axis Fire2Controller 0", "wait 0.1");
        Assert.False(Brazos.GetBool("CheckPhoto"));
        // CanChangeObj 1 permits the next change, so a scroll of 1 switches to the phone. The flip
        // sound plays, and the photo and its decals are hidden.
        Do("release Fire2", "send Player CanChangeObj 1", "axis Mouse ScrollWheel 1", "wait 0.02", "axis Mouse ScrollWheel 0", "send Player ActivateRightHandObj");
        Assert.Contains("FMOD: event:/INT/Movil/Flip Pantalla", log);
        Assert.True(Obj("Phone").activeSelf && !Obj("Photo").activeSelf && !Obj("Decals").activeInHierarchy);
        Do("hold Fire2", "wait 0.1");
        Assert.True(Brazos.GetBool("CheckPhone"));
        // SwitchAlt, after another CanChangeObj, goes back from the phone to the photo.
        Do("release Fire2", "send Player CanChangeObj 1", "press SwitchAlt", "send Player ActivateRightHandObj");
        Assert.True(Obj("Photo").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void MoveAndLook_NoHeadBobWithItsOptionOff()
    {
        Despierto();
        // Headbob's private _enable is cleared by reflection, so a second of walking must leave
        // the camera's local position exactly as it was.
        typeof(Headbob).GetField("_enable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Get<Headbob>("Player"), false);
        Vector3 camara = Obj("MainCamera").transform.localPosition;
        Do("axis Vertical 1", "wait 1");
        Assert.Equal(camara, Obj("MainCamera").transform.localPosition);
    }

    [Fact]
    public void J08_Photos_FlashWriteCountAndVoice()
    {
        Despierto();
        // The first Fire1 plays the flash and sets Reflex's TakePhoto trigger. The photo itself is
        // taken by sending TakePhoto, and a second Fire1 right after it plays no new flash.
        Do("press Fire1");
        Assert.Contains("FMOD: event:/INT/Camara/Flash Camara", log);
        Assert.Contains("TakePhoto", Get<Animator>("Reflex").triggers);
        Do("send Reflex TakePhoto", "wait 0.1", "press Fire1");
        Assert.Equal(1, Count("FMOD: event:/INT/Camara/Flash Camara"));
        // The first photo is file index 0 in this test's data folder and is 32 pixels wide. The
        // counter drops from 24 to 23.
        byte[] png = File.ReadAllBytes(Path.Combine(data, "Baptisterio_Data0.png"));
        Assert.Equal(32, BigGustave.Png.Open(png).Width);
        Assert.Equal(23, Get<Reflex>("Reflex").PhotosLeft());
        // RestartTimer allows the next flash. Fire2 then plays the 23-left count, and a controller
        // Fire2 held for 0.5 s plays it once more.
        Do("send Reflex RestartTimer", "press Fire1", "press Fire2");
        Assert.Equal(2, Count("FMOD: event:/INT/Camara/Flash Camara"));
        Assert.Contains("FMOD: event:/Fotos/Quedan 23", log);
        Do("axis Fire2Controller 1", "wait 0.5", "axis Fire2Controller 0", "wait 0.1");
        Assert.Equal(2, Count("FMOD: event:/Fotos/Quedan 23"));
        // Twenty-three more TakePhoto calls use up the reel: 24 files exist and ending 5 is
        // logged. One call beyond that plays the empty-reel sound.
        for (int i = 0; i < 23; i++) { Do("send Reflex TakePhoto"); }
        Assert.Contains("Game Over 5", log);
        Assert.Equal(24, Directory.GetFiles(data, "*.png").Length);
        Do("send Reflex TakePhoto");
        Assert.Contains("FMOD: event:/INT/Camara/Carrete Agotado", log);
        NoExceptions();
    }

    [Fact]
    public void Photos_TheLastWithEveryClueFoundIsNoEnding()
    {
        Despierto();
        // With all three clues found first, using up all 24 photos does not give ending 5.
        Do("send Pista_1 OnBecameVisible", "send Pasaporte OnBecameVisible", "send Pista_2 OnBecameVisible");
        for (int i = 0; i < 24; i++) { Do("send Reflex TakePhoto"); }
        Assert.DoesNotContain("Game Over 5", log);
    }

    [Fact]
    public void J15_Phone_RingsAnswersAndHangsUp()
    {
        PlayerPrefs.SetInt("subtitles", 1);
        Despierto();
        // With the phone out, ReceiveCall 20 rings. By 1.5 s the screen material has its emission
        // keyword turned off.
        Do("press SwitchAlt", "send Player ActivateRightHandObj", "send Player ReceiveCall 20", "wait 0.5");
        Assert.Contains("FMOD: event:/INT/Movil/Tono", log);
        Material pantalla = Get<Mobil>("Phone").screenMat;
        Do("wait 1");
        Assert.False(pantalla.IsKeywordEnabled("_EMISSION"));
        Do("press Fire1", "wait 1.1");
        Assert.Contains("FMOD: event:/INT/Movil/Llamada", log);
        Assert.Contains("text Text_Subs: Línea 2, parte 1", Show());
        Assert.True(Player.GetStunned());
        // The first Interact shows the skip prompt and the second skips, which ends the stun and
        // hides the subtitles.
        Do("press Interact");
        Assert.Contains("text Text_Interaction: Pulsa 'E'/'A' de nuevo para omitir", Show());
        Do("press Interact");
        Assert.False(Player.GetStunned());
        Assert.DoesNotContain("Text_Subs", Show());
        // With 5 as the argument, the player is still stunned 4 s after answering and free 1.1 s
        // later.
        Do("send Player ReceiveCall 5", "press Fire1", "wait 4");
        Assert.True(Player.GetStunned());
        Do("wait 1.1");
        Assert.False(Player.GetStunned());
        Do("send Player AddMapPhone");
        // AddMapPhone sets the screen material's base map to the texture named Mapa_2.
        Assert.Equal("Mapa_2", pantalla.GetTexture("_BaseMap").name);
        NoExceptions();
    }

    [Fact]
    public void J25_Pause_StopsAndResumesPanelsReelSceneAndQuit()
    {
        Despierto();
        // Pause stops time, shows the cursor and panel, and pauses the count sound started by
        // Fire2.
        Do("press Fire2", "press Pause");
        Assert.Equal(0, Time.timeScale);
        Assert.True(Cursor.visible && Obj("PanelPause").activeInHierarchy);
        Assert.Contains("sound event:/Fotos/Quedan 24 (paused)", Show());
        // Pressing Pause again restores time scale 1 and hides the cursor and panel. ResumeUI sent
        // from the UI does the same.
        Do("axis Mouse X 1", "press Pause", "axis Mouse X 0");
        Assert.Equal(1, Time.timeScale);
        Assert.False(Cursor.visible || Obj("PanelPause").activeInHierarchy);
        Do("press Pause", "send UI ResumeUI");
        Assert.Equal(1, Time.timeScale);
        // The first RemoveReelButton shows PanelQuitar. After the second one and RemoveReel it is
        // hidden and the arms get TakeOutCarrete. 5.1 s later scene 3 is active and Ending_7 is
        // saved.
        Do("send UI RemoveReelButton @PanelQuitar");
        Assert.True(Obj("PanelQuitar").activeSelf);
        Do("send UI RemoveReelButton @PanelQuitar", "send UI RemoveReel");
        Assert.False(Obj("PanelQuitar").activeSelf);
        Assert.Contains("TakeOutCarrete", Brazos.triggers);
        Do("wait 5.1");
        Assert.Equal(3, Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("Ending_7"));
        Load(2);
        // ChangeScene 1 loads scene 1 within 0.1 s, and CloseGame asks the application to quit.
        Do("send UI ChangeScene 1", "wait 0.1");
        Assert.Equal(1, Scene);
        Do("send UI CloseGame");
        Assert.True(Application.quitRequested);
        NoExceptions();
    }
}
