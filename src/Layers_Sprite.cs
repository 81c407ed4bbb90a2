/*
 * Gives the object a new random colour from a fixed palette each time its TapGesture fires, and
 * never picks the colour it already has.
 */
using System;
using UnityEngine;
using TouchScript.Gestures;

public class Layers_Sprite : MonoBehaviour {

    private static Color[] COLORS = new Color[] { Color.yellow, Color.red, Color.magenta, Color.green, Color.cyan, Color.blue };

    void OnEnable() {
        // TapGesture must be on the same object; GetComponent returns null otherwise, and the
        // subscription would throw.
        GetComponent<TapGesture>().Tapped += tappedHandler;
    }

    void OnDisable() {
        GetComponent<TapGesture>().Tapped -= tappedHandler;
    }

    private void changeColor() {
        // Random.Range with ints excludes its upper bound, so indexes 0 to 5 cover all six
        // colours.
        var color = COLORS[UnityEngine.Random.Range(0, COLORS.Length)];
        // It draws again while the pick equals the current colour, so a tap always changes the
        // colour; the palette has several entries, so the loop ends.
        while (color == GetComponent<Renderer>().material.color) {
            color = COLORS[UnityEngine.Random.Range(0, COLORS.Length)];
        }
        GetComponent<Renderer>().material.color = color;
    } 

    private void tappedHandler(object sender, EventArgs eventArgs) {
        changeColor();
    }
}
