/*
 * Each test drives the host through HostRun with a script of commands separated by semicolons,
 * then checks the printed screens, the board rows that HostRun.Board reads from a screen and the
 * counters that Pref reads by key. The screen indexes treat the screen printed at start as 0, so
 * Screens[k] follows the k-th command of the script. In these games the first tap places x and the
 * marks then alternate, which is how the board checks below are traced. Saved games are written
 * into run.Data before Play is called.
 */
using System.IO;
using System.Linq;
using Xunit;

public class GameTests
{
    // Taps take COL ROW; on 3x3 the bot's cells are numbered COL * 3 + ROW.
    const string TwoPlayers3x3 = "click 2; click 3; click 6; ";

    [Fact]
    public void right_arrow_hands_the_names_over_and_counts_the_start()
    {
        // Seven commands lead into the game, so Screens[7] is its empty board. The taps then give
        // x the cells 0 0, 0 1 and 2 2 and give o all of column 1, so the second name typed, Bob,
        // is the winner.
        var run = new HostRun().Play("click 2; click 1; type Ann; click 2; type Bob; click 3; click 6; " +
            "tap 0 0; tap 1 0; tap 0 1; tap 1 1; tap 2 2; tap 1 2");
        Assert.StartsWith("game", run.Screens[7]);
        Assert.Equal(new[] { ". . .", ". . .", ". . ." }, HostRun.Board(run.Screens[7]));
        Assert.Contains("label: Bob\\n win", run.Last);
        Assert.Equal(1, run.Pref("start_game_count"));
    }

    [Fact]
    public void three_in_a_row_wins_and_a_full_board_draws()
    {
        // The first game fills column 0 with x on its fifth tap, which is Screens[8], and the
        // strike is vertical through the middle cell 0 1. Then click 1 resets, and the nine taps
        // of the second game fill the board with no line, so two games are counted as finished.
        var run = new HostRun().Play(TwoPlayers3x3 + "tap 0 0; tap 1 0; tap 0 1; tap 1 1; tap 0 2; click 1; " +
            "tap 0 0; tap 1 1; tap 2 2; tap 0 1; tap 2 1; tap 2 0; tap 0 2; tap 1 2; tap 1 0");
        Assert.Equal(new[] { "x o .", ". . .", ". . ." }, HostRun.Board(run.Screens[5]));
        Assert.Contains("label: Player 1\\n win\n[1] Button_Reset\n[2] Button_Home\nstrike: line_blue | through 0 1", run.Screens[8]);
        Assert.Equal(new[] { "x x o", "o o x", "x o x" }, HostRun.Board(run.Last));
        Assert.Contains("label: Draw\n[1] Button_Reset\n[2] Button_Home", run.Last);
        Assert.DoesNotContain("strike", run.Last);
        Assert.Equal(2, run.Pref("game_count"));
    }

    static HostRun OnePlayer3x3(int difficulty, string taps)
    {
        // The setup takes 3 + difficulty commands, so the first tap's screen is Screens[4 +
        // difficulty]: easy reads Screens[4] after one tap, normal reads Screens[6] after two and
        // hard reads Screens[7] after two.
        return new HostRun().Play("click 1; " + string.Concat(Enumerable.Repeat("click 2; ", difficulty)) + "click 3; click 7; " + taps);
    }

    [Fact]
    public void bot_answers_at_each_difficulty_and_scores_are_kept()
    {
        // Easy: the bot blocks, then takes its own line over a block.
        var easy = OnePlayer3x3(0, "tap 0 0; tap 0 1; tap 2 0; tap 2 2");
        // The bot's answer, o in the centre, is already on the screen that follows the first tap.
        Assert.Equal(new[] { "x . .", ". o .", ". . ." }, HostRun.Board(easy.Screens[4]));
        Assert.Equal(new[] { "x o x", "x o .", "o o x" }, HostRun.Board(easy.Last));
        Assert.Contains("label: Computer\\n win", easy.Last);
        Assert.Equal(1, easy.Pref("000"));
        // Normal: against two opposite corners the bot falls back to a corner, and loses to a fork.
        var normal = OnePlayer3x3(1, "tap 0 0; tap 2 2; tap 0 2; tap 0 1");
        Assert.Equal(new[] { "x . o", ". o .", ". . x" }, HostRun.Board(normal.Screens[6]));
        Assert.Contains("label: Player 1\\n win", normal.Last);
        Assert.Equal(1, normal.Pref("012"));
        // Hard: it takes an edge there instead, and holds the draw.
        var hard = OnePlayer3x3(2, "tap 0 0; tap 2 2; tap 0 1; tap 2 0; tap 1 2");
        Assert.Equal(new[] { "x . .", ". o o", ". . x" }, HostRun.Board(hard.Screens[7]));
        Assert.Contains("label: Draw", hard.Last);
        Assert.Equal(1, hard.Pref("021"));
    }

    [Fact]
    public void Work_easy_blocks_a_fork_from_normal_on()
    {
        // x takes 0 1 and 1 0. The bot's o goes to the centre and then to corner 0 0, the cell
        // next to both x marks.
        var run = OnePlayer3x3(1, "tap 0 1; tap 1 0");
        Assert.Equal(new[] { "o x .", "x o .", ". . ." }, HostRun.Board(run.Last));
    }

    [Fact]
    public void engine_thinks_then_answers_and_wins_with_five()
    {
        // Seconds "1" gives 60 frames a command. Screens[3] follows the first tap and still shows
        // the thinking button with one stone, and after the wait the bot's o stands on row 4,
        // column 4 of the 10 by 10 board. x plays four in row 0 and then 9 9, and the bot's win is
        // struck by a vertical red line.
        var run = new HostRun().Play("click 1; click 7; tap 0 0; wait; tap 1 0; wait; tap 2 0; wait; tap 3 0; wait; tap 9 9; wait; wait", seconds: "1");
        Assert.Contains("[1] Bot is thinking", run.Screens[3]);
        Assert.Equal(1, HostRun.Stones(run.Screens[3]));
        Assert.DoesNotContain("Bot is thinking", run.Screens[4]);
        Assert.Equal(". . . . o . . . . .", HostRun.Board(run.Screens[4])[4]);
        Assert.Contains("label: Computer\\n win", run.Last);
        Assert.Contains("strike: line_red |", run.Last);
        Assert.Equal(1, run.Pref("100"));
    }

    [Fact]
    public void five_in_each_direction_wins_up_to_the_edges()
    {
        // o's four taps on 0 0, 0 2, 2 0 and 2 2 fall between x's five, so the first game runs tap
        // 5 9; tap 0 0; tap 6 9; … tap 2 2; tap 9 9; click 1. Because o ends with "; ", its split
        // has an empty fifth piece, which i < 4 never reads.
        const string o = "tap 0 0; tap 0 2; tap 2 0; tap 2 2; ";
        string[] fives = { "5 9,6 9,7 9,8 9,9 9", "9 5,9 6,9 7,9 8,9 9", "5 5,6 6,7 7,8 8,9 9", "0 9,1 8,2 7,3 6,4 5" };
        string commands = "click 2; click 6; ";
        foreach (string five in fives)
        {
            string[] x = five.Split(',');
            for (int i = 0; i < 5; i++)
                commands += "tap " + x[i] + "; " + (i < 4 ? o.Split("; ")[i] + "; " : "");
            commands += "click 1; ";
        }
        var run = new HostRun().Play(commands);
        string[] ends = run.Screens.Where(s => s.Contains("win")).ToArray();
        Assert.Equal(4, ends.Length);
        // Each strike is reported through the middle cell of its five: 5 9 to 9 9 gives 7 9, and 0
        // 9 to 4 5 gives 2 7.
        Assert.Contains("strike: line_blue - through 7 9", ends[0]);
        Assert.Contains("strike: line_blue | through 9 7", ends[1]);
        Assert.Contains("strike: line_blue \\ through 7 7", ends[2]);
        Assert.Contains("strike: line_blue / through 2 7", ends[3]);
    }

    /// <summary>A saved 10x10 game of 96 moves in which every line of five holds both marks, x to move.</summary>
    static HostRun WithDrawnPosition()
    {
        var run = new HostRun();
        // Leaving four cells empty leaves 96. The rule (x + 2y) % 4 < 2 gives rows of x x o o
        // shifted two cells on each row: (1,0) is x, (2,0) is o and (2,1) is x. Of the 100 cells
        // 50 are x; the empty 0,0 and 8,8 are x cells and 0,9 and 9,3 are o cells, so 48 of each
        // pair up in Zip.
        var empty = new[] { (0, 0), (8, 8), (0, 9), (9, 3) };
        var cells = Enumerable.Range(0, 100).Select(i => (x: i % 10, y: i / 10)).Where(c => !empty.Contains(c));
        // A cell is written as two letters, column then row, so (3,5) becomes DF.
        var xs = cells.Where(c => (c.x + 2 * c.y) % 4 < 2).Select(c => $"{(char)('A' + c.x)}{(char)('A' + c.y)}");
        var os = cells.Where(c => (c.x + 2 * c.y) % 4 >= 2).Select(c => $"{(char)('A' + c.x)}{(char)('A' + c.y)}");
        // The file holds the side to move, then one cell per line with x and o moves alternating.
        // indexsave.in lists the save's name.
        File.WriteAllLines(Path.Combine(run.Data, "drawn"), new[] { "x" }.Concat(xs.Zip(os, (a, b) => a + "\n" + b)));
        File.WriteAllText(Path.Combine(run.Data, "indexsave.in"), "drawn\n");
        return run;
    }

    [Fact]
    public void engine_offers_a_draw_when_no_five_is_left()
    {
        // The fifth command, x's tap on the empty cell 0 0, brings the draw offer. Yes ends the
        // game as a draw and counts it; No leaves the game screen with its buttons and the count
        // at 0.
        var yes = WithDrawnPosition().Play("click 1; click 6; click 1; click 7; tap 0 0; click 1");
        Assert.Contains("label: opponent offers\\n a draw\n[1] Yes\n[2] No", yes.Screens[5]);
        Assert.Contains("label: Draw", yes.Last);
        Assert.Equal(1, yes.Pref("101"));
        var no = WithDrawnPosition().Play("click 1; click 6; click 1; click 7; tap 0 0; click 2");
        Assert.Contains("[1] Button_Reset\n[2] Button_Home\n[3] Button_Save", no.Last);
        Assert.Equal(0, no.Pref("101"));
    }

    [Fact]
    public void reset_and_home_ask_first_and_a_finished_game_is_counted()
    {
        // Screens[5] is the restart question after one move. No keeps the x (Screens[6]), while
        // asking again and answering Yes clears the board (Screens[8]). The home question at
        // Screens[9] answered No returns to the buttons (Screens[10]).
        var run = new HostRun().Play(TwoPlayers3x3 + "tap 0 0; click 1; click 2; click 1; click 1; click 2; click 2; " +
            "tap 0 0; tap 1 0; tap 0 1; tap 1 1; tap 0 2; click 1; esc; click 1");
        Assert.Contains("label: Do you want \\nto restart?\n[1] Yes\n[2] No", run.Screens[5]);
        Assert.Equal("x . .", HostRun.Board(run.Screens[6])[0]);
        Assert.Equal(". . .", HostRun.Board(run.Screens[8])[0]);
        Assert.Contains("label: Do you want \\nback to menu?\n[1] Yes\n[2] No", run.Screens[9]);
        Assert.Contains("[1] Button_Reset\n[2] Button_Home", run.Screens[10]);
        Assert.Equal(1, run.Pref("game_count"));
        // Three starts are counted: the first game, the confirmed restart and the reset after the
        // win. Only the won game counts as finished.
        Assert.Equal(3, run.Pref("start_game_count"));
        Assert.StartsWith("menu", run.Last);
    }

    [Fact]
    public void a_saved_game_is_resumed_with_the_right_side_to_move()
    {
        // Screens[5] follows the save after one move. Screens[9] lists one save named 20,
        // Screens[10] shows o_sel after picking it, and Screens[11] is the loaded board, equal to
        // the saved one. tap 7 7 adds two stones, and Board[7][14] is row 7, column 7, since cells
        // are two characters apart.
        var run = new HostRun().Play("click 1; click 4; click 7; tap 5 5; click 3; esc; click 1; click 1; click 6; click 1; click 7; tap 7 7");
        string[] saved = HostRun.Board(run.Screens[5]);
        Assert.Contains("[1] 20", run.Screens[9]);
        Assert.Contains("texture: o_sel", run.Screens[10]);
        Assert.Equal(saved, HostRun.Board(run.Screens[11]));
        Assert.Equal(HostRun.Stones(run.Screens[11]) + 2, HostRun.Stones(run.Last));
        Assert.Equal('o', HostRun.Board(run.Last)[7][14]);
        // Playing x with one move saved, the bot (o) moves first after the resume.
        var botNext = new HostRun();
        // This save's first line is x and it holds one move at EE, column 4 row 4. The bot has
        // played by Screens[4], before any tap, and the tap then puts x on 0 0.
        File.WriteAllText(Path.Combine(botNext.Data, "botnext"), "x\nEE\n");
        File.WriteAllText(Path.Combine(botNext.Data, "indexsave.in"), "botnext\n");
        botNext.Play("click 1; click 6; click 1; click 7; tap 0 0");
        Assert.Equal(2, HostRun.Stones(botNext.Screens[4]));
        Assert.Equal('x', HostRun.Board(botNext.Last)[0][0]);
    }

    [Fact]
    public void a_drag_scrolls_a_long_list_of_saves()
    {
        var run = new HostRun();
        // Seven save names: the list shows save1 to save5 after click 6, and a 768-pixel drag
        // moves it on by two.
        File.WriteAllLines(Path.Combine(run.Data, "indexsave.in"), Enumerable.Range(1, 7).Select(i => "save" + i));
        run.Play("click 1; click 6; drag 768");
        Assert.Contains("[1] save1\n[2] save2\n[3] save3\n[4] save4\n[5] save5\n", run.Screens[2]);
        Assert.Contains("[1] save3\n[2] save4\n[3] save5\n[4] save6\n[5] save7\n", run.Last);
    }
}
