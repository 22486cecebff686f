using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Juego
{
    static string Texto(string name) { return Get<TextMeshProUGUI>(name).text; }

    [Fact]
    public void J01_Logo_PlaysItsClipAndMusicThenTheMenuKeepsTheMusic()
    {
        Do("wait 1");
        Assert.Contains("clip Logo_ES", Show());
        Do("wait 3.5");
        Assert.Equal(1, Scene);
        Assert.Contains("sound event:/Musica Logo", Show());
        NoExceptions();
    }

    [Fact]
    public void J02_MainMenu_FadesInPlaysBackgroundsShowsLettersAndSounds()
    {
        PlayerPrefs.SetInt("Ending_2", 1);
        Do("wait 4.5", "send UI SonidoSeleccion");
        Assert.Equal(1, Scene);
        Assert.False(Obj("Letra_1").activeSelf);
        Assert.True(Obj("Letra_2").activeSelf);
        string clip = Get<UnityEngine.Video.VideoPlayer>("UIStartVideos").clip.name;
        Do("wait 10");
        Assert.NotEqual(clip, Get<UnityEngine.Video.VideoPlayer>("UIStartVideos").clip.name);
        Assert.True(Get<Image>("FadeMenu").color.a <= 0);
        Assert.Equal(Obj("BotonJugar"), Get<EventSystem>("EventSystem").currentSelectedGameObject);
        Do("send UI SonidoAceptar", "send UI SonidoCancelar", "send UI SonidoSeleccion");
        Assert.Equal(new[] { "FMOD: event:/UI/Inicio", "FMOD: event:/UI/Cancelar", "FMOD: event:/UI/Click" }, log.Where(l => l.StartsWith("FMOD: event:/UI")));
        Do("send UI CloseGame");
        Assert.True(Application.quitRequested);
        NoExceptions();
    }

    [Fact]
    public void J03_Settings_ShownAppliedSavedAndAppliedByTheNextScene()
    {
        Load(1);
        Assert.Equal(60, PlayerPrefs.GetInt("framerate"));
        Assert.Equal(0, PlayerPrefs.GetInt("subtitles"));
        Do("send UI GoNext resolution", "send UI GoNext subtitles", "send UI GoPrev fullscreen", "send UI GoNext language", "wait 0.1", "send UI GoNext framerate");
        Assert.Equal(new[] { "2560 x 1440", "English", "Yes", "75", "Windowed" },
            new[] { "ResDropdown", "LangDropdown", "SubsDropdown", "FrameDropdown", "FullDropdown" }.Select(Texto));
        Assert.Equal((2560, 1440, 75, false, "en"), (Screen.width, Screen.height, Application.targetFrameRate, Screen.fullScreen, LocalizationSettings.SelectedLocale.Code));
        Assert.Equal((2560, 1, 1, 0), (PlayerPrefs.GetInt("resolutionWidth"), PlayerPrefs.GetInt("locale"), PlayerPrefs.GetInt("subtitles"), PlayerPrefs.GetInt("fullscreen")));
        Do("slide SensitivitySlider 5", "send UI SaveSensitivitySettings");
        Screen.SetResolution(800, 600, true);
        Application.targetFrameRate = 1;
        Load(2);
        Assert.Equal((2560, 75, false), (Screen.width, Application.targetFrameRate, Screen.fullScreen));
        Assert.Equal(5, Get<PlayerBehaviour>("Player").sensitivy);
        NoExceptions();
    }

    [Fact]
    public void Settings_EachOptionWrapsBothWays()
    {
        Load(1);
        Do("send UI GoPrev resolution", "send UI GoPrev resolution", "send UI GoPrev resolution");
        Assert.Equal("3840 x 2160", Texto("ResDropdown"));
        Do("send UI GoNext resolution");
        Assert.Equal("640 x 480", Texto("ResDropdown"));
        Do("send UI GoPrev language", "wait 0.1");
        Assert.Equal("en", LocalizationSettings.SelectedLocale.Code);
        Do("send UI GoNext language", "wait 0.1");
        Assert.Equal("es", LocalizationSettings.SelectedLocale.Code);
        Do("send UI GoPrev subtitles");
        Assert.Equal("Sí", Texto("SubsDropdown"));
        Do("send UI GoNext subtitles");
        Assert.Equal("No", Texto("SubsDropdown"));
        Do("send UI GoPrev framerate", "send UI GoPrev framerate");
        Assert.Equal("360", Texto("FrameDropdown"));
        Do("send UI GoNext framerate");
        Assert.Equal("30", Texto("FrameDropdown"));
        Do("send UI GoNext fullscreen");
        Assert.Equal("Ventana", Texto("FullDropdown"));
        Do("send UI GoNext fullscreen");
        Assert.Equal("Completa", Texto("FullDropdown"));
    }

    [Fact]
    public void J04_StartTheGame_PlaysTheIntroAndSkipsItWithTwoInteracts()
    {
        PlayerPrefs.SetInt("subtitles", 1);
        Do("wait 4.5", "send UIStartVideos PlayIntroVideo", "wait 1.1");
        Assert.Null(GameObject.FindGameObjectWithTag("LogoScript"));
        Assert.DoesNotContain("Musica Logo", Show());
        Assert.Contains("clip Intro", Show());
        Assert.Contains("sound event:/Musica Intro", Show());
        Assert.Contains("text Text_Subs: Línea 0, parte 1", Show());
        Do("press Interact");
        Assert.Contains("text Text_Interaction: Pulsa 'E'/'A' de nuevo para omitir", Show());
        Do("wait 4");
        Assert.DoesNotContain("Text_Interaction", Show());
        Do("press Interact", "press Interact", "wait 2");
        Assert.Equal(2, Scene);
        NoExceptions();
    }

    [Fact]
    public void StartTheGame_InEnglishAndWhenTheIntroEnds()
    {
        LocalizationSettings.SelectedLocale = LocalizationSettings.AvailableLocales.GetLocale("en");
        Load(1);
        Do("send UIStartVideos PlayIntroVideo", "wait 1.1", "press Interact");
        Assert.Contains("text Text_Interaction: Press 'E'/'A' again to skip", Show());
        Do("wait 178");
        Assert.Equal(1, Scene);
        Do("wait 2");
        Assert.Equal(2, Scene);
    }
}
