/*
 * Tests of reaching an ending and of the ending scene, each on a fresh game from the Juego base.
 * Triggering an ending stores its flag in PlayerPrefs, fades out, and then loads scene 3. Scene 3
 * plays the clip and sound chosen by EventManager.ending and then returns to scene 0. Ending 6 is
 * the credits ending: it shows photos written into Application.dataPath, and skipping is allowed
 * only on a second load.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndingTests : Juego
{
    [Fact]
    public void J26_Endings_SavedFadedAndTheEndingsSceneLoaded()
    {
        Load(2);
        // Sending Ending_3 to InputManager starts ending 3. After one second the fade image is
        // fully opaque, but the scene change has not happened yet, so scene 2 is still active.
        Do("send InputManager Ending_3", "wait 1");
        Assert.Equal(1, PlayerPrefs.GetInt("Ending_3"));
        Assert.True(Get<Image>("FadeOut").color.a >= 1);
        Assert.Equal(2, Scene);
        // Another 1.1 s puts the load past the fade, so scene 3 is active and EventManager.ending
        // holds 3.
        Do("wait 1.1");
        Assert.Equal(3, Scene);
        Assert.Equal(3, EventManager.ending);
        NoExceptions();
    }

    [Fact]
    public void J27_EndingScene_PlaysTheEndingAndReturnsToTheLogo()
    {
        // The ending is set before loading because the scene reads it when it starts. Show then
        // reports the clip and FMOD event named after ending 1.
        EventManager.ending = 1;
        Load(3);
        Assert.Contains("clip Final_1_ES", Show());
        Assert.Contains("sound event:/Finales/Final 1", Show());
        // Scene 3 is still active at 17 s, and two more seconds bring the logo scene, index 0.
        Do("wait 17");
        Assert.Equal(3, Scene);
        Do("wait 2");
        Assert.Equal(0, Scene);
        NoExceptions();
    }

    [Fact]
    public void EndingScene_CreditsEndingShowsPhotosTextsAndRollingCredits()
    {
        // Three 8x8 PNGs with the camera's photo file names go where the credits look for them.
        // The later width check of 8 proves one of these textures was used.
        for (int i = 0; i < 3; i++) { File.WriteAllBytes(Path.Combine(Application.dataPath, "Baptisterio_Data" + i + ".png"), new Texture2D(8, 8).EncodeToPNG()); }
        EventManager.ending = 6;
        Load(3);
        // Allows up to 70 simulated seconds of frames before the first credits panel must be
        // active.
        Until(() => Obj("Creditos_1").activeSelf, 70);
        Assert.True(Obj("FotosJugador").activeSelf);
        Assert.Equal(8, Get<Image>("FotosJugador").sprite.texture.width);
        Assert.True(Obj("Creditos_5").activeSelf && !Obj("Creditos_2").activeSelf);
        Assert.Contains("sound event:/Finales/Creditos", Show());
        Until(() => Obj("Creditos_4").activeSelf && Obj("Creditos_8").activeSelf);
        Assert.Equal(3, Scene);
        Until(() => Scene == 0);
        NoExceptions();
    }

    [Fact]
    public void EndingScene_TheLastPhotoStaysShown()
    {
        // With a single photo, the FadeFotos overlay must stay clear for 5 more seconds once it
        // has faded away.
        File.WriteAllBytes(Path.Combine(Application.dataPath, "Baptisterio_Data0.png"), new Texture2D(8, 8).EncodeToPNG());
        EventManager.ending = 6;
        Load(3);
        Until(() => Obj("FotosJugador").activeSelf && Get<Image>("FadeFotos").color.a <= 0, 70);
        Do("wait 5");
        Assert.True(Get<Image>("FadeFotos").color.a <= 0);
    }

    [Fact]
    public void EndingScene_ALaterRunMaySkipAFirstMayNot()
    {
        EventManager.ending = 6;
        Load(3);
        // On a first load the skip hint is disabled and Interact leaves the scene at 3. The second
        // Load in the same test enables the hint, and Interact then goes to scene 0.
        Assert.False(Get<Text>("SaltarCreditos").enabled);
        Until(() => Obj("Creditos_1").activeSelf, 70);
        Do("press Interact");
        Assert.Equal(3, Scene);
        Load(3);
        Assert.True(Get<Text>("SaltarCreditos").enabled);
        Until(() => Obj("Creditos_1").activeSelf, 70);
        Do("press Interact");
        Assert.Equal(0, Scene);
    }
}
