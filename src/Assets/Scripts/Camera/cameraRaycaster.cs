/*
 * On a primary mouse press while wall or item customizing is on, casts a 2D ray from the mouse. It
 * opens the room or furniture custom panel for the wall or furniture hit. wallEventStarted then
 * blocks further clicks, and this class never clears it.
 */
using UnityEngine;

public class cameraRaycaster : MonoBehaviour {
    public bool wallEventStarted = false;

    private gameController GC;

    void Start() {
        GC = FindObjectOfType<gameController>();
    }

    void Update() {
        if (GC == null || wallEventStarted || !Input.GetMouseButtonDown(0)) return;
        if (!GC.isCustomWallPressed && !GC.isCustomItemsPressed) return;
        RaycastHit2D hit = Physics2D.GetRayIntersection(Camera.main.ScreenPointToRay(Input.mousePosition));
        if (hit.collider == null) return;
        uiController UIC = FindObjectOfType<uiController>();
        wallController wall = hit.collider.GetComponent<wallController>();
        genericFurnitureController furniture = hit.collider.GetComponent<genericFurnitureController>();
        // Wall mode is checked first, so with both modes on, a collider that has both components
        // opens the wall panel.
        if (GC.isCustomWallPressed && wall != null) {
            wallEventStarted = true;
            UIC.customLayer.GetComponent<uiRoomCustom>().Init(wall, true);
        } else if (GC.isCustomItemsPressed && furniture != null) {
            wallEventStarted = true;
            UIC.customFurLayer.GetComponent<uiFurnitureCustom>().Init(furniture, furniture.categoryID, furniture.selectedSprite);
        }
    }
}
