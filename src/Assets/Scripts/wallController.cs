/*
 * Applies a saved or default material and tint to one wall, floor or ceiling surface of the active
 * scene. The nested wallObject stores its material ID and RGB color in PlayerPrefs under keys
 * built from the scene name, wallID and wallPrefix. Awake loads them, then InitWall fills in
 * defaults when nothing is saved and puts one new material copy on every listed mesh. Because
 * Awake runs before Start, InitWall and getMaterial look up gameController and mapInfo themselves
 * when Start has not yet set them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class wallController : MonoBehaviour {
	/// <summary>
	/// Key example: scene "TestMapPriut", wallID 1 and wallPrefix "Floor" give
	/// "TestMapPriut_wall1_pFloor_matID", plus matching _colorR, _colorG and _colorB keys.
	/// </summary>
	[System.Serializable]
	public struct wallObject {
		public string locationName;
		public string wallPrefix;
		public int wallID;

		public int materialID;
		public Color materialColor;

		public Color defaultColor;
		public int defaultMaterialID;

		public void LoadWall() {
			// materialID falls back to 0 when nothing is saved. The color is read only when the
			// matID key exists, and the three-float Color constructor sets alpha to 1.
			materialID = 0;
			locationName = SceneManager.GetActiveScene().name;

			if (PlayerPrefs.HasKey(string.Format("{0}_wall{1}_p{2}_matID", locationName, wallID, wallPrefix))) {
				materialID = PlayerPrefs.GetInt(string.Format("{0}_wall{1}_p{2}_matID", locationName, wallID, wallPrefix), 0);
				materialColor = new Color(PlayerPrefs.GetFloat(string.Format("{0}_wall{1}_p{2}_colorR", locationName, wallID, wallPrefix)), PlayerPrefs.GetFloat(string.Format("{0}_wall{1}_p{2}_colorG", locationName, wallID, wallPrefix)), PlayerPrefs.GetFloat(string.Format("{0}_wall{1}_p{2}_colorB", locationName, wallID, wallPrefix)));
			}

			return;
        } 

        /// <summary>
        /// Writes the four keys without calling PlayerPrefs.Save.
        /// </summary>
        public void SaveWall() {
			locationName = SceneManager.GetActiveScene().name;
            PlayerPrefs.SetInt(string.Format("{0}_wall{1}_p{2}_matID", locationName, wallID, wallPrefix), materialID);
            PlayerPrefs.SetFloat(string.Format("{0}_wall{1}_p{2}_colorR", locationName, wallID, wallPrefix), materialColor.r);
            PlayerPrefs.SetFloat(string.Format("{0}_wall{1}_p{2}_colorG", locationName, wallID, wallPrefix), materialColor.g);
            PlayerPrefs.SetFloat(string.Format("{0}_wall{1}_p{2}_colorB", locationName, wallID, wallPrefix), materialColor.b);
        }
    }

    public wallObject currentWall;
	public Material wallMaterial;
	public MeshRenderer[] currentWallMeshes;

    private mapInfo MI;
    private gameController GC;
    private bool isInited = false;

	void Start() {
		MI = FindObjectOfType<mapInfo>();
        GC = FindObjectOfType<gameController>();
    }

	void Awake() {
		currentWall.LoadWall();
		InitWall();
	}

	/// <summary>
	/// Searches the mapInfo material list that matches wallPrefix for an entry whose ID equals mID;
	/// any other prefix, or no match, returns null.
	/// </summary>
	public Material getMaterial(int mID) {
		if (MI == null) MI = FindObjectOfType<mapInfo>();

		if (currentWall.wallPrefix == "Wall") {
			for (int i = 0; i < MI.wallMaterials.Length; i++) {
				if (MI.wallMaterials[i].ID == mID) {
					return MI.wallMaterials[i].material;
				}
			}
		} else if (currentWall.wallPrefix == "Floor") {
			for (int i = 0; i < MI.floorMaterials.Length; i++) {
				if (MI.floorMaterials[i].ID == mID) {
					return MI.floorMaterials[i].material;
				}
			}
		} else if (currentWall.wallPrefix == "Ceiling") {
			for (int i = 0; i < MI.ceilingMaterials.Length; i++) {
				if (MI.ceilingMaterials[i].ID == mID) {
					return MI.ceilingMaterials[i].material;
				}
			}
		}
		return null;
	}

	public void InitWall() {
        if (GC == null) GC = FindObjectOfType<gameController>();

        currentWall.locationName = SceneManager.GetActiveScene().name;

		// Defaults apply only when no saved matID key exists, and only once per component.
		// TestMapPriut has per-wall presets, other scenes use one preset per surface type, and
		// colors come from gameController.presetButtons by index.
		if (!PlayerPrefs.HasKey(string.Format("{0}_wall{1}_p{2}_matID", currentWall.locationName, currentWall.wallID, currentWall.wallPrefix)) && !isInited) {
            currentWall.materialID = 0;
            // In this scene, a Wall or Floor wallID outside 0 to 3 keeps materialID 0 and its
            // current color.
            if (SceneManager.GetActiveScene().name == "TestMapPriut") {
                if (currentWall.wallPrefix == "Wall") {
                    if (currentWall.wallID == 0) {
						currentWall.materialColor = GC.presetButtons[9];
                        currentWall.materialID = 2;
                    } else if (currentWall.wallID == 1) {
						currentWall.materialColor = GC.presetButtons[9];
                        currentWall.materialID = 2;
                    } else if (currentWall.wallID == 2) {
						currentWall.materialColor = GC.presetButtons[9];
                        currentWall.materialID = 2;
                    } else if (currentWall.wallID == 3) {
                        currentWall.materialColor = GC.presetButtons[0];
                        currentWall.materialID = 0;
                    }
                } else if (currentWall.wallPrefix == "Floor") {
                    if (currentWall.wallID == 0) {
                        currentWall.materialColor = GC.presetButtons[3];
                        currentWall.materialID = 1;
                    } else if (currentWall.wallID == 1) {
                        currentWall.materialColor = GC.presetButtons[5];
                        currentWall.materialID = 2;
                    } else if (currentWall.wallID == 2) {
                        currentWall.materialColor = GC.presetButtons[5];
                        currentWall.materialID = 2;
                    } else if (currentWall.wallID == 3) {
                        currentWall.materialColor = GC.presetButtons[0];
                        currentWall.materialID = 2;
                    }
                } else if (currentWall.wallPrefix == "Ceiling") {
					currentWall.materialColor = GC.presetButtons[8];
                    currentWall.materialID = 2;
                }
            } else {
                if (currentWall.wallPrefix == "Wall") {
					currentWall.materialColor = GC.presetButtons[0];
                    currentWall.materialID = 2;
                } else if (currentWall.wallPrefix == "Floor") {
					currentWall.materialColor = GC.presetButtons[5];
                    currentWall.materialID = 0;
                } else if (currentWall.wallPrefix == "Ceiling") {
					currentWall.materialColor = GC.presetButtons[8];
                    currentWall.materialID = 2;
                }
            }
            // The chosen preset is recorded as the default, but only on this first-run path.
            currentWall.defaultColor = currentWall.materialColor;
            currentWall.defaultMaterialID = currentWall.materialID;

            isInited = true;
        }

        // A materialID of -1 leaves the meshes' existing materials untouched.
        if (currentWall.materialID != -1) {
            // One copy of the looked-up material is shared by all meshes. Tinting it through the
            // first mesh's sharedMaterial therefore colors every listed mesh and leaves the
            // mapInfo asset unchanged. currentWallMeshes must hold at least one renderer.
            wallMaterial = new Material(getMaterial(currentWall.materialID));
            for (int i = 0; i < currentWallMeshes.Length; i++) {
                currentWallMeshes[i].sharedMaterial = wallMaterial;
            }
            currentWallMeshes[0].sharedMaterial.SetColor("_Color", currentWall.materialColor);
        }
    }
}
