/*
 * Draws and handles the start menu. Each OnGUI pass lays out buttons sized from the camera's pixel
 * dimensions. Update handles the back key, copies names typed on the touch keyboard and turns
 * drags into list scrolling. Setup choices live in static fields of GameGUI and this class: player
 * count, board size, mark, difficulty and names. The right-arrow button copies the names into
 * GameGUI before loading the game scene. Saved games are listed from an index file in the
 * persistent data path, and picking one sets GameGUI's save path and the Loading flag.
 */
using UnityEngine;
using System.IO;


/// <summary>
/// Main menu drawn with immediate-mode GUI. State 0 is the menu, 16 is the quit prompt and 17
/// the list of saved games.
/// GameGUI.Count_Player picks the page: 0 for the player-count choice, 1 or 2 for setup.
/// </summary>
public class Menu_GUI:MonoBehaviour{
	/// <summary>
	/// Styles are created in Start and used by OnGUI, so they hold button textures and fonts scaled
	/// to the current screen width.
	/// </summary>
	public static GUIStyle Button_Save,Button_Reset,Button_Home,Button_Setting,Button_one_player,Button_two_player,Button_del,Button_load_item,Button_Top,Button_Load,Button_Exit,Button_Empty,Arrow_L,Arrow_R,Input_Text,Yes_No,Button_BG,Label_Banner,Label_Popup,Label_Message;
    public GameObject back_gr;
    /// <summary>
    /// Difficulty index into Locale.Dif_name, cycled 0, 1, 2, 0 by the difficulty button.
    /// </summary>
    public static int D = 0;
    static int State = 0;
    /// <summary>
    /// Set when a saved game is picked from the list; Start clears it each time the menu scene
    /// starts.
    /// </summary>
    public static bool Loading = false;
    /// <summary>
    /// These initializers run before Awake can switch the locale, so Awake assigns both names again
    /// afterwards.
    /// </summary>
    public static string X_name = Locale.Player1;
    public static string O_name = Locale.Player2;
    

    /// <summary>
    /// Static guard, so the locale switch and the name reset happen once per process rather than on
    /// every return to the menu; the camera size is still set on each Awake.
    /// </summary>
    private static int HaveInit = 0;

    private void Awake()
    {
        // Sets the view to 10 world units wide, with the half-height capped at 7. Example: a
        // 1080x1920 portrait screen gives 1920*5/1080 ≈ 8.89, which is capped to 7, while a
        // 1920x1080 screen gives 2.81.
        Camera.main.orthographicSize = Mathf.Min(Camera.main.pixelHeight * 10f / 2f / Camera.main.pixelWidth, 7);

        if (HaveInit > 0)
            return;
        
		if (Application.systemLanguage.ToString() == "Russian")
        {
            Locale.SetRusLocale();
        }
        X_name = Locale.Player1;
        O_name = Locale.Player2;
        HaveInit = 1;
    }

	// Use this for initialization
    void Start()
    {
        // Each scene start resets to the player-count page, with X as the one-player mark and no
        // pending load.
        Loading = false;
		Input.multiTouchEnabled = false;
		GameGUI.Count_Player=0;
		GameGUI.PL_Color='x';

        Button_Save = new GUIStyle();
		Button_Save.normal.background = Resources.Load<Texture2D>("Button_Save");
		Button_Save.active.background =Resources.Load<Texture2D>("Button_Save_push");

        Button_Load = new GUIStyle();
		Button_Load.normal.background = Resources.Load<Texture2D>("Button_Load");
		Button_Load.active.background =Resources.Load<Texture2D>("Button_Load_push");

        Button_Reset = new GUIStyle();
		Button_Reset.normal.background = Resources.Load<Texture2D>("Button_Reset");
		Button_Reset.active.background =Resources.Load<Texture2D>("Button_Reset_push");

        Button_Home = new GUIStyle();
		Button_Home.normal.background = Resources.Load<Texture2D>("Button_Home");
		Button_Home.active.background =Resources.Load<Texture2D>("Button_Home_push");

        Button_Empty = new GUIStyle();
		Button_Empty.normal.background = Resources.Load<Texture2D>("bt");
        // Font sizes scale with screen width; a 1080-pixel-wide screen gives 36 here and 54 for
        // the styles that divide by 20.
        Button_Empty.fontSize = (int)Camera.main.pixelWidth / 30;
        Button_Empty.alignment = TextAnchor.MiddleCenter;
        Button_Empty.normal.textColor = new Color(1f, 1f, 1f, 0.7f);
        Button_Empty.active.textColor = new Color(1f, 1f, 1f, 0.4f);
        Button_Empty.font = Resources.Load<Font>("shadow_regular");
		Button_Empty.active.background =Resources.Load<Texture2D>("bt_push");

        Arrow_L = new GUIStyle();
		Arrow_L.normal.background = Resources.Load<Texture2D>("l_arrow_normal");
		Arrow_L.active.background = Resources.Load<Texture2D>("l_arrow_push");

        Arrow_R = new GUIStyle();
		Arrow_R.normal.background =Resources.Load<Texture2D>("r_arrow_normal");
		Arrow_R.active.background = Resources.Load<Texture2D>("r_arrow_push");


		

        Button_BG = new GUIStyle();
		Button_BG.normal.background = Resources.Load<Texture2D>("panelnigniaia");
        Button_BG.fontSize = (int)Camera.main.pixelWidth / 20;
        Button_BG.alignment = TextAnchor.MiddleCenter;
        Button_BG.normal.textColor = new Color(1f, 1f, 1f, 0.7f);
        Button_BG.active.textColor = new Color(1f, 1f, 1f, 0.7f);
        Button_BG.font = Resources.Load<Font>("shadow_regular");

        Input_Text = new GUIStyle();
		Input_Text.normal.background = Resources.Load<Texture2D>("Button_load_item");
        Input_Text.fontSize = (int)Camera.main.pixelWidth / 20;
        Input_Text.alignment = TextAnchor.MiddleCenter;
        Input_Text.normal.textColor = new Color(1f, 1f, 1f, 0.7f);
        Input_Text.active.textColor = new Color(1f, 1f, 1f, 0.7f);
        Input_Text.font = Resources.Load<Font>("shadow_regular");

        Yes_No = new GUIStyle();
		Yes_No.normal.background = Resources.Load<Texture2D>("btm1");
        Yes_No.fontSize = (int)Camera.main.pixelWidth / 20;
        Yes_No.alignment = TextAnchor.MiddleCenter;
        Yes_No.normal.textColor = new Color(1f, 1f, 1f, 0.7f);
        Yes_No.active.textColor = new Color(1f, 1f, 1f, 0.4f);
        Yes_No.font = Resources.Load<Font>("shadow_regular");
		Yes_No.active.background =Resources.Load<Texture2D>("btm2");

        Label_Banner = new GUIStyle();
		Label_Banner.normal.background = Resources.Load<Texture2D>("panelnigniaia");
        Label_Banner.normal.textColor = Color.white;
        Label_Banner.active.textColor = Color.white;
        Label_Banner.font = Resources.Load<Font>("shadow_regular");
        Label_Banner.fontSize = (int)Camera.main.pixelWidth / 10;
        Label_Banner.alignment = TextAnchor.MiddleCenter;
        

        Label_Message = new GUIStyle();
		Label_Message.normal.background = Resources.Load<Texture2D>("panelpopup");
        Label_Message.normal.textColor = Color.white;
        Label_Message.active.textColor = Color.white;
        Label_Message.font = Resources.Load<Font>("shadow_regular");
        Label_Message.fontSize = (int)Camera.main.pixelWidth / 20;
        Label_Message.alignment = TextAnchor.MiddleCenter;
        

        Label_Popup = new GUIStyle();
        Label_Popup.normal.textColor = Color.white;
        Label_Popup.active.textColor = Color.white;
        Label_Popup.font = Resources.Load<Font>("shadow_regular");
        Label_Popup.fontSize = (int)Camera.main.pixelWidth / 15;
        Label_Popup.alignment = TextAnchor.MiddleCenter;


        State = 0;

        // Refreshes file_name so the save list reflects the index file as it is now.
        load();
    }
    private float BY;
    float Scroll = 0;
    bool NeedScroll = false;

    /// <summary>
    /// Converts a drag in pixels to list rows, where one row is a fifth of the screen height, and
    /// clamps Scroll to the range from 0 to file_name.Length - count. Example: on a 1000-pixel-high
    /// screen a 100-pixel drag moves 0.5 rows. With fewer files than count the upper bound is
    /// negative, and the second check then sets Scroll to 0.
    /// </summary>
    void Moving(float delt)
    {
        delt /= Camera.main.pixelHeight / 5f;
        Scroll += delt;
        if (Scroll > file_name.Length - count) Scroll = file_name.Length - count;
        if (Scroll < 0) Scroll = 0;

    }
    /// <summary>
    /// Frames left during which taps on list items are ignored. Each drag step sets it to 5, so a
    /// scroll gesture does not also open a save.
    /// </summary>
    int LockItem=0;


    void Update()
    {
        if (LockItem > 0) LockItem--;

		// The back key opens the quit prompt from the player-count page and returns there from a
		// setup page. From the quit prompt or the save list it goes back to the menu. Except when
		// the quit prompt opens, it also closes the keyboard and stops list scrolling.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if (State == 0 && GameGUI.Count_Player==0){
                State = 16; return;
            
            }
            if (State == 0 && GameGUI.Count_Player != 0) {
                GameGUI.Count_Player = 0; 
            }

            if (State != 0) State = 0;

            KeyController.CloseKey();
            NeedScroll = false;
		}


        // ToRecord 1 edits the X name and 2 the O name. While the keyboard is open the buffer is
        // copied every frame; once it closes, recording stops, and a blank result falls back to
        // the default name.
        if (ToRecord == 1)
        {
            if (KeyController.Opened())
                X_name = KeyController.GetChar();
            else { ToRecord = 0; if (Valid_Name(X_name)==false) X_name = Locale.Player1; }
        }
        if (ToRecord == 2)
        {
            if (KeyController.Opened())
                O_name = KeyController.GetChar();
            else { ToRecord = 0; if (Valid_Name(O_name) == false) O_name = Locale.Player2; }
        }


        

        // Single-finger drag for the save list. BY is moved to the current position after each
        // step, so every step measures movement since the last frame, not since the touch began.
        if (NeedScroll == true)
        {
            if (Input.touchCount == 0) return;
            if (Input.touches[0].phase == TouchPhase.Began) BY = Input.touches[0].position.y;
            if (Input.touches[0].phase == TouchPhase.Moved)
            {
                if (Mathf.Abs(Input.touches[0].position.y - BY) > 0.01f)
                {
                    Moving((Input.touches[0].position.y - BY));
                    BY = Input.touches[0].position.y;
                    LockItem = 5;
                }
            }
        }
    }

    /// <summary>
    /// One saved-game file name per line of indexsave.in, relative to persistentDataPath.
    /// </summary>
    public static string[] file_name;
    int ToRecord = 0;
    

	
    public static void load()
    {
        // Creates an empty index on first run, so ReadAllLines returns an empty array instead of
        // throwing FileNotFoundException.
        if (File.Exists(Application.persistentDataPath + "/indexsave.in") == false)
            File.Create(Application.persistentDataPath + "/indexsave.in").Close();
        file_name = File.ReadAllLines(Application.persistentDataPath + "/indexsave.in");
    }

    /// <summary>
    /// True when the name has at least one non-space character: "" and "   " give false, while " a"
    /// gives true.
    /// </summary>
    public static bool Valid_Name(string A)
    {
        if (A.Length == 0) return false;
        for (int I = 0; I < A.Length; I++)
            if (A[I] != ' ') return true;
        return false;
    }

	/// <summary>
	/// Rows shown at once in the save list; set to 5 when the list opens and also used by Moving as
	/// the clamp margin.
	/// </summary>
	int count;
    void OnGUI()
    {
        float h;
        float wy;
        
        // The quit prompt uses h, a twelfth of the screen height. Both buttons are 1.89h wide
        // inside a panel two thirds of the screen wide, and the offset (H*2/3 - 3.78h)/3 leaves
        // three equal gaps: left, between the buttons, and right.
        if (State == 16)
        {
            Debug.Log("State16");
            h = Camera.main.pixelHeight / 12f;
            wy = Camera.main.pixelHeight / 2f;
            float H = Camera.main.pixelWidth;
            GUI.DrawTexture(new Rect(Camera.main.pixelWidth / 6f, wy - h * 3 , Camera.main.pixelWidth - Camera.main.pixelWidth / 3f, h * 5 ),Resources.Load<Texture2D>("popup"));
            Rect A = new Rect(0, wy - h * 1.5f, Camera.main.pixelWidth, h);
            GUI.Label(A, Locale.Quit, Label_Popup);

            if (GUI.Button(new Rect(H/6 + (H*2/3 - 3.78f * h) / 3,  wy + h * 3 / 4, 1.89f * h, 0.9f * h), Locale.Yes, Yes_No))
            {
                Application.Quit();
            }
            if (GUI.Button(new Rect(H*5 / 6 - (H*2/3 - 3.78f * h) / 3 -1.89f * h, wy + h * 3 / 4, 1.89f * h, 0.9f * h), Locale.No, Yes_No))
            {
                State = 0;
            }
            return;
        }
        // The list of saved games; a drag scrolls it through Update and Moving.
        if (State == 17)
        {
            // Draws rows from (int)Scroll to (int)Scroll + count - 1, offset by the fractional
            // part so scrolling is smooth. Example: Scroll 2.4 and count 5 show items 2 to 6, with
            // item 2 drawn 0.4 rows above the top. A button click during LockItem is consumed but
            // ignored.
            for (int I = (int)Scroll; I < file_name.Length && I < (int)Scroll + count; I++)
                if (GUI.Button(new Rect(Camera.main.pixelWidth / 6f, (I - Scroll) * Camera.main.pixelHeight / 5f + Camera.main.pixelHeight / 50f, Camera.main.pixelWidth * 2f / 3f, Camera.main.pixelHeight * 0.16f), file_name[I], Input_Text) && LockItem == 0)
                {
                    GameGUI.PATH_S = Application.persistentDataPath + "/" + file_name[I];
                    Loading = true;
                    // A loaded game gets the 10x10 board whatever size was selected.
                    GameGUI.C_F = 10;
                    // The first character of the save file is taken as the player's mark.
                    GameGUI.PL_Color = File.ReadAllText(GameGUI.PATH_S)[0];
                    State = 0;
                    NeedScroll = false;
                }
            return;
        }
        
		GUI.skin = Resources.Load<GUISkin>("GUISkin");

        
        h = Camera.main.pixelHeight / 12f;
        wy = Camera.main.pixelHeight / 2f;


        // ob is the left edge, be the button width and si the button height, 24% of the width.
        // Example: on 1080x1920, si = 172.8 stays below 0.8 * 384 = 307.2, and the adjustments
        // give ob = 207, si ≈ 164 and be = 648. Wider screens, where si would exceed that limit,
        // narrow the column to half the screen.
        float ob = Camera.main.pixelWidth / 6f;
        float be = 2 * Camera.main.pixelWidth / 3f;
        float ba = Camera.main.pixelHeight/5f;
        float ma = Camera.main.pixelHeight * 0.58f / 5;
        float si = 0.20f * be;
        si *= 1.2f;
        ma *= 1.2f;
        
        if (si > ba * 0.8f)
        {
            ob = Camera.main.pixelWidth / 4f;
            be = Camera.main.pixelWidth / 2f;
            si = 0.20f * be;
            si *= 1.2f;
        }
        ob *= 1.15f;
        si *= 0.95f;
        be *= 0.9f;

        if (GameGUI.Count_Player == 0)
        {
            // The two buttons sit just above and just below the vertical centre, 0.2 si apart.
            if (GUI.Button(new Rect(ob, Camera.main.pixelHeight/2f - 1.1f*si, be, si), Locale.One_Player,Button_Empty))
            {
                GameGUI.Count_Player = 1;
            }
            if (GUI.Button(new Rect(ob, Camera.main.pixelHeight/2f + 0.1f*si, be, si), Locale.Two_Player, Button_Empty))
            {
                GameGUI.Count_Player = 2;
            }
            
            return;
        }
        // Setup rows are spaced 1.1 button heights apart around the screen middle: names above it,
        // board size at it, and the mark and navigation rows below it.
        ba = Camera.main.pixelHeight / 2f;
        ma = si * 1.1f;
        if (GameGUI.Count_Player == 1)
        {
            
            if (GUI.Button(new Rect(ob, ba - 2.05f * ma, be, si),X_name,Input_Text))
            {
                KeyController.SetChar(X_name);
                ToRecord = 1;
            }
            if (GUI.Button(new Rect(ob, ba - 1f * ma, be, si), Locale.Dif_name[D], Button_Empty))
            {

                D = ((D + 1) % 3);
            }
        }
        else
        {
            if (GUI.Button(new Rect(ob, ba - 2.05f * ma, be, si), X_name,Input_Text))
            {
                ToRecord = 0;
                KeyController.SetChar(X_name);
                ToRecord = 1;
            }
            if (GUI.Button(new Rect(ob, ba - 1.02f * ma, be, si), O_name, Input_Text))
            {
                ToRecord = 0;
                KeyController.SetChar(O_name);
                ToRecord = 2;            
            }

        }

        // Toggles between 3x3 and 10x10; any value other than 3 becomes 3.
        if (GUI.Button(new Rect(ob, ba , be, si), Locale.Board_Size + GameGUI.C_F.ToString() + "x" + GameGUI.C_F.ToString(), Button_Empty))
        {
            if (GameGUI.C_F == 3)
                GameGUI.C_F = 10;
            else GameGUI.C_F = 3;
        }
        
        if (GameGUI.Count_Player == 1)
        {
			
			if (GUI.Button (new Rect (ob,ba + 1f * ma, be, si), Locale.Player, Button_Empty)) {
				if (GameGUI.PL_Color == 'x')
					GameGUI.PL_Color = 'o';
				else
					GameGUI.PL_Color = 'x';
			}
            
			// The icon texture is named from the mark character, so 'x' + "_sel" loads "x_sel".
			GUI.DrawTexture (new Rect (ob + be - si, ba + 1f*ma+si/4 , 1.5f*si/3, 1.5f*si/3), Resources.Load<Texture2D> (GameGUI.PL_Color + "_sel"));
        }
        
		
		if (GUI.Button (new Rect (ob, ba + 2f * ma, si, si), "", Arrow_L)) {
            GameGUI.Count_Player = 0;

		}		        
		// Opens the save list with five visible rows and enables drag scrolling.
		if (GUI.Button (new Rect (ob + be / 2f - si / 2f, ba + 2f * ma, si, si), "", Button_Load)) {
            State = 17;
            NeedScroll = true;
            count = 5;
		}
		// In one-player mode the computer takes the mark the player did not choose, and the
		// player's name from the first field goes to the chosen side, or Player 1 if it is blank.
		// Two-player mode copies both names, each with its own default.
		if (GUI.Button (new Rect (ob + be - si, ba + 2f * ma, si, si), "", Arrow_R)) {
            if (GameGUI.Count_Player == 1)
            {
                if (GameGUI.PL_Color == 'x')
                {
                    GameGUI.O_name = Locale.Comp_name;
                    if(Valid_Name(X_name))
                    GameGUI.X_name = X_name;
                    else GameGUI.X_name = Locale.Player1;
                }
                else
                {
                    GameGUI.X_name = Locale.Comp_name;
                    if (Valid_Name(X_name))
                        GameGUI.O_name = X_name;
					else GameGUI.O_name = Locale.Player1;
                }
            }
            else
            {
                if (Valid_Name(X_name))
                    GameGUI.X_name = X_name;
                else GameGUI.X_name = Locale.Player1; 
                if (Valid_Name(O_name))
                    GameGUI.O_name = O_name;
                else GameGUI.O_name = Locale.Player2;
            }
			Application.LoadLevel ("game");
            Debug.Log("LoadGame");
            // Counts this game start in GameData before calling its check.
            Assets.GameData.start_game_count += 1;
            Assets.GameData.CheckStartOfGame();
        }
    }
}
