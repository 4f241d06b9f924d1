/*
 * Every UI string is a mutable static field, so other classes read whichever language is current
 * straight from Locale, for example Locale.Yes.
 */
using UnityEngine;


/// <summary>
/// UI strings. English by default; SetRusLocale overwrites them with the _rus values, and nothing
/// switches them back.
/// </summary>
public class Locale {

	public static string One_Player="One player";
	public static string Two_Player="Two player";
	public static string Wait_Bot="Bot is thinking";
	public static string Yes="Yes";
	public static string No="No";
	public static string Draw="Draw";
	public static string ToDraw="opponent offers\n a draw";
	public static string BackMenu="Do you want \nback to menu?";
	public static string Restart="Do you want \nto restart?";
	public static string Blocked="Move is not allowed";
	public static string Win="\n win";

	/// <summary>
	/// Each _rus field pairs with the English field of the same name without the suffix, and
	/// SetRusLocale copies it across.
	/// </summary>
	public static string Board_Size_rus="Размер доски  ";
	public static string Player_rus="  Игрок";
	public static string One_Player_rus="Один игрок";
	public static string Two_Player_rus="Два игрока";
	public static string Wait_Bot_rus="Бот думает";
	public static string Yes_rus="Да";
	public static string No_rus="Нет";
	public static string Draw_rus="Ничья";
	public static string ToDraw_rus="Ничья?";
	public static string BackMenu_rus="Выйти в меню?";
	public static string Restart_rus="Начать заново?";
	public static string Blocked_rus="Недопустимый ход";
	public static string Win_rus="\n выиграл";

    /// <summary>
    /// The trailing spaces separate this label from the size text that Menu_GUI appends, giving
    /// "Size of board  10x10".
    /// </summary>
    public static string Board_Size="Size of board  ";
	public static string Player="  Player";
    /// <summary>
    /// Indexed by Menu_GUI.D, the difficulty level from 0 to 2 that the menu button cycles through.
    /// </summary>
    public static string[] Dif_name = new string[3] { "Easy", "Normal", "Hard" };
    public static string[] Dif_name_rus = new string[3] { "Лёгкий", "Средний", "Сложный" };
    public static string Quit = "Do you want \nto quit?";
    public static string Quit_rus = "Выйти?";
    
    public static string Comp_name="Computer";
    public static string Comp_name_rus = "Компьютер";
    public static string Player1 = "Player 1";
    public static string Player2 = "Player 2";
    public static string Player1_rus="Игрок 1";
    public static string Player2_rus = "Игрок 2";

    /// <summary>
    /// Values copied out of Locale before this call keep the English text, which is why
    /// Menu_GUI.Awake reads Player1 and Player2 again after switching.
    /// </summary>
    public static void SetRusLocale()
    {
			One_Player = One_Player_rus;
			Two_Player = Two_Player_rus;
			Wait_Bot = Wait_Bot_rus;
			Yes = Yes_rus;
			No = No_rus;
			Draw = Draw_rus;
			ToDraw = ToDraw_rus;
			BackMenu = BackMenu_rus;
			Restart = Restart_rus;
			Blocked = Blocked_rus;
			Win = Win_rus;
				Board_Size = Board_Size_rus;
				Player = Player_rus;
				// After this line Dif_name refers to the same array object as Dif_name_rus, not to
				// a copy of its items.
				Dif_name= Dif_name_rus;
			Comp_name=Comp_name_rus;
			Quit = Quit_rus;
			Player1=Player1_rus;
			Player2= Player2_rus;
    }

}
