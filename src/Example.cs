/*
 * Draws the multi-line Text in a dark, nearly opaque box near the bottom-left corner of the
 * screen, in play mode and in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Example : MonoBehaviour {

    [Multiline(16)]
    public string Text;

    private GUIStyle style;
    private Color color = new Color(0,0,0,.9f);

    /// <summary>
    /// The style is built lazily here because GUI.skin is only usable inside OnGUI; its background
    /// is a 1x1 black texture, which the label stretches to fill its rectangle.
    /// </summary>
    void OnGUI() {
        if (style == null)
        {
            style = new GUIStyle(GUI.skin.label);
            style.normal.background = new Texture2D(1, 1);
            style.normal.background.SetPixel(0, 0, Color.black);
            style.normal.background.Apply();
            style.padding = new RectOffset(5, 5, 5, 5);
        }
        var prev = GUI.backgroundColor;
        GUI.backgroundColor = color;
        // The size is measured with the plain label style, so the 5-pixel padding on each side is
        // covered by the +20 below. With a 600-pixel screen and text 40 high, the area is at y=510
        // and 60 high, so its bottom edge is 30 pixels above the screen edge.
        var size = GUI.skin.label.CalcSize(new GUIContent(Text));
        GUILayout.BeginArea(new Rect(50, Screen.height-size.y-50, size.x+20, size.y+20));
        GUILayout.Label(Text, style);
        GUILayout.EndArea();
        GUI.backgroundColor = prev;
    }
}
