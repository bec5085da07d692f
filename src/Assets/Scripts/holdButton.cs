/*
 * Turns a UI button into a press-and-hold control: pointer handlers set isPressed, and while it is
 * set Update runs the action named by buttonType each frame. Zoom In and Zoom Out move the main
 * camera's field of view by 0.5 per frame within scene-specific limits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class holdButton : MonoBehaviour {
    public bool isPressed;
    public string buttonType = "NONE";

    public void onPointerDown() {
        isPressed = true;
    }
    public void onPointerUp() {
        isPressed = false;
    }

    void zoomInPressed() {
        Vector2 minMax;
        // The three TestMap scenes clamp to 40..55, others to 45..75; at 40.3 in TestMapStreet,
        // zooming in gives 39.8, clamped to 40.
        if (SceneManager.GetActiveScene().name == "TestMapStreet" || SceneManager.GetActiveScene().name == "TestMapBeach" || SceneManager.GetActiveScene().name == "TestMapBarbershop") {
            minMax = new Vector2(40, 55);
        } else {
            minMax = new Vector2(45, 75);
        }

        Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView - 0.5f, minMax.x, minMax.y);
    }
    void zoomOutPressed() {
        Vector2 minMax;

        if (SceneManager.GetActiveScene().name == "TestMapStreet" || SceneManager.GetActiveScene().name == "TestMapBeach" || SceneManager.GetActiveScene().name == "TestMapBarbershop") {
            minMax = new Vector2(40, 55);
        } else {
            minMax = new Vector2(45, 75);
        }

        Camera.main.fieldOfView = Mathf.Clamp(Camera.main.fieldOfView + 0.5f, minMax.x, minMax.y);
    }

	void Update () {
        if (isPressed) {
            switch (buttonType) {
                case "Zoom In": zoomInPressed(); break;
                case "Zoom Out": zoomOutPressed(); break;
            }
        }
	}
}
