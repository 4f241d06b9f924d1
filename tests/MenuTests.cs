/*
 * Drives the host through HostRun scripts and checks the screens it prints. The first screen is
 * the opening menu, and each later screen follows one command.
 */
using Xunit;

public class MenuTests
{
    [Fact]
    public void first_page_leads_to_the_setup_pages()
    {
        var run = new HostRun().Play("click 1; click 5; click 2");
        Assert.Contains("[1] One player\n[2] Two player", run.Screens[0]);
        Assert.Contains("[2] Easy", run.Screens[1]);
        Assert.Contains("texture: x_sel", run.Screens[1]);
        Assert.Contains("[1] Player 1\n[2] Player 2\n", run.Last);
        Assert.DoesNotContain("Easy", run.Last);
    }

    [Fact]
    public void setup_page_keeps_names_difficulty_size_and_mark()
    {
        // Typing thirteen letters keeps ten, an empty name falls back to "Player 1", three clicks
        // on 2 cycle the difficulty Normal, Hard, Easy, and the last two clicks leave the page and
        // reopen it to check the values were kept.
        var run = new HostRun().Play("click 1; click 1; type ABCDEFGHIJKLM; click 1; type; click 1; type Ann; " +
            "click 2; click 2; click 2; click 3; click 4; click 5; click 1");
        Assert.Contains("[1] ABCDEFGHIJ\n", run.Screens[3]);
        Assert.Contains("[1] Player 1\n", run.Screens[5]);
        Assert.Contains("[2] Normal", run.Screens[8]);
        Assert.Contains("[2] Hard", run.Screens[9]);
        Assert.Contains("[2] Easy", run.Screens[10]);
        Assert.Contains("Size of board  3x3", run.Screens[11]);
        Assert.Contains("texture: o_sel", run.Screens[12]);
        Assert.Contains("[1] One player", run.Screens[13]);
        Assert.Contains("[1] Ann\n[2] Easy\n[3] Size of board  3x3", run.Last);
        Assert.Contains("texture: o_sel", run.Last);
    }

    [Fact]
    public void escape_asks_before_quitting()
    {
        // The final "Yes" ends the host, so it prints no screen and only four appear.
        var run = new HostRun().Play("esc; click 2; esc; click 1; click 1");
        Assert.Contains("label: Do you want \\nto quit?\n[1] Yes\n[2] No", run.Screens[1]);
        Assert.Contains("[1] One player", run.Screens[2]);
        Assert.Equal(4, run.Screens.Length);
        Assert.Equal(0, run.ExitCode);
    }

    [Fact]
    public void russian_machine_gets_russian_strings()
    {
        // The language comes only from LANG, here Russian, with the same command flow.
        var run = new HostRun().Play("click 1; click 3; click 7; esc", "ru_RU.UTF-8");
        Assert.Contains("[1] Один игрок\n[2] Два игрока", run.Screens[0]);
        Assert.Contains("[1] Игрок 1\n[2] Лёгкий\n[3] Размер доски  10x10\n[4]   Игрок", run.Screens[1]);
        Assert.Contains("label: Выйти в меню?\n[1] Да\n[2] Нет", run.Last);
    }

    [Fact]
    public void music_starts_once_and_goes_on_across_scenes()
    {
        // The started count stays at one on the menu, in the game and back on the menu.
        var run = new HostRun().Play("click 2; click 6; click 2; click 1");
        Assert.Contains("music: playing, started 1 time(s)", run.Screens[0]);
        Assert.StartsWith("game", run.Screens[2]);
        Assert.Contains("music: playing, started 1 time(s)", run.Screens[2]);
        Assert.StartsWith("menu", run.Last);
        Assert.Contains("music: playing, started 1 time(s)", run.Last);
    }
}
