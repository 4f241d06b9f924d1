/*
 * Runs one board game scene in Unity: a C_F by C_F board kept as characters in z, drawn with
 * instantiated prefabs, and played either by two people on one device or against a bot. A tap
 * reaches Push, which places a mark, calls Check to detect a win or draw, and then swaps Color and
 * O_Color. Check raises the S, S1 and S2 flags after a human move, and Update reacts to them by
 * starting the bot's turn. On the 3-wide board the bot is Work_easy, a fixed list of rules; on
 * larger boards Work calls the native gomoku library's EI_Think and sets READY, and WorkA later
 * reads the chosen move from the last line of the file at PATH. Each move is appended to To_Save
 * as two letters, which Save writes to disk and Load replays, while OnGUI draws the popup selected
 * by State, Draw_Bot and F.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;

public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// Native entry points in the "gomoku" library; the byte argument of EI_Move and EI_Check is a
	/// cell packed as column plus 16 times row, so both coordinates must stay below 16.
	/// </summary>
	[DllImport("gomoku", EntryPoint = "EI_Think")]
	public static extern void EI_Think();

	[DllImport("gomoku", EntryPoint = "EI_New")]
	public static extern void EI_New();

	[DllImport("gomoku", EntryPoint = "EI_Move")]
	public static extern void EI_Move(byte x);

	[DllImport("gomoku", EntryPoint = "EI_Check")]
	public static extern void EI_Check(byte x);

	[DllImport("gomoku", EntryPoint = "EI_Back")]
	public static extern void EI_Back();

	[DllImport("gomoku", EntryPoint = "EI_Set_Rules")]
	public static extern void EI_Set_Rules(int a, int b, int c, int d, int e, int f);

	[DllImport("gomoku", EntryPoint = "EI_Set_File")]
	public static extern void EI_Set_File(string z);

	/// <summary>
	/// Board side length; Start sets its offsets only for 3 and 10, and Krest looks for 3 in a row
	/// when it is 3 and 5 in a row otherwise.
	/// </summary>
	public static int C_F = 10;

	/// <summary>
	/// 1 plays against the bot, which enables Work or Work_easy and the PlayerPrefs statistics; 2
	/// is two humans.
	/// </summary>
	public static int Count_Player = 0;

	private static GameObject Blank;

	private static GameObject X;

	private static GameObject O;

	public static float size;

	private static float size1;

	/// <summary>
	/// Mark of the side to move; O_Color holds the other mark, and the two are swapped after every
	/// placed move.
	/// </summary>
	private static char Color = 'x';

	private static char O_Color = 'o';

	/// <summary>
	/// The human's mark in a bot game; it is also the first line of every save record.
	/// </summary>
	public static char PL_Color = 'x';

	/// <summary>
	/// Board cells in the layout index = x * C_F + y, with '.' marking an empty cell; 300 slots
	/// cover the cells plus the extra slot at C_F * C_F that Push writes.
	/// </summary>
	private static char[] z = new char[300];

	/// <summary>
	/// Set once the game is decided; Push, Work and Work_easy all do nothing while it is true.
	/// </summary>
	public static bool F = false;

	private static string Text_On_Gui;

	public static string X_name;

	public static string O_name;

	private static string PATH;

	/// <summary>
	/// Save record: the first line is PL_Color, then one line per move holding 'A' + column and 'A'
	/// + row.
	/// </summary>
	private static string To_Save = string.Empty;

	/// <summary>
	/// Last move packed as x + 16 * y for the native calls; for example x = 3, y = 2 gives 35.
	/// </summary>
	private static byte PREV_STEP;

	/// <summary>
	/// Countdown that starts at 100 and drops by 2 each Update, so the game-over popup appears 50
	/// frames after the result.
	/// </summary>
	public static int Delay_Finish;

	/// <summary>
	/// 0 means no draw has been offered, 1 shows the draw popup in OnGUI, and 2 means the offer has
	/// been answered.
	/// </summary>
	public static int Draw_Bot = 0;

	public static float offset;

	public static float offsety;

	/// <summary>
	/// A request for a bot turn, consumed by Update.
	/// </summary>
	public static bool S;

	/// <summary>
	/// While true, Push refuses taps; it stays set while the bot is pending and after the game
	/// ends.
	/// </summary>
	public static bool S1;

	/// <summary>
	/// Postpones the S request by one Update frame, because Update clears S2 first and runs the bot
	/// turn only on the following frame.
	/// </summary>
	public static bool S2;

	/// <summary>
	/// Set by Work after EI_Think and cleared by WorkA; Update calls WorkA only when this is set
	/// and Time_Wait has reached zero.
	/// </summary>
	private static bool READY = false;

	/// <summary>
	/// True until the board grid exists, so taps are refused during setup and restart.
	/// </summary>
	public static bool Not_Load = true;

	/// <summary>
	/// When set, Update counts R down and calls Load once R reaches zero.
	/// </summary>
	public static bool delete = false;

	/// <summary>
	/// PlayerPrefs prefix: "0" for the 3-wide board or "1" otherwise, followed by Menu_GUI.D. Check
	/// and OnGUI then add "2" for a win by PL_Color, "0" for a win by the other side and "1" for a
	/// draw, so a draw on a 10-wide board with D = 2 is counted under "121".
	/// </summary>
	public static string Key_Name;

	public static float size_obj;

	public GameObject back_gr;

	public static string PATH_S;

	/// <summary>
	/// While above zero, OnGUI shows Text_On_Gui as a message and Push refuses taps; OnGUI
	/// decrements it on each call.
	/// </summary>
	private static int Q;

	/// <summary>
	/// 0 means play, 2 the game-over popup, 6 the back-to-menu confirmation and 7 the restart
	/// confirmation; Escape loads the menu from 1 or 2.
	/// </summary>
	private static int State = 0;

	/// <summary>
	/// Number of frames left before Update reloads the "game" scene.
	/// </summary>
	private static int Wait_Restart = 0;

	/// <summary>
	/// Seconds to hold back the bot's reply; Update counts it down only in a one-player game on the
	/// 10-wide board and forces it to zero on the 3-wide board or with two players.
	/// </summary>
	private static float Time_Wait = 0f;

	private static int R;

	/// <summary>
	/// Scans every cell as the start of a run of W in four directions and keeps the last run it
	/// finds, so a later start overrides an earlier one. A run found on a 10-wide board has dirX =
	/// 1, dirY = 0 when it goes down x, and dirX = 0, dirY = 1 when it goes along y. It then places
	/// a coloured line prefab over the run, sets Delay_Finish and returns true; without a run it
	/// returns false.
	/// </summary>
	public static bool Krest(char W)
	{
		int lineLength = 0;
		if (C_F == 3)
		{
			lineLength = 3;
		}
		else
		{
			lineLength = 5;
		}
		int cx, cy;
		int startX = 0;
		int startY = 0;
		// Both directions start at 10 as a marker for "nothing found", because a real direction
		// sums to at most 2.
		int dirX = 10;
		int dirY = 10;
		for (int i = 0; i < C_F; i++)
		{
			for (int j = 0; j < C_F; j++)
			{
				cx = i;
				cy = j;
				// The bounds test runs before z is read, so a run that would leave the board stops
				// early and is never counted.
				for (int k = 0; k < lineLength && cx >= 0 && cx < C_F && cy >= 0 && cy < C_F; cx++, k++)
				{
					if (z[C_F * cx + cy] != W)
					{
						break;
					}
					if (k == lineLength - 1)
					{
						startX = i;
						startY = j;
						dirX = 1;
						dirY = 0;
					}
				}
				cx = i;
				cy = j;
				for (int l = 0; l < lineLength && cx >= 0 && cx < C_F && cy >= 0 && cy < C_F; cy++, l++)
				{
					if (z[C_F * cx + cy] != W)
					{
						break;
					}
					if (l == lineLength - 1)
					{
						startX = i;
						startY = j;
						dirX = 0;
						dirY = 1;
					}
				}
				cx = i;
				cy = j;
				for (int m = 0; m < lineLength && cx >= 0 && cx < C_F && cy >= 0 && cy < C_F; cx++, cy++, m++)
				{
					if (z[C_F * cx + cy] != W)
					{
						break;
					}
					if (m == lineLength - 1)
					{
						startX = i;
						startY = j;
						dirX = 1;
						dirY = 1;
					}
				}
				cx = i;
				cy = j;
				// Anti-diagonal: x grows while y shrinks, and the cy >= 0 bound ends the run at
				// the edge.
				for (int n = 0; n < lineLength && cx >= 0 && cx < C_F && cy >= 0 && cy < C_F; cx++, cy--, n++)
				{
					if (z[C_F * cx + cy] != W)
					{
						break;
					}
					if (n == lineLength - 1)
					{
						startX = i;
						startY = j;
						dirX = 1;
						dirY = -1;
					}
				}
			}
		}
		// A sum of 20 means no loop reached its last step.
		if (dirX + dirY < 10)
		{
			GameObject gameObject = (W == 'x') ? UnityEngine.Object.Instantiate(Resources.Load<GameObject>("line_blue")) : UnityEngine.Object.Instantiate(Resources.Load<GameObject>("line_red"));
			// The prefab is left unrotated only for a run going down x (dirX = 1, dirY = 0).
			if (dirY == -1 && dirX == 1)
			{
				gameObject.transform.Rotate(0f, 0f, 45f);
			}
			if (dirY == 1 && dirX == 1)
			{
				gameObject.transform.Rotate(0f, 0f, 135f);
			}
			if (dirY == 1 && dirX == 0)
			{
				gameObject.transform.Rotate(0f, 0f, 90f);
			}
			// The line is centred on the middle cell of the run, using integer division. For
			// example startX = 2, dirX = 1 and lineLength = 5 give 2 + 5/2 = 4, the middle of
			// cells 2 to 6. Screen y goes down as board y grows.
			gameObject.transform.position = new Vector3(offset + size * (startX + dirX * lineLength / 2), offsety - size * (startY + dirY * lineLength / 2), 0f);
			if (C_F == 3)
			{
				gameObject.transform.localScale = new Vector3(1.8f, 1.8f, 1f);
			}
			else if (dirX == 0 || dirY == 0)
			{
				gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
			}
			else
			{
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			}
			Delay_Finish = 100;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Runs right after a mark is placed and before the colours swap, so Color is still the mover.
	/// It reports a win or draw through Text_On_Gui, F and PlayerPrefs. After a human move with no
	/// result it schedules the bot through S, S1, S2 and Time_Wait.
	/// </summary>
	public static void Check()
	{
		if (C_F > 3)
		{
			Debug.Log("log11");
			// EI_Check and EI_Move mirror the move into the native engine, using the PREV_STEP
			// that the caller must have set first.
			EI_Check(PREV_STEP);
			S1 = false;
			string[] lines = File.ReadAllLines(PATH);
			string firstLine = lines[0];
			EI_Move(PREV_STEP);
			// Converts the packed move to letters; for example 35 gives 35 % 16 = 3 -> 'D' and 35
			// / 16 = 2 -> 'C', so the line "DC" is saved.
			char colChar = (char)('A' + PREV_STEP % 16);
			char rowChar = (char)('A' + PREV_STEP / 16);
			To_Save += colChar;
			To_Save += rowChar;
			To_Save += "\n";
			// Only the mover's mark is tested, since only the mover can have completed a line.
			if (Krest(Color))
			{
				Debug.Log("log12");
				S1 = true;
				if (Color == 'x')
				{
					Text_On_Gui = X_name + Locale.Win;
				}
				else
				{
					Text_On_Gui = O_name + Locale.Win;
				}
				F = true;
				// Statistics are counted from the human's point of view.
				if (Color == PL_Color)
				{
					PlayerPrefs.SetInt(Key_Name + "2", PlayerPrefs.GetInt(Key_Name + "2") + 1);
				}
				else
				{
					PlayerPrefs.SetInt(Key_Name + "0", PlayerPrefs.GetInt(Key_Name + "0") + 1);
				}
				PlayerPrefs.Save();
				return;
			}
		}
		else
		{
			Debug.Log("log22");
			// On the 3-wide board the eight lines are tested directly, and a later match overrides
			// an earlier one; Krest is then called only to draw the line.
			char winner = '.';
			if (z[0] == z[1] && z[1] == z[2] && z[0] != '.')
			{
				winner = z[0];
			}
			if (z[3] == z[4] && z[4] == z[5] && z[3] != '.')
			{
				winner = z[3];
			}
			if (z[6] == z[7] && z[7] == z[8] && z[6] != '.')
			{
				winner = z[6];
			}
			if (z[0] == z[3] && z[3] == z[6] && z[0] != '.')
			{
				winner = z[0];
			}
			if (z[1] == z[4] && z[4] == z[7] && z[1] != '.')
			{
				winner = z[1];
			}
			if (z[2] == z[5] && z[5] == z[8] && z[2] != '.')
			{
				winner = z[2];
			}
			if (z[0] == z[4] && z[4] == z[8] && z[0] != '.')
			{
				winner = z[0];
			}
			if (z[2] == z[4] && z[4] == z[6] && z[2] != '.')
			{
				winner = z[2];
			}
			S1 = false;
			if (winner != '.')
			{
				Krest(winner);
				S1 = true;
				if (Color == 'x')
				{
					Text_On_Gui = X_name + Locale.Win;
				}
				else
				{
					Text_On_Gui = O_name + Locale.Win;
				}
				F = true;
				if (winner == PL_Color)
				{
					PlayerPrefs.SetInt(Key_Name + "2", PlayerPrefs.GetInt(Key_Name + "2") + 1);
				}
				else
				{
					PlayerPrefs.SetInt(Key_Name + "0", PlayerPrefs.GetInt(Key_Name + "0") + 1);
				}
				PlayerPrefs.Save();
				return;
			}
		}
		// Any empty cell means play goes on. A full board without a win is a draw, and the bot
		// routines then return at once because F is set.
		bool hasEmpty = false;
		for (int i = 0; i < C_F * C_F; i++)
		{
			if (z[i] == '.')
			{
				hasEmpty = true;
				break;
			}
		}
		if (!hasEmpty)
		{
			Debug.Log("log33");
			S1 = true;
			Text_On_Gui = Locale.Draw;
			F = true;
			PlayerPrefs.SetInt(Key_Name + "1", PlayerPrefs.GetInt(Key_Name + "1") + 1);
			PlayerPrefs.Save();
			Delay_Finish = 100;
		}
		// Color equal to PL_Color means the human just moved, so the bot's turn is queued and its
		// reply is delayed by 1.5 seconds.
		if (Color == PL_Color)
		{
			Debug.Log("log44");
			S = true;
			S1 = true;
			Time_Wait = 1.5f;
			S2 = true;
		}
	}

	/// <summary>
	/// Chooses the bot's cell on the 3-wide board. It takes the centre if free. Otherwise each rule
	/// below overwrites cell, so a rule listed later wins over an earlier one. Rules that complete
	/// the bot's own pair come after the rules that block the human's pair, and the Menu_GUI.D
	/// patterns come after both.
	/// </summary>
	public static void Work_easy()
	{
		if (F)
		{
			return;
		}
		int x = 0;
		int y = 0;
		if (z[4] == '.')
		{
			x = 1;
			y = 1;
		}
		else
		{
			int cell = -1;
			// Checks the two cells of each line in both orders, plus the gap between line ends,
			// looking for a line the human is about to finish.
			if (z[0] == z[1] && z[0] == PL_Color && z[2] == '.')
			{
				cell = 2;
			}
			if (z[3] == z[4] && z[3] == PL_Color && z[5] == '.')
			{
				cell = 5;
			}
			if (z[6] == z[7] && z[6] == PL_Color && z[8] == '.')
			{
				cell = 8;
			}
			if (z[0] == z[3] && z[0] == PL_Color && z[6] == '.')
			{
				cell = 6;
			}
			if (z[1] == z[4] && z[1] == PL_Color && z[7] == '.')
			{
				cell = 7;
			}
			if (z[2] == z[5] && z[2] == PL_Color && z[8] == '.')
			{
				cell = 8;
			}
			if (z[0] == z[4] && z[0] == PL_Color && z[8] == '.')
			{
				cell = 8;
			}
			if (z[2] == z[4] && z[2] == PL_Color && z[6] == '.')
			{
				cell = 6;
			}
			if (z[0] == z[2] && z[0] == PL_Color && z[1] == '.')
			{
				cell = 1;
			}
			if (z[3] == z[5] && z[3] == PL_Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[6] == z[8] && z[6] == PL_Color && z[7] == '.')
			{
				cell = 7;
			}
			if (z[0] == z[6] && z[0] == PL_Color && z[3] == '.')
			{
				cell = 3;
			}
			if (z[1] == z[7] && z[1] == PL_Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[2] == z[8] && z[2] == PL_Color && z[5] == '.')
			{
				cell = 5;
			}
			if (z[0] == z[8] && z[0] == PL_Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[2] == z[6] && z[2] == PL_Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[2] == z[1] && z[2] == PL_Color && z[0] == '.')
			{
				cell = 0;
			}
			if (z[5] == z[4] && z[5] == PL_Color && z[3] == '.')
			{
				cell = 3;
			}
			if (z[8] == z[7] && z[8] == PL_Color && z[6] == '.')
			{
				cell = 6;
			}
			if (z[6] == z[3] && z[6] == PL_Color && z[0] == '.')
			{
				cell = 0;
			}
			if (z[7] == z[4] && z[7] == PL_Color && z[1] == '.')
			{
				cell = 1;
			}
			if (z[8] == z[5] && z[8] == PL_Color && z[2] == '.')
			{
				cell = 2;
			}
			if (z[8] == z[4] && z[8] == PL_Color && z[0] == '.')
			{
				cell = 0;
			}
			if (z[6] == z[4] && z[6] == PL_Color && z[2] == '.')
			{
				cell = 2;
			}
			// The same patterns for the bot's own mark, which take priority over the blocking
			// rules above.
			if (z[0] == z[1] && z[0] == Color && z[2] == '.')
			{
				cell = 2;
			}
			if (z[3] == z[4] && z[3] == Color && z[5] == '.')
			{
				cell = 5;
			}
			if (z[6] == z[7] && z[6] == Color && z[8] == '.')
			{
				cell = 8;
			}
			if (z[0] == z[3] && z[0] == Color && z[6] == '.')
			{
				cell = 6;
			}
			if (z[1] == z[4] && z[1] == Color && z[7] == '.')
			{
				cell = 7;
			}
			if (z[2] == z[5] && z[2] == Color && z[8] == '.')
			{
				cell = 8;
			}
			if (z[0] == z[4] && z[0] == Color && z[8] == '.')
			{
				cell = 8;
			}
			if (z[2] == z[4] && z[2] == Color && z[6] == '.')
			{
				cell = 6;
			}
			if (z[0] == z[2] && z[0] == Color && z[1] == '.')
			{
				cell = 1;
			}
			if (z[3] == z[5] && z[3] == Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[6] == z[8] && z[6] == Color && z[7] == '.')
			{
				cell = 7;
			}
			if (z[0] == z[6] && z[0] == Color && z[3] == '.')
			{
				cell = 3;
			}
			if (z[1] == z[7] && z[1] == Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[2] == z[8] && z[2] == Color && z[5] == '.')
			{
				cell = 5;
			}
			if (z[0] == z[8] && z[0] == Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[2] == z[6] && z[2] == Color && z[4] == '.')
			{
				cell = 4;
			}
			if (z[2] == z[1] && z[2] == Color && z[0] == '.')
			{
				cell = 0;
			}
			if (z[5] == z[4] && z[5] == Color && z[3] == '.')
			{
				cell = 3;
			}
			if (z[8] == z[7] && z[8] == Color && z[6] == '.')
			{
				cell = 6;
			}
			if (z[6] == z[3] && z[6] == Color && z[0] == '.')
			{
				cell = 0;
			}
			if (z[7] == z[4] && z[7] == Color && z[1] == '.')
			{
				cell = 1;
			}
			if (z[8] == z[5] && z[8] == Color && z[2] == '.')
			{
				cell = 2;
			}
			if (z[8] == z[4] && z[8] == Color && z[0] == '.')
			{
				cell = 0;
			}
			if (z[6] == z[4] && z[6] == Color && z[2] == '.')
			{
				cell = 2;
			}
			// Patterns with two human marks where the line cells they share are all empty; these
			// overwrite any choice made above.
			if (Menu_GUI.D > 0)
			{
				if (z[1] == PL_Color && z[3] == PL_Color && z[0] == '.' && z[2] == '.' && z[6] == '.')
				{
					cell = 0;
				}
				if (z[1] == PL_Color && z[5] == PL_Color && z[0] == '.' && z[2] == '.' && z[8] == '.')
				{
					cell = 2;
				}
				if (z[5] == PL_Color && z[7] == PL_Color && z[2] == '.' && z[8] == '.' && z[6] == '.')
				{
					cell = 8;
				}
				if (z[3] == PL_Color && z[7] == PL_Color && z[0] == '.' && z[6] == '.' && z[8] == '.')
				{
					cell = 6;
				}
				if (z[1] == PL_Color && z[6] == PL_Color && z[0] == '.' && z[2] == '.' && z[3] == '.')
				{
					cell = 0;
				}
				if (z[1] == PL_Color && z[8] == PL_Color && z[0] == '.' && z[2] == '.' && z[5] == '.')
				{
					cell = 2;
				}
				if (z[2] == PL_Color && z[7] == PL_Color && z[5] == '.' && z[8] == '.' && z[6] == '.')
				{
					cell = 8;
				}
				if (z[3] == PL_Color && z[8] == PL_Color && z[0] == '.' && z[6] == '.' && z[7] == '.')
				{
					cell = 6;
				}
				if (z[2] == PL_Color && z[3] == PL_Color && z[0] == '.' && z[1] == '.' && z[6] == '.')
				{
					cell = 0;
				}
				if (z[0] == PL_Color && z[5] == PL_Color && z[1] == '.' && z[2] == '.' && z[8] == '.')
				{
					cell = 2;
				}
				if (z[5] == PL_Color && z[6] == PL_Color && z[2] == '.' && z[8] == '.' && z[7] == '.')
				{
					cell = 8;
				}
				if (z[0] == PL_Color && z[7] == PL_Color && z[3] == '.' && z[6] == '.' && z[8] == '.')
				{
					cell = 6;
				}
				if (Menu_GUI.D == 2)
				{
					// Applied only when nothing else matched: with the human on opposite corners
					// and the bot in the centre, it picks an empty side cell.
					if (cell == -1)
					{
						if (z[0] == PL_Color && z[8] == PL_Color && z[4] == Color && z[1] == '.')
						{
							cell = 1;
						}
						if (z[0] == PL_Color && z[8] == PL_Color && z[4] == Color && z[3] == '.')
						{
							cell = 3;
						}
						if (z[0] == PL_Color && z[8] == PL_Color && z[4] == Color && z[5] == '.')
						{
							cell = 5;
						}
						if (z[0] == PL_Color && z[8] == PL_Color && z[4] == Color && z[7] == '.')
						{
							cell = 7;
						}
						if (z[2] == PL_Color && z[6] == PL_Color && z[4] == Color && z[1] == '.')
						{
							cell = 1;
						}
						if (z[2] == PL_Color && z[6] == PL_Color && z[4] == Color && z[3] == '.')
						{
							cell = 3;
						}
						if (z[2] == PL_Color && z[6] == PL_Color && z[4] == Color && z[5] == '.')
						{
							cell = 5;
						}
						if (z[2] == PL_Color && z[6] == PL_Color && z[4] == Color && z[7] == '.')
						{
							cell = 7;
						}
					}
					// Picks a free corner of an empty diagonal, avoiding corners next to the
					// human's marks.
					if (cell == -1)
					{
						if (z[0] == '.' && z[8] == '.' && z[1] != PL_Color && z[4] != PL_Color)
						{
							cell = 0;
						}
						if (z[0] == '.' && z[8] == '.' && z[7] != PL_Color && z[5] != PL_Color)
						{
							cell = 8;
						}
						if (z[2] == '.' && z[6] == '.' && z[1] != PL_Color && z[5] != PL_Color)
						{
							cell = 2;
						}
						if (z[2] == '.' && z[6] == '.' && z[4] != PL_Color && z[7] != PL_Color)
						{
							cell = 6;
						}
					}
				}
			}
			// Fallback to any free corner; the last free one in the order 0, 2, 6, 8 is kept.
			if (cell == -1 && Menu_GUI.D > 0)
			{
				if (z[0] == '.')
				{
					cell = 0;
				}
				if (z[2] == '.')
				{
					cell = 2;
				}
				if (z[6] == '.')
				{
					cell = 6;
				}
				if (z[8] == '.')
				{
					cell = 8;
				}
			}
			// As a last resort it retries random cells until it finds an empty one.
			if (cell == -1)
			{
				cell = (int)(UnityEngine.Random.value * 9f);
				while (z[cell] != '.')
				{
					cell = (int)(UnityEngine.Random.value * 9f);
				}
			}
			// Reverses the index layout; for example cell 5 gives x = 1, y = 2.
			x = cell / 3;
			y = cell % 3;
		}
		// Places the mark opposite to PL_Color, which is the bot's mark.
		GameObject gameObject = (PL_Color != 'x') ? UnityEngine.Object.Instantiate(X) : UnityEngine.Object.Instantiate(O);
		gameObject.transform.localScale = new Vector3(size_obj, size_obj, 1f);
		gameObject.transform.position = new Vector3(offset + size * x, offsety - size * y, -1f);
		z[x * C_F + y] = Color;
		Check();
		char color = Color;
		Color = O_Color;
		O_Color = color;
		// Clears the input block so the human can tap again.
		S1 = false;
	}

	/// <summary>
	/// Applies the move the native engine chose after Work. It reads the move from the last line of
	/// the file at PATH, which Start also passes to EI_Set_File.
	/// </summary>
	public static void WorkA()
	{
		READY = false;
		string[] lines = File.ReadAllLines(PATH);
		string lastLine = lines[lines.Length - 1];
		int x = 0;
		int y = 0;
		// A line starting with 'Z' takes the last empty cell in scan order instead of a coded
		// move. When To_Save is over 50 characters it also raises the draw offer once; that length
		// means at least 17 moves, since To_Save holds 2 + 3 per move.
		if (lastLine[0] == 'Z')
		{
			for (int i = 0; i < C_F; i++)
			{
				for (int j = 0; j < C_F; j++)
				{
					if (z[i * C_F + j] == '.')
					{
						x = i;
						y = j;
						if (To_Save.Length > 50 && Draw_Bot == 0)
						{
							Draw_Bot = 1;
						}
					}
				}
			}
		}
		else
		{
			// The two letters decode as in Check; for example "DC" gives x = 3, y = 2.
			x = lastLine[0] - 'A';
			y = lastLine[1] - 'A';
		}
		// Set before Check, because Check passes PREV_STEP to the engine.
		PREV_STEP = (byte)(x + 16 * y);
		z[x * C_F + y] = Color;
		GameObject gameObject = (PL_Color != 'x') ? UnityEngine.Object.Instantiate(X) : UnityEngine.Object.Instantiate(O);
		gameObject.transform.localScale = new Vector3(size_obj, size_obj, 1f);
		gameObject.transform.position = new Vector3(offset + size * x, 0f - size * y, -1f);
		Check();
		char color = Color;
		Color = O_Color;
		O_Color = color;
		S1 = false;
	}

	/// <summary>
	/// Handles a tap on board cell (x, y). It returns false when the tap is ignored: not exactly
	/// one touch, input blocked, a popup open or a message showing. An occupied cell returns true
	/// without a move. Otherwise the mover's mark is placed and checked.
	/// </summary>
	public static bool Push(int x, int y)
	{
		if (Input.touchCount != 1)
		{
			return false;
		}
		if (S1 || F || State != 0 || Not_Load || Q > 0 || Time_Wait > 0f)
		{
			return false;
		}
		if (z[x * C_F + y] != '.')
		{
			return true;
		}
		// Same packing as x + 16 * y.
		PREV_STEP = (byte)(y * 16 + x);
		if (C_F > 3)
		{
			EI_Check(PREV_STEP);
		}
		string firstLine = (C_F <= 3) ? "0" : File.ReadAllLines(PATH)[0];
		z[x * C_F + y] = Color;
		// Stores the next mover in the slot just past the board cells.
		z[C_F * C_F] = O_Color;
		GameObject gameObject = (Color != 'x') ? UnityEngine.Object.Instantiate(O) : UnityEngine.Object.Instantiate(X);
		gameObject.transform.localScale = new Vector3(size_obj, size_obj, 1f);
		gameObject.transform.position = new Vector3(offset + size * x, offsety - size * y, -1f);
		Check();
		char color = Color;
		Color = O_Color;
		O_Color = color;
		return true;
	}

	/// <summary>
	/// EI_Think runs before READY is set, and Update then calls WorkA to apply the result once
	/// Time_Wait has run out.
	/// </summary>
	public static void Work()
	{
		if (!F)
		{
			EI_Think();
			READY = true;
		}
	}

	private void Start()
	{
		Draw_Bot = 0;
		// The orthographic size is at least 4.5 and grows with the aspect ratio; a 1080 by 1920
		// portrait screen gives 1920 / 1080 * 3 ≈ 5.33.
		Camera.main.orthographicSize = Math.Max((float)Camera.main.pixelHeight / Camera.main.pixelWidth * 3f, 4.5f);
		back_gr.transform.localScale = new Vector3(Camera.main.orthographicSize * 2f * Camera.main.pixelWidth / Camera.main.pixelHeight / 7f, Camera.main.orthographicSize * 2f / 9.6f, 1f);
		Not_Load = true;
		Delay_Finish = 0;
		State = 0;
		PATH = Application.persistentDataPath + "/text.in";
		Blank = Resources.Load<GameObject>("Blank");
		X = Resources.Load<GameObject>("x");
		O = Resources.Load<GameObject>("o");
		// The spacing shrinks with the board, so the grid spans about 5.04 world units; a 10-wide
		// board gives 0.504 per cell.
		size = 5.04f / C_F;
		size1 = 6.72f / C_F;
		size_obj = 6.72f / C_F / 3f;
		offset = 0f;
		if (C_F == 3)
		{
			offset = 0.7f;
			offsety = -0.7f;
		}
		if (C_F == 10)
		{
			offset = 0.1f;
			offsety = 0f;
		}
		// The engine is reset and told the exchange file before the rules are set, and the rule
		// values depend on Menu_GUI.D.
		EI_New();
		EI_Set_File(PATH);
		if (Menu_GUI.D == 1)
		{
			EI_Set_Rules(C_F, 100000, 100000, 10000, 12, 3);
		}
		if (Menu_GUI.D == 0)
		{
			EI_Set_Rules(C_F, 100, 100, 100, 12, 3);
		}
		if (Menu_GUI.D == 2)
		{
			EI_Set_Rules(C_F, 1000000, 300000, 30000, 15, 3);
		}
		// A loaded game is rebuilt by Load, which skips the fresh-game reset below.
		if (Menu_GUI.Loading)
		{
			Load();
			return;
		}
		To_Save = PL_Color.ToString();
		To_Save += "\n";
		Key_Name = string.Empty;
		if (Count_Player == 1)
		{
			Key_Name = ((C_F != 3) ? "1" : "0");
			Key_Name += Menu_GUI.D;
		}
		// x always moves first, so a human playing o starts blocked while the bot's opening is
		// queued.
		if (PL_Color == 'x')
		{
			S = false;
			S1 = false;
			S2 = false;
		}
		else
		{
			S = true;
			S1 = true;
			S2 = false;
		}
		F = false;
		Text_On_Gui = string.Empty;
		Q = 0;
		for (int i = 0; i < C_F * C_F; i++)
		{
			z[i] = '.';
		}
		Color = 'x';
		O_Color = 'o';
		if (Count_Player == 2 && C_F == 10)
		{
			EI_Think();
		}
		for (int j = 0; j < C_F; j++)
		{
			for (int k = 0; k < C_F; k++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(Blank);
				gameObject.transform.localScale = new Vector3(size1, size1, 1f);
				gameObject.transform.position = new Vector3(offset + size * j, offsety - size * k, 0f);
				// Each Blank prefab needs an Item component, which records the cell coordinates.
				Item item = gameObject.GetComponents<Item>()[0];
				item.x = j;
				item.y = k;
			}
		}
		// Cleared last, so taps are accepted only after the grid exists.
		Not_Load = false;
	}

	private void Update()
	{
		Time.timeScale = 1f;
		if (Count_Player == 1 && S1 && !F && C_F == 10)
		{
			Time_Wait -= Time.deltaTime;
			if (Time_Wait < 0f)
			{
				Time_Wait = 0f;
			}
		}
		// Delays apply only to the native bot; the 3-wide bot and two-player games never wait.
		if (Time_Wait != 0f && (C_F == 3 || Count_Player == 2))
		{
			Time_Wait = 0f;
		}
		if (Time_Wait < 0f)
		{
			Time_Wait = 0f;
		}
		// Once Time_Wait reaches zero, the pending engine move is applied.
		if (READY && Time_Wait == 0f)
		{
			WorkA();
		}
		if (Wait_Restart > 0)
		{
			Wait_Restart--;
			if (Wait_Restart == 0)
			{
				Application.LoadLevel("game");
			}
		}
		// Delay_Finish starts at 100 and falls by 2, so it lands exactly on zero and opens the
		// game-over popup once.
		if (Delay_Finish > 0)
		{
			Delay_Finish -= 2;
			if (Delay_Finish == 0)
			{
				State = 2;
				Debug.Log("GameOver");
				Assets.GameData.game_count++;
				Assets.GameData.CheckGameCount();
			}
		}
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if (State == 0)
			{
				State = 6;
			}
			else if (State == 1)
			{
				Application.LoadLevel("menu");
			}
			else if (State == 2)
			{
				Application.LoadLevel("menu");
			}
		}
		if (delete && R > 0)
		{
			R--;
		}
		if (delete && R == 0)
		{
			Load();
		}
		// With S2 set, the bot turn waits one more frame, because the branch below only clears S2.
		if (S && !S2)
		{
			S = false;
			if (Count_Player == 1 && C_F > 3)
			{
				Work();
			}
			if (Count_Player == 1 && C_F <= 3)
			{
				Work_easy();
			}
			if (Count_Player == 2 && !F)
			{
				S1 = false;
			}
		}
		if (S && S2)
		{
			S2 = false;
		}
	}

	/// <summary>
	/// Rebuilds a saved game from PATH_S. It draws the grid, resets the engine, then replays each
	/// saved move into z, the scene and the engine. Moves alternate from x, so odd record lines are
	/// x and even lines are o.
	/// </summary>
	private void Load()
	{
		Key_Name = string.Empty;
		if (Count_Player == 1)
		{
			Key_Name = ((C_F != 3) ? "1" : "0");
			Key_Name += Menu_GUI.D;
		}
		To_Save = PL_Color.ToString();
		To_Save += "\n";
		Color = 'x';
		O_Color = 'o';
		for (int i = 0; i < C_F; i++)
		{
			for (int j = 0; j < C_F; j++)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(Blank);
				gameObject.transform.localScale = new Vector3(size1, size1, 1f);
				gameObject.transform.position = new Vector3(offset + size * i, offsety - size * j, 0f);
				Item item = gameObject.GetComponents<Item>()[0];
				item.x = i;
				item.y = j;
			}
		}
		EI_Set_File(PATH);
		EI_Set_Rules(C_F, 100, 10, 100, 12, 3);
		EI_New();
		delete = false;
		for (int k = 0; k < C_F * C_F; k++)
		{
			z[k] = '.';
		}
		string[] lines = File.ReadAllLines(PATH_S);
		PL_Color = lines[0][0];
		Not_Load = false;
		for (int l = 1; l < lines.Length; l++)
		{
			EI_Move((byte)(lines[l][0] - 'A' + 16 * (lines[l][1] - 'A')));
			int x = lines[l][0] - 'A';
			int y = lines[l][1] - 'A';
			To_Save += lines[l];
			To_Save += "\n";
			GameObject gameObject = (l % 2 != 1) ? UnityEngine.Object.Instantiate(O) : UnityEngine.Object.Instantiate(X);
			gameObject.transform.localScale = new Vector3(size_obj, size_obj, 1f);
			gameObject.transform.position = new Vector3(offset + size * x, offsety - size * y, -1f);
			z[x * C_F + y] = ((l % 2 == 0) ? 'o' : 'x');
		}
		// The header plus n moves makes n + 1 lines, so an even line count means an odd number of
		// moves and o to move; for example a header and 3 moves is 4 lines.
		if (lines.Length % 2 == 0)
		{
			Color = 'o';
			O_Color = 'x';
		}
		// If it is the human's turn, input opens now; otherwise the bot's turn is queued.
		if (Color == PL_Color)
		{
			S = false;
			S1 = false;
			S2 = false;
		}
		else
		{
			S = true;
			S1 = true;
			S2 = false;
		}
		F = false;
		Text_On_Gui = string.Empty;
		Q = 0;
	}

	/// <summary>
	/// Writes the whole move record, replacing any file at PATH_S.
	/// </summary>
	public void Save()
	{
		File.WriteAllText(PATH_S, To_Save);
	}

	/// <summary>
	/// Draws one popup at a time in priority order: restart confirmation, back to menu, draw offer,
	/// game over, and otherwise the in-game buttons. Each popup is two thirds of the screen wide,
	/// and its buttons are 1.89 units wide. The gap (2w/3 - 3.78u) / 3 splits the remaining width
	/// into three equal spaces around the two buttons.
	/// </summary>
	private void OnGUI()
	{
		if (State == 7)
		{
			float unit = Camera.main.pixelHeight / 12f;
			float centerY = Camera.main.pixelHeight / 2f;
			float width = Camera.main.pixelWidth;
			GUI.DrawTexture(new Rect(Camera.main.pixelWidth / 6f, centerY - 3f * unit, Camera.main.pixelWidth - Camera.main.pixelWidth / 3f, 5f * unit), Resources.Load<Texture2D>("popup"));
			GUI.Label(new Rect(0f, centerY - 1.5f * unit, Camera.main.pixelWidth, unit), Locale.Restart, Menu_GUI.Label_Popup);
			if (GUI.Button(new Rect(width / 6f + (2f * width / 3f - 3.78f * unit) / 3f, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), Locale.Yes, Menu_GUI.Yes_No))
			{
				Menu_GUI.Loading = false;
				Not_Load = true;
				// Update reloads the scene after three frames, while Not_Load blocks taps in the
				// meantime.
				Wait_Restart = 3;
				Debug.Log("Restart");
				Assets.GameData.start_game_count++;
				Assets.GameData.CheckStartOfGame();
			}
			if (GUI.Button(new Rect(width * 5f / 6f - (2f * width / 3f - 3.78f * unit) / 3f - 1.89f * unit, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), Locale.No, Menu_GUI.Yes_No))
			{
				State = 0;
			}
		}
		else if (State == 6)
		{
			float unit = Camera.main.pixelHeight / 12f;
			float centerY = Camera.main.pixelHeight / 2f;
			float width = Camera.main.pixelWidth;
			GUI.DrawTexture(new Rect(Camera.main.pixelWidth / 6f, centerY - 3f * unit, Camera.main.pixelWidth - Camera.main.pixelWidth / 3f, 5f * unit), Resources.Load<Texture2D>("popup"));
			GUI.Label(new Rect(0f, centerY - 1.5f * unit, Camera.main.pixelWidth, unit), Locale.BackMenu, Menu_GUI.Label_Popup);
			if (GUI.Button(new Rect(width / 6f + (2f * width / 3f - 3.78f * unit) / 3f, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), Locale.Yes, Menu_GUI.Yes_No))
			{
				Application.LoadLevel("menu");
			}
			if (GUI.Button(new Rect(width * 5f / 6f - (2f * width / 3f - 3.78f * unit) / 3f - 1.89f * unit, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), Locale.No, Menu_GUI.Yes_No))
			{
				State = 0;
			}
		}
		else if (Draw_Bot == 1)
		{
			Debug.Log("draw_bot1");
			float unit = Camera.main.pixelHeight / 12f;
			float centerY = Camera.main.pixelHeight / 2f;
			float width = Camera.main.pixelWidth;
			GUI.DrawTexture(new Rect(Camera.main.pixelWidth / 6f, centerY - 3f * unit, Camera.main.pixelWidth - Camera.main.pixelWidth / 3f, 5f * unit), Resources.Load<Texture2D>("popup"));
			GUI.Label(new Rect(0f, centerY - 1.5f * unit, Camera.main.pixelWidth, unit), Locale.ToDraw, Menu_GUI.Label_Popup);
			if (GUI.Button(new Rect(width / 6f + (2f * width / 3f - 3.78f * unit) / 3f, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), Locale.Yes, Menu_GUI.Yes_No))
			{
				// Accepting the draw records it the same way as a full board in Check; Draw_Bot =
				// 2 stops the offer from showing again.
				S1 = true;
				Text_On_Gui = Locale.Draw;
				F = true;
				PlayerPrefs.SetInt(Key_Name + "1", PlayerPrefs.GetInt(Key_Name + "1") + 1);
				PlayerPrefs.Save();
				Delay_Finish = 100;
				Draw_Bot = 2;
			}
			if (GUI.Button(new Rect(width * 5f / 6f - (2f * width / 3f - 3.78f * unit) / 3f - 1.89f * unit, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), Locale.No, Menu_GUI.Yes_No))
			{
				Draw_Bot = 2;
			}
		}
		else if (State == 2)
		{
			float unit = Camera.main.pixelHeight / 12f;
			float centerY = Camera.main.pixelHeight / 2f;
			float width = Camera.main.pixelWidth;
			GUI.DrawTexture(new Rect(Camera.main.pixelWidth / 6f, centerY - 3f * unit, Camera.main.pixelWidth - Camera.main.pixelWidth / 3f, 5f * unit), Resources.Load<Texture2D>("popup"));
			GUI.Label(new Rect(0f, centerY - 1.5f * unit, Camera.main.pixelWidth, unit), Text_On_Gui, Menu_GUI.Label_Popup);
			if (GUI.Button(new Rect(width / 6f + (2f * width / 3f - 3.78f * unit) / 3f, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), string.Empty, Menu_GUI.Button_Reset))
			{
				Menu_GUI.Loading = false;
				Not_Load = true;
				Wait_Restart = 3;
				Debug.Log("Restart");
				Assets.GameData.start_game_count++;
				Assets.GameData.CheckStartOfGame();
			}
			if (GUI.Button(new Rect(width * 5f / 6f - (2f * width / 3f - 3.78f * unit) / 3f - 1.89f * unit, centerY + 3f * unit / 4f, 1.89f * unit, 0.9f * unit), string.Empty, Menu_GUI.Button_Home))
			{
				Not_Load = true;
				Application.LoadLevel("menu");
			}
		}
		else
		{
			// Reset and home are hidden while the native bot is pending in a one-player game.
			if (!F && (Count_Player != 1 || !S1 || F || C_F != 10) && GUI.Button(new Rect(Camera.main.pixelWidth / 2f - Camera.main.pixelHeight / 6f - Camera.main.pixelWidth / 20f, Camera.main.pixelHeight / 20f, Camera.main.pixelHeight / 6f, Camera.main.pixelHeight / 12f), string.Empty, Menu_GUI.Button_Reset))
			{
				State = 7;
			}
			if (!F && (Count_Player != 1 || !S1 || F || C_F != 10) && GUI.Button(new Rect(Camera.main.pixelWidth / 2f + Camera.main.pixelWidth / 20f, Camera.main.pixelHeight / 20f, Camera.main.pixelHeight / 6f, Camera.main.pixelHeight / 12f), string.Empty, Menu_GUI.Button_Home))
			{
				State = 6;
			}
			if (!F && C_F == 10 && (Count_Player != 1 || !S1) && GUI.Button(new Rect(Camera.main.pixelWidth / 2f - Camera.main.pixelHeight / 12f, Camera.main.pixelHeight / 20f + Camera.main.pixelHeight / 10f, Camera.main.pixelHeight / 6f, Camera.main.pixelHeight / 12f), string.Empty, Menu_GUI.Button_Save))
			{
				// Each save gets a timestamp name; that name is appended to indexsave.in and then
				// the file is written.
				string name = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-fff");
				PATH_S = Application.persistentDataPath + "/" + name;
				File.AppendAllText(Application.persistentDataPath + "/indexsave.in", name + "\n");
				Save();
			}
			if (Count_Player == 1 && S1 && !F && C_F == 10)
			{
				GUI.Button(new Rect(0f, 0f, Camera.main.pixelWidth, Camera.main.pixelHeight / 8f + Camera.main.pixelHeight / 20f), Locale.Wait_Bot, Menu_GUI.Label_Banner);
			}
			if (Q > 0)
			{
				GUI.Label(new Rect(Camera.main.pixelWidth / 8f, Camera.main.pixelHeight / 2f - Camera.main.pixelHeight / 8f, Camera.main.pixelWidth - Camera.main.pixelWidth / 4f, Camera.main.pixelHeight / 7f), Text_On_Gui, Menu_GUI.Label_Message);
			}
			// Runs on every OnGUI call, so a message shows only for the number of GUI events Q was
			// set to.
			Q--;
		}
	}
}
