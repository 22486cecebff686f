/*
 * World tests in scene 2 for clues and the key, enemy states, Engracita and Resu, spawned event
 * objects, message zones, the water, door, candle and grandfather's room, physics zones, the
 * cobweb, the hint phrase, subtitles and the NavMesh test objects. Each test moves objects by name
 * into trigger points with commands and lets simulated time pass. It then checks enemy states,
 * logged FMOD events and Game Over numbers, scene changes, saved ending flags, and FMOD global
 * parameters read through Parametro.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class WorldTests : Juego
{
    static PlayerBehaviour Player { get { return Get<PlayerBehaviour>("Player"); } }
    /// <summary>
    /// Reads the Enemy component's current state on the named object.
    /// </summary>
    static Enemy.State Estado(string name) { return Get<Enemy>(name).state; }

    static float Parametro(string name)
    {
        // Reads a global FMOD Studio parameter by name. The result code of the call is not
        // checked.
        FMODUnity.RuntimeManager.StudioSystem.getParameterByName(name, out float value);
        return value;
    }

    [Fact]
    public void J09_Clues_FoundShowTheirDecalsAndAllFoundMoveTheKey()
    {
        Load(2);
        // Finding Pista_1 shows only its decal. The passport hint sound plays between 119.9 and
        // 120.1 s after the scene starts.
        Do("send Pista_1 OnBecameVisible");
        Assert.True(Obj("Decal_1").activeSelf && !Obj("Decal_2").activeSelf);
        Do("wait 119.9");
        Assert.DoesNotContain("FMOD: event:/Pista Pasaporte", log);
        Do("wait 0.2");
        Assert.Contains("FMOD: event:/Pista Pasaporte", log);
        // Finding the other two clues logs the all-found message and moves Llave to SpawnLlave.
        Do("send Pasaporte OnBecameVisible", "send Pista_2 OnBecameVisible");
        Assert.Contains("All Found! Go for the key now", log);
        Assert.Equal(Pos("SpawnLlave"), Pos("Llave"));
        NoExceptions();
    }

    [Fact]
    public void J10_Enemy_PatrolsSeesChasesAttacksAndItsWeaponKills()
    {
        Load(2);
        // Leo is patrolling at 3.5 s. Once the player is at PuntoLeo1, Leo chases within 0.1 s,
        // Risk passes 50 within 1 s, and Leo attacks 2 s later.
        Do("wait 3.5");
        Assert.Equal(Enemy.State.Patrol, Estado("Leo"));
        Do("wait 1.5", "move Player PuntoLeo1", "wait 0.1");
        Assert.Equal(Enemy.State.Chase, Estado("Leo"));
        Do("wait 1");
        Assert.True(Parametro("Risk") > 50);
        Do("wait 2");
        Assert.Equal(Enemy.State.Attack, Estado("Leo"));
        // The weapon touches the player, moves off to Destino and touches again, but Game Over 2
        // is logged once.
        Do("move ArmaLeo Player", "wait 0.1", "move ArmaLeo Destino", "wait 0.02", "move ArmaLeo Player", "wait 0.02");
        Assert.Equal(1, Count("Game Over 2"));
        Assert.Contains("Dead", Get<Animator>("Arms").triggers);
        // Two seconds after the death, scene 3 is active and Ending_2 is saved.
        Do("wait 2");
        Assert.Equal(3, Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("Ending_2"));
        NoExceptions();
    }

    [Fact]
    public void Enemy_SeesCloseBehindButNotFarBehind()
    {
        Load(2);
        // Two player positions 1.5 apart along z: at 37 Leo stays Idle, and at 38.5 it leaves Idle
        // within 0.1 s.
        Obj("Player").transform.position = new Vector3(40, 0, 37);
        Do("wait 0.1");
        Assert.Equal(Enemy.State.Idle, Estado("Leo"));
        Obj("Player").transform.position = new Vector3(40, 0, 38.5f);
        Do("wait 0.1");
        Assert.NotEqual(Enemy.State.Idle, Estado("Leo"));
    }

    [Fact]
    public void J11_PhotographedEnemy_IsStunnedRunsAwayAndVanishes()
    {
        Load(2);
        // Photographed from PuntoLeo1, Leo is stunned (state Stunt). After 2.1 s it runs toward
        // HuidaLeo, and 10 s later it is inactive. Aranya photographed from its own point also
        // runs away.
        Do("move Player PuntoLeo1", "wait 0.1", "send CabezaLeo OnBecameVisible");
        Assert.Equal(Enemy.State.Stunt, Estado("Leo"));
        Do("wait 2.1");
        Assert.Equal(Enemy.State.RunAway, Estado("Leo"));
        Assert.Equal(Pos("HuidaLeo"), Get<NavMeshAgent>("Leo").destination);
        Do("wait 10");
        Assert.False(Obj("Leo").activeSelf);
        Do("move Player PuntoAranya1", "wait 0.1", "send CabezaAranya OnBecameVisible", "wait 2.1");
        Assert.Equal(Enemy.State.RunAway, Estado("Aranya"));
        NoExceptions();
    }

    [Fact]
    public void PhotographedEnemy_OutOfReachIsNotStunned()
    {
        Load(2);
        // From the starting position, photographing Leo's head does not stun it.
        Do("send CabezaLeo OnBecameVisible");
        Assert.NotEqual(Enemy.State.Stunt, Estado("Leo"));
    }

    void Encuentro(string engracita)
    {
        // Encounter helper: the player is stunned on arrival and free 12 s later, by which time
        // the named figure is inactive.
        Do("move Player Encuentro" + engracita, "wait 0.1");
        Assert.True(Player.GetStunned());
        Do("wait 12");
        Assert.False(Player.GetStunned());
        Assert.False(Obj(engracita).activeSelf);
    }

    [Fact]
    public void J12_Engracita_StunsPointsRunsAwayAndTheThirdRaisesResu()
    {
        Load(2);
        // At the first encounter the jumpscare plays and Engracita walks pointing. It is pointing
        // at 3.5 s with the stun over, runs away 2 s later and is gone after 6 more.
        Do("move Player EncuentroEngracita", "wait 0.1");
        Assert.True(Player.GetStunned());
        Assert.Contains("FMOD: event:/Jumpscare_Engracita", log);
        Assert.True(Get<Animator>("Engracita").GetBool("WalkPointing"));
        Do("wait 3.5");
        Assert.True(Get<Animator>("Engracita").GetBool("Pointing"));
        Assert.False(Player.GetStunned());
        Do("wait 2");
        Assert.Equal(Enemy.State.RunAway, Estado("Engracita"));
        Do("wait 6");
        Assert.False(Obj("Engracita").activeSelf);
        // The second encounter leaves Resu inactive. The third activates it within 3 s of
        // SpawnEngracita_3, with its own jumpscare.
        Encuentro("Engracita_2");
        Assert.False(Obj("Resu").activeSelf);
        Do("move Player EncuentroEngracita_3", "wait 3.5");
        Assert.True(Obj("Resu").activeSelf);
        Assert.Contains("FMOD: event:/Jumpscare_Resu", log);
        Assert.True(Vector3.Distance(Pos("SpawnEngracita_3"), Pos("Resu")) < 3);
        NoExceptions();
    }

    [Fact]
    public void J13_Resu_ChasesIsStunnedRunsAwayOrCatchesThePlayer()
    {
        Load(2);
        // Resu is inactive in the scene, so the test activates it directly.
        Obj("Resu").SetActive(true);
        Do("move Player PuntoResu1", "wait 0.1");
        Assert.Equal(Enemy.State.Chase, Estado("Resu"));
        // Photographed while chasing, Resu is stunned. Until waits up to 10 s for the attack. Half
        // a second later the player is parented under BocaResu and ending 8 is logged.
        Do("send CabezaResu OnBecameVisible");
        Assert.Equal(Enemy.State.Stunt, Estado("Resu"));
        Until(() => Estado("Resu") == Enemy.State.Attack);
        Do("wait 0.5");
        Assert.Equal(Obj("BocaResu").transform, Obj("Player").transform.parent);
        Assert.Contains("FMOD: event:/Jumpscare_Resu", log);
        Assert.Contains("Game Over 8", log);
        NoExceptions();
    }

    [Fact]
    public void Resu_StunnedStuntsToRunAwayTimesRunsAway()
    {
        Load(2);
        Obj("Resu").SetActive(true);
        Do("move Player PuntoResu1", "wait 0.1");
        // Photos taken while stunned keep Stunt. A photo 2.1 s after the first one still keeps it,
        // while one about 4.2 s after the first sends Resu running.
        Do("send CabezaResu OnBecameVisible", "wait 0.1", "send CabezaResu OnBecameVisible", "send CabezaResu OnBecameVisible");
        Assert.Equal(Enemy.State.Stunt, Estado("Resu"));
        Do("wait 2", "send CabezaResu OnBecameVisible");
        Assert.Equal(Enemy.State.Stunt, Estado("Resu"));
        Do("wait 2.1", "send CabezaResu OnBecameVisible");
        Assert.Equal(Enemy.State.RunAway, Estado("Resu"));
    }

    [Fact]
    public void J14_EventObjects_SpawnPhotographedOrPassedAndResuClueRunsAway()
    {
        Load(2);
        // An unknown target makes Command return "no object Nada" instead of an empty string. Do
        // would fail on that, so the result is checked directly.
        Assert.Equal("no object Nada", Game.Command("send Aparicion Spawn @Nada"));
        // Spawn places Aparicion on the point and plays its voice. Once photographed, it is
        // inactive within 5 s.
        Do("send Aparicion Spawn @PuntoAparicion");
        Assert.Equal(Pos("PuntoAparicion"), Pos("Aparicion"));
        Assert.Contains("FMOD: event:/Aparicion/Voz", log);
        Do("send CabezaAparicion OnBecameVisible", "wait 5");
        Assert.False(Obj("Aparicion").activeSelf);
        // Photoed sets the animator trigger, and RunAway deactivates ResuPista within 4 s.
        Do("send ResuPista Photoed");
        Assert.Contains("Photoed", Get<Animator>("ResuPista").triggers);
        Do("send ResuPista RunAway", "wait 4");
        Assert.False(Obj("ResuPista").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void EventObject_GoesWhenThePlayerComesClose()
    {
        Load(2);
        // Left alone for a second it stays active. The player at its point removes it within 5 s.
        Do("send Aparicion Spawn @PuntoAparicion", "wait 1");
        Assert.True(Obj("Aparicion").activeSelf);
        Do("move Player PuntoAparicion", "wait 5");
        Assert.False(Obj("Aparicion").activeSelf);
    }

    [Fact]
    public void J16_Messages_ShownInTheZoneOnceOnlyZoneOnce()
    {
        Load(2);
        // Mensaje shows its text while the player is inside and hides it once the player is at
        // Destino.
        Do("move Player Mensaje", "wait 0.1");
        Assert.Contains("text Text_Interaction: Huele a humedad", Show());
        Do("move Player Destino", "wait 0.1");
        Assert.DoesNotContain("Text_Interaction", Show());
        // The once-only zone shows its first line, then its second after 5 s, then nothing after 5
        // more. Re-entering it shows nothing.
        Do("move Player MensajeUnaVez", "wait 0.1");
        Assert.Contains("text Text_Interaction: Alguien ha estado aquí", Show());
        Do("wait 5");
        Assert.Contains("text Text_Interaction: Las huellas van al norte", Show());
        Do("wait 5");
        Assert.DoesNotContain("Text_Interaction", Show());
        Do("move Player Destino", "wait 0.1", "move Player MensajeUnaVez", "wait 0.1");
        Assert.DoesNotContain("Text_Interaction", Show());
        NoExceptions();
    }

    [Fact]
    public void Messages_OnceOnlyZoneWithoutSecondTextLeavesTheNextZonesMessage()
    {
        Load(2);
        ShowMessage unaVez = Get<ShowMessage>("MensajeUnaVez");
        // Both languages' second texts of the once-only zone are emptied. Its later hiding must
        // not clear the text Mensaje shows after it.
        unaVez.enAltMessage = unaVez.spAltMessage = "";
        Do("move Player MensajeUnaVez", "wait 6", "move Player Mensaje", "wait 5");
        Assert.Contains("text Text_Interaction: Huele a humedad", Show());
    }

    [Fact]
    public void Messages_InEnglish()
    {
        LocalizationSettings_English();
        Load(2);
        Do("move Player Mensaje", "wait 0.1");
        Assert.Contains("text Text_Interaction: It smells damp", Show());
    }

    static void LocalizationSettings_English()
    {
        // Makes the locale found under "en" among the available locales the current one for the
        // rest of the test.
        UnityEngine.Localization.Settings.LocalizationSettings.SelectedLocale = UnityEngine.Localization.Settings.LocalizationSettings.AvailableLocales.GetLocale("en");
    }

    [Fact]
    public void J17_Water_DrinkingIsEnding4()
    {
        Load(2);
        // Interact at the water plays the drink sound, logs ending 4 and fires Dead. Two seconds
        // later scene 3 is active and Ending_4 is saved.
        Do("move Player Agua", "wait 0.1", "press Interact", "wait 0.6");
        Assert.Contains("FMOD: event:/Beber", log);
        Assert.Contains("Game Over 4", log);
        Assert.Contains("Dead", Get<Animator>("Arms").triggers);
        Do("wait 2");
        Assert.Equal(3, Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("Ending_4"));
        NoExceptions();
    }

    [Fact]
    public void J18_KeyAndDoor_TakeTheKeyAndOpenTheDoor()
    {
        Load(2);
        // Finding all clues brings the key out. Taking it sets GetKey, shows ObjetosLlave and
        // hides Llave.
        Do("send Pista_1 OnBecameVisible", "send Pasaporte OnBecameVisible", "send Pista_2 OnBecameVisible");
        Do("move Player Llave", "wait 0.1", "press Interact");
        Assert.True(Player.GetKey());
        Assert.True(Obj("ObjetosLlave").activeSelf);
        Assert.False(Obj("Llave").activeSelf);
        // Holding Interact at the door for 0.5 s logs Game Over 6 once and sends Leo running.
        // Scene 3 follows 1.1 s later.
        Do("move Player Puerta", "wait 0.1", "hold Interact", "wait 0.5", "release Interact");
        Assert.Equal(1, Count("Game Over 6"));
        Assert.Equal(Enemy.State.RunAway, Estado("Leo"));
        Do("wait 1.1");
        Assert.Equal(3, Scene);
        NoExceptions();
    }

    [Fact]
    public void Door_WithoutTheKeyIsLockedAfterTheGrandfatherEnding10()
    {
        PlayerPrefs.SetInt("subtitles", 1);
        Load(2);
        Do("move Player Puerta", "wait 0.1", "hold Interact", "wait 0.5", "release Interact");
        Assert.Equal(1, Count("FMOD: event:/Puerta Cerrada"));
        Assert.Contains("text Text_Subs: Línea 6, parte 1", Show());
        Assert.DoesNotContain("Game Over 6", log);
        Do("move Player SalaAbuelo", "wait 0.1", "send Player SetKey 1", "move Player Puerta", "wait 0.1", "press Interact");
        Assert.Contains("Game Over 10", log);
    }

    [Fact]
    public void J19_Candle_BurnsDownAndGoesOut()
    {
        Load(2);
        // The candle lasts longer than 590 s. Until allows 12 more seconds for Game Over 1 and the
        // blowout sound. After 0.3 s the flame's y scale is 0.25, and 0.6 s later it is inactive.
        Do("wait 590");
        Assert.DoesNotContain("Game Over 1", log);
        Until(() => Logged("Game Over 1"), 12);
        Assert.Contains("FMOD: event:/Vela_Apagar", log);
        Do("wait 0.3");
        Assert.Equal(0.25f, Obj("Fuego").transform.localScale.y);
        Do("wait 0.6");
        Assert.False(Obj("Fuego").activeSelf);
        NoExceptions();
    }

    [Fact]
    public void J20_GrandfathersRoom_PullsShowsAndHitsTheHead()
    {
        Load(2);
        // The player is moved into the room and pushed 2 along x. Within 4 s it is pulled back to
        // x 0 and Zone is 1.
        Do("move Player SalaAbuelo");
        Obj("Player").transform.position += new Vector3(2, 0, 0);
        Do("wait 4");
        Assert.Equal(1, Parametro("Zone"));
        Assert.Equal(0, Pos("Player").x, 2);
        Assert.DoesNotContain("Text_Interaction", Show());
        // The prompt appears between 4 and 5.1 s. Interact then fires Golpearse and logs ending 9.
        Do("wait 1.1");
        Assert.Contains("text Text_Interaction: Pulsa 'E'", Show());
        Do("press Interact");
        Assert.Contains("Golpearse", Get<Animator>("Arms").triggers);
        Assert.Contains("Game Over 9", log);
        NoExceptions();
    }

    [Fact]
    public void GrandfathersRoom_LeavingHidesTheMessage()
    {
        Load(2);
        // Leaving after 1 s means the prompt never appears. Leaving after 5.1 s hides it and sets
        // Zone back to 0.
        Do("move Player SalaAbuelo", "wait 1", "move Player Destino", "wait 5");
        Assert.DoesNotContain("Text_Interaction", Show());
        Do("move Player SalaAbuelo", "wait 5.1", "move Player Destino", "wait 0.1");
        Assert.DoesNotContain("Text_Interaction", Show());
        Assert.Equal(0, Parametro("Zone"));
    }

    [Fact]
    public void J21_PhysicsZones_FallStopPlainAndEnding()
    {
        Despierto();
        // In ZonaFisica the NavMeshAgent is off. The player drops below y 0 and ends up behind the
        // zone in z despite forward input, and after 0.4 s its z stops changing.
        Do("move Player ZonaFisica", "axis Vertical 1", "wait 0.2");
        Assert.False(Get<NavMeshAgent>("Player").enabled);
        Assert.True(Pos("Player").y < 0);
        Assert.True(Pos("Player").z < Pos("ZonaFisica").z);
        Do("wait 0.2");
        float z = Pos("Player").z;
        Do("wait 0.2");
        Assert.Equal(z, Pos("Player").z);
        // ZonaNormal re-enables the agent, and forward input moves the player past it. ZonaFinal
        // logs ending 11 with the grandfather proximity above 90.
        Do("move Player ZonaNormal", "wait 0.2");
        Assert.True(Get<NavMeshAgent>("Player").enabled);
        Assert.True(Pos("Player").z > Pos("ZonaNormal").z);
        Do("axis Vertical 0", "move Player ZonaFinal", "wait 0.1");
        Assert.Contains("Game Over 11", log);
        Assert.True(Parametro("Proximidad Abuelo") > 90);
        NoExceptions();
    }

    [Fact]
    public void J22_Cobweb_BurnsAndOpens()
    {
        Load(2);
        // Llama in the cobweb plays the burn sound and starts particle emission. After 2 s the
        // NavMeshObstacle is disabled and emission has stopped.
        Do("move Llama Telaranya", "wait 0.1");
        Assert.Contains("FMOD: event:/INT/Telaraña Quemar", log);
        Assert.True(Get<ParticleSystem>("Particulas").emission.enabled);
        Do("wait 2");
        Assert.False(Get<NavMeshObstacle>("Telaranya").enabled);
        Assert.False(Get<ParticleSystem>("Particulas").emission.enabled);
        NoExceptions();
    }

    [Fact]
    public void J23_HintPhrase_PlaysOnceAfter120Seconds()
    {
        Load(2);
        // The timer restarts on re-entry: 60 s in, 30 s out, then 31 s back in plays nothing. 89.1
        // s more gives 120.1 s and the phrase. Leaving and staying another 121 s does not play it
        // a second time.
        Do("move Player FrasePista", "wait 60", "move Player Destino", "wait 30", "move Player FrasePista", "wait 31");
        Assert.DoesNotContain("FMOD: event:/Frase Pista", log);
        Do("wait 89.1");
        Assert.Contains("FMOD: event:/Frase Pista", log);
        Do("move Player Destino", "wait 0.1", "move Player FrasePista", "wait 121");
        Assert.Equal(1, Count("FMOD: event:/Frase Pista"));
        NoExceptions();
    }

    [Fact]
    public void J24_Subtitles_EachPartForItsSecondsThenHidden()
    {
        PlayerPrefs.SetInt("subtitles", 1);
        Load(2);
        Do("wait 5", "send InputManager PlayLine 3");
        Assert.Contains("text Text_Subs: Línea 3, parte 1", Show());
        Do("wait 2.1");
        Assert.Contains("text Text_Subs: Línea 3, parte 2", Show());
        Do("wait 2");
        Assert.DoesNotContain("Text_Subs", Show());
        LocalizationSettings_English();
        Do("send InputManager PlayLine 3");
        Assert.Contains("text Text_Subs: Line 3, part 1", Show());
        Do("send InputManager StopSubs", "wait 2.1");
        Assert.DoesNotContain("Text_Subs", Show());
        NoExceptions();
    }

    [Fact]
    public void Subtitles_OffGiveNoLine()
    {
        // With the subtitles pref at 0, PlayLine shows nothing.
        PlayerPrefs.SetInt("subtitles", 0);
        Load(2);
        Do("wait 5", "send InputManager PlayLine 3");
        Assert.DoesNotContain("Text_Subs", Show());
    }

    [Fact]
    public void J28_EnemyAnimationEvents_StepAndKeysUnlessThePlayerHasTheKey()
    {
        Load(2);
        // ModeloLeo's step and key events log in call order. After SetKey 1 the keys sound is not
        // played, so its count stays at 2.
        Do("send ModeloLeo MakeStep", "send ModeloLeo ClinkKeys", "send ModeloLeo MakeStep", "send ModeloLeo ClinkKeys");
        Assert.Equal(new[] { "FMOD: event:/Pasos Tierra", "FMOD: event:/Sonido llaves", "FMOD: event:/Pasos Tierra", "FMOD: event:/Sonido llaves" }, log.Where(l => l.StartsWith("FMOD: event:/Pasos Tierra") || l.StartsWith("FMOD: event:/Sonido")));
        Do("send Player SetKey 1", "send ModeloLeo ClinkKeys");
        Assert.Equal(2, Count("FMOD: event:/Sonido llaves"));
        NoExceptions();
    }

    [Fact]
    public void J29_NavMeshPlayer_MovesTurnsAndCrouches()
    {
        Load(2);
        Vector3 start = Pos("NavMeshPlayer");
        // Mouse X 45 for one 0.02 s frame turns NavMeshPlayer to yaw 90. One second forward then
        // moves it about 3.5 along x, since it now faces +x.
        Do("axis Mouse X 45", "wait 0.02", "axis Mouse X 0");
        Assert.Equal(90, Obj("NavMeshPlayer").transform.rotation.eulerAngles.y, 1);
        Do("axis Vertical 1", "wait 1", "axis Vertical 0");
        Assert.Equal(3.5f, Pos("NavMeshPlayer").x - start.x, 1);
        // Crouching gives NavMeshPlayer the same fixed agent type ID that J06 checks.
        Do("hold Crouch", "wait 0.1");
        Assert.Equal(-1372625422, Get<NavMeshAgent>("NavMeshPlayer").agentTypeID);
        NoExceptions();
    }

    [Fact]
    public void J30_TestRotation_TurnsTowardsItsTarget()
    {
        Load(2);
        // After 0.1 s TestRotation is still 70 to 85 degrees from +x. One second later it faces +x
        // within 1 degree.
        Do("wait 0.1");
        float angle = Vector3.Angle(Obj("TestRotation").transform.forward, Vector3.right);
        Assert.InRange(angle, 70, 85);
        Do("wait 1");
        Assert.Equal(0, Vector3.Angle(Obj("TestRotation").transform.forward, Vector3.right), 1);
    }
}
