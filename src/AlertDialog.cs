/*
 * Shows one draggable IMGUI window with a title, a one-line message and an OK button. Open stores
 * the text and raises the show flag, then OnGUI draws the window each frame until OK clears the
 * flag.
 */
using UnityEngine;

public class AlertDialog : MonoBehaviour
{
    static float w = 800;
    static float h = 600;
    private Rect windowRect = new Rect(25, 25, w, h);

    private bool show = false;

    private string title;

    private string msg;

    void OnGUI()
    {
        // GUI.Window returns the rectangle after any dragging, so storing it keeps the window
        // where the user left it.
        if (show)
            windowRect = GUI.Window(0, windowRect, DialogWindow, title);
    }

    void DialogWindow(int windowID)
    {
        GUI.Label(new Rect(5, 5, windowRect.width, 20), msg);
        if (GUI.Button(new Rect(windowRect.width / 2 - 50, windowRect.height - 100, 100, 20), "OK"))
            show = false;
    }

    // sample call for dialog: td.Open("ubt","i am here");
    public void Open(string title, string msg)
    {
        this.title = title;
        this.msg = msg;

        this.show = true;
    }

} 
