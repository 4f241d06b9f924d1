/*
 * Keeps one static TouchScreenKeyboard and mirrors its text into the static buffer BTemp, which
 * callers read through GetChar. SetChar and OpenKey deactivate any keyboard already open before
 * opening a new one. Each Update copies the keyboard text into BTemp and rejects text longer than
 * ten characters by putting back the last accepted value.
 */
using UnityEngine;

public class KeyController : MonoBehaviour {
    private static TouchScreenKeyboard _keyboard;
	// Use this for initialization
	void Start () {
	}

    static string BTemp = string.Empty;

    public static void SetChar(string A)
    {
        BTemp = A;
        if (_keyboard != null)
            _keyboard.active = false;
        _keyboard= TouchScreenKeyboard.Open(A, TouchScreenKeyboardType.Default,false, false,false, false,A);
    }
    
    // Update is called once per frame
    void Update()
    {
        if (_keyboard == null) return;
        string BC = _keyboard.text;
        // Example: typing an eleventh character after a ten-character name restores the
        // ten-character text and leaves BTemp as it was.
        if (BC.Length > 10)
        {
            _keyboard.text = BTemp; return;
        }

        for (int I = 0; I < BC.Length; I++)
        {
        }
        BTemp = BC;
    }
    public static bool Opened()
    {
        return _keyboard.active; 
    }

    public static void OpenKey()
    {
        if (_keyboard != null)
            _keyboard.active = false;
        _keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, false, false, false);
        _keyboard.text = BTemp;
    }

    public static void CloseKey()
    {
        if (_keyboard != null)
            _keyboard.active = false;
    }


    
    public static string GetChar()
    {
        return BTemp;
    }
}
