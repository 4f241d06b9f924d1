using UnityEngine;

public class Item : MonoBehaviour
{
    public int x;
    public int y;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    /// <summary>
    /// Needs a collider on this object to receive clicks; passes its grid cell to GameGUI.
    /// </summary>
    public void OnMouseDown()
    {
        GameGUI.Push(x,y);
    }
}
