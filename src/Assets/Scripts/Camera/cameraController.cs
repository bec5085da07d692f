/*
 * Moves the camera along x only, clamped to mapInfo bounds when the scene has one. Start can jump
 * once to a doorSpawnPoint named in PlayerPrefs, and LateUpdate follows customTarget while follow
 * mode is on and the camera is unlocked.
 */
using UnityEngine;

public class cameraController : MonoBehaviour {
    public bool isLocked = false;
    public bool customFollowMode = false;
    public bool customHintsMode = false;
    public GameObject customTarget;

    private mapInfo MI;

    void Start() {
        if (PlayerPrefs.GetInt("cameraCustomCoords", 0) == 1) {
            // The one-shot flag is cleared and saved before use. If several spawn points share the
            // name, the last one found wins.
            PlayerPrefs.SetInt("cameraCustomCoords", 0);
            PlayerPrefs.Save();
            string DSPname = PlayerPrefs.GetString("cameraCustomTargetDSP", string.Empty);
            doorSpawnPoint[] DSPlist = FindObjectsOfType<doorSpawnPoint>();
            for (int i = 0; i < DSPlist.Length; i++) {
                if (DSPlist[i].name == DSPname) moveTo(DSPlist[i].transform.position);
            }
        }
    }

    void LateUpdate() {
        if (customFollowMode && !isLocked && customTarget != null) moveTo(customTarget.transform.position);
    }

    public void focusPony(GameObject pony) {
        if (pony == null) return;
        customTarget = pony.transform.GetChild(0).GetChild(0).gameObject;
        moveTo(customTarget.transform.position);
    }

    void moveTo(Vector3 target) {
        if (MI == null) MI = FindObjectOfType<mapInfo>();
        // For example, bounds of -10 to 10 and a target x of 14 give x 10.
        float x = (MI != null) ? Mathf.Clamp(target.x, MI.minCameraBound, MI.maxCameraBound) : target.x;
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }
}
