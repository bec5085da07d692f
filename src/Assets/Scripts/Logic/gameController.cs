/*
 * Keeps game-wide state alive across scene loads and stores it in PlayerPrefs: sound, music and
 * resolution toggles, currency, unlocked hats, clothes and glasses, furniture purchases and
 * per-slot pony records. Start makes the object persistent, allocates the unlock arrays, then
 * loads settings and world data. OnLevelWasLoaded then runs on every scene change: it shows or
 * hides the ad banner, picks the music and ambient clips and, in pony scenes, rebuilds ponies from
 * their saved slots. Ponies are keyed by a slot index from 0 to 254, with the total held in
 * "poniesNum", which SpawnPony, RemovePony and LoadPonies all read and update. OnApplicationQuit
 * writes ponies, world and settings back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Random = UnityEngine.Random;

/// <summary>
/// One instance survives scene loads through DontDestroyOnLoad, so its public fields act as shared
/// state that scene objects read and write between scenes.
/// </summary>
public class gameController : MonoBehaviour {

	/// <summary>
	/// Settings are stored as ints, where 1 means on and 0 means off, so they can go straight into
	/// PlayerPrefs.SetInt; the Switch methods flip them between the two values.
	/// </summary>
	public int soundEnabled = 1;
	public int musicEnabled = 1;
	public int hiResEnabled = 1;

	public GameObject draggablePony;
	public GameObject draggableObject;

	public bool isFoodObject = false;
	public bool transitionReady = false;

	[System.Serializable]
	public struct FurnitureCategory {
		public string name;
		public int categoryID;
		public FurnitureProfile[] items;

		/// <summary>
		/// ID is an index into items, while the PlayerPrefs key uses that item's own ID field; for
		/// example, categoryID 2 with items[1].ID 7 reads "furOpened_cat2_id7". Two overrides make
		/// items open even without a saved key: item ID 4 in category 3, and item ID 0 in any other
		/// category.
		/// </summary>
		public bool isOpened(int ID) {
			int isFurnitureOpened = PlayerPrefs.GetInt("furOpened_cat" + categoryID + "_id" + items[ID].ID, 0);
			if (items[ID].ID == 4 && categoryID == 3) isFurnitureOpened = 1;
			if (items[ID].ID == 0 && categoryID != 3) isFurnitureOpened = 1;
			return (isFurnitureOpened == 1);
		}
		/// <summary>
		/// Writes the same key that isOpened reads and saves it at once, so a purchase persists
		/// even if the app closes before any later save.
		/// </summary>
		public void buyItem(int ID) {
			PlayerPrefs.SetInt("furOpened_cat" + categoryID + "_id" + items[ID].ID, 1);
			PlayerPrefs.Save();
		}
	}
	[System.Serializable]
	public struct FurnitureProfile {
		public string name;
		public int ID;
		public int price;
		public Sprite icon;
		public Sprite highlightedIcon;
		public Sprite GUIIcon;
	}

	public GameObject[] PetPrefabs;
    public GameObject[] PatientPrefabs;
	
	public localeLoader locales = null;

	public bool isSaved = false;

//inventory blackboard
	public bool uiObjectHandler = false; //this bool affects world object highlight, must be true when any ui object is pressed or false when idle
	public GameObject uiObjectInstance; //this variable holds instance of UI object that are focused by its button being pressed
	public string lastSceneName = "";
	public int bitsAmount = 0;
	public int rubiesAmount = 0;

	public audioController SAC; //Sound Audio Controller
	public audioController MAC; //Music Audio Controller
	public audioController AAC; //Ambient Audio Controller

	/// <summary>
	/// Holds the animal type chosen by the previous getAnimalID call, so that two patients created
	/// one after another never share a type; -1 means no type has been chosen yet.
	/// </summary>
	private int lastCreatedAnimal = -1;

	/// <summary>
	/// LoadPonies rebuilds this array at the total saved pony count, and SpawnPony grows it by one
	/// per spawn. Slots for ponies that live in other scenes are left null.
	/// </summary>
	public GameObject[] poniesList;

	public bool isPonyTransition = false;
    public bool isPonyFollow = false;
    public int lastPonyID = -1;

	public bool isDailyRewardShowed = false;
	public bool isDailyCureEventCompleted = false;
    public bool isDailyPonyEventCompleted = false;

	/// <summary>
	/// These counts set the sizes of openedHats, openedClothes and openedGlasses in Start, and
	/// LoadWorld loops up to them, so each count must match the length of its array.
	/// </summary>
	const int HATS_COUNT = 11;
	const int CLOTH_COUNT = 3;
	const int GLASSES_COUNT = 4;

	public AudioClip menuMusic;
	public AudioClip gameMusic;
	public AudioClip shopMusic;
	public AudioClip bedsMusic;
	public AudioClip streetMusic;
	public AudioClip hatShopMusic;
	public AudioClip woodWorkMusic;
	public AudioClip streetMusicAmbient;
	public AudioClip operationMusicAmbient;

	public List<GameObject> lastSpawnPoints = new List<GameObject>();
	/// <summary>
	/// When true, LoadPonies may place the pony whose slot equals transitionPonyID at its door
	/// spawn point instead of its saved coordinates. It is cleared only when LoadPonies has loaded
	/// every saved pony into the current scene.
	/// </summary>
	public bool doorTransition = true;

	public int transitionPonyCamID = -1;
	public int transitionPonyID = -1;

	public string lastLivingRoom = "LeftLivingRoom";

	public adController adC;
	/// <summary>
	/// Counts non-menu scene loads between interstitial ads; OnLevelWasLoaded resets it to 0 each
	/// time it reaches AD_SHOW_COUNT.
	/// </summary>
	private int adCount = 0;
	private const int AD_SHOW_COUNT = 2;

	public FurnitureCategory[] furnitureList;
		
	/// <summary>
	/// Each entry holds the unlock state of the hat, cloth or glasses at that index. It defaults to
	/// 0 and is saved under "hatState_", "clothState_" or "glassesState_" plus the index.
	/// </summary>
	public int[] openedHats;
	public int[] openedClothes;
	public int[] openedGlasses;

	[System.Serializable]
	public struct hatProfile {
		public string name;
		public int cost;
		public bool isRubies;
		public Vector3 platformerOffset;
		public Vector3 platformerRotation;
		public Vector3 platformerScale;
		public Vector3 uiOffset;
		public Vector3 uiScale;
		public Sprite icon;
	}
	[System.Serializable]
	public struct clothProfile {
		public string name;
		public bool hasPants;
		public bool overrideBodySorting;
		public int cost;
		public bool isRubies;
		public Sprite icon;
		public Sprite shirtBodySprite;
		public Sprite shirtHandSprite;
		public Sprite legsBodySprite;
		public Sprite legsFootSprite;
	}
	[System.Serializable]
	public struct glassesProfile {
		public string name;
		public int cost;
		public bool isRubies;
		public Vector3 platformerOffset;
		public Vector3 platformerRotation;
		public Vector3 platformerScale;
		public Vector3 uiOffset;
		public Vector3 uiScale;
		public Sprite icon;
		public Sprite guiIcon;
	}
	[System.Serializable]
	public struct hairProfile {
		public string name;
		public bool hasSecondLayer;
		public bool isOverlapping;
		public bool isLeftSided;
		public Sprite mainLayer;
		public Sprite secondLayer;
		public Vector2[] offset;
		public Vector2[] uiOffset;
		public Vector2[] scale;
		public Vector2[] uiScale;
	}

	public hatProfile[] hatList;
	public glassesProfile[] glassesList;
	public hairProfile[] hairList;
	public clothProfile[] clothList;
	/// <summary>
	/// Patients wear this cloth profile. SpawnPony picks a random index into patientClothColors for
	/// each new pony as its color preset.
	/// </summary>
	public clothProfile patientCloth;
	public Color[] patientClothColors;

	public bool isCustomPressed = false;
	public bool isCustomWallPressed = false;
	public bool isCustomFloorPressed = false;
	public bool isCustomCeilingPressed = false;
	public bool isCustomItemsPressed = false;

	public Color[] presetButtons;

	/// <summary>
	/// The order matters here: the unlock arrays must be allocated before LoadWorld writes into
	/// them by index, and LoadSettings must run before the key check so that missing keys get saved
	/// with their default value of 1.
	/// </summary>
	void Start() {
		adC = FindObjectOfType<adController> ();
		locales = FindObjectOfType<localeLoader> ();
		timerController tC = FindObjectOfType<timerController> ();
		// Keeps the controller, and so its currency and unlock state, alive when scenes change,
		// which OnLevelWasLoaded relies on.
		DontDestroyOnLoad(transform.gameObject);
		Application.targetFrameRate = 60;
		lastSpawnPoints.Clear();
		
			// Zeroes the arrays as a default; LoadWorld then overwrites each entry from
			// PlayerPrefs, with 0 for any key that was never saved.
			openedHats = new int[HATS_COUNT];
			openedClothes = new int[CLOTH_COUNT];
			openedGlasses = new int[GLASSES_COUNT];

			for (int i = 0; i < openedHats.Length; i++) {
				openedHats[i] = 0;
			}
			for (int i = 0; i < openedClothes.Length; i++) {
				openedClothes[i] = 0;
			}
			for (int i = 0; i < openedGlasses.Length; i++) {
				openedGlasses[i] = 0;
			}

			// Once the rate event has been completed, event 0 on the timer is frozen so the rating
			// prompt is not offered again.
			if ((PlayerPrefs.GetInt ("rateEventCompleted", 0) == 1) && (tC != null)) tC.eventFreeze (0, true);
		LoadSettings ();

		// On a first run none of these keys exists yet, so the defaults loaded above are written
		// out at once.
		if ((!PlayerPrefs.HasKey ("soundEnabled")) || (!PlayerPrefs.HasKey ("musicEnabled")) || (!PlayerPrefs.HasKey ("hiResEnabled"))) SaveSettings ();

		LoadWorld ();

		// Starts a self-repeating cleanup: Clean schedules itself again every 10 seconds.
		Invoke ("Clean", 10.0f);
	}

	/// <summary>
	/// Finds the lowest slot index from 0 to 254 that has no "idValue_" key. It returns 0 when no
	/// ponies are recorded yet, and also when all 255 slots are taken.
	/// </summary>
	public int getFreePonySlot() {
		int currentPoniesNum = PlayerPrefs.GetInt("poniesNum", 0);
		if (currentPoniesNum > 0) {
			for (int i = 0; i < 255; i++) {
				if (!PlayerPrefs.HasKey(string.Format("idValue_{0}", i))) return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Maps a saved layer number back to a scene name for layers 0 to 7. Any other layer, and a
	/// pony with no saved layer, falls back to the hospital scene.
	/// </summary>
	public string getPonyLayerName(int ponyID) {
		int layerID = PlayerPrefs.GetInt(string.Format("ponyLayer_{0}", ponyID), 0);
		switch (layerID) {
			case 0: return "TestMapHospital";
			case 1: return "TestMapCheckUpRoom";
			case 2: return "TestMapProcedure";
			case 3: return "LeftLivingRoom";
			case 4: return "RightLivingRoom";
			case 5: return "TestMapSurgery";
			case 6: return "TestMapStreet";
			case 7: return "TestMapPriut";
		}
		return "TestMapHospital";
	}

	/// <summary>
	/// Gives the layer number stored on a pony for the active scene; it is the reverse of
	/// getPonyLayerName, plus 16 for the beach and 17 for the barbershop. Scenes not listed here,
	/// such as the PriutRoom scenes, give 0.
	/// </summary>
	public int getCurrentLayerID() {
		switch (SceneManager.GetActiveScene().name) {
			case "TestMapHospital": return 0;
			case "TestMapCheckUpRoom": return 1;
			case "TestMapProcedure": return 2;
			case "LeftLivingRoom": return 3;
			case "RightLivingRoom": return 4;
			case "TestMapSurgery": return 5;
			case "TestMapStreet": return 6;
			case "TestMapPriut": return 7;
			case "TestMapBeach": return 16;
			case "TestMapBarbershop": return 17;
	}
		return 0;
	}

	/// <summary>
	/// Gives the z coordinate for spawned ponies: 0 in the street and beach scenes, and 10.3 in
	/// every other scene.
	/// </summary>
	public float getCurrentZLayer() {
		if ((SceneManager.GetActiveScene().name == "TestMapStreet") || (SceneManager.GetActiveScene().name == "TestMapBeach")) return 0.0f;
		return 10.3f;
	}

	/// <summary>
	/// Runs after each scene load. The ad and audio controllers are looked up again when missing,
	/// because they may belong to the newly loaded scene.
	/// </summary>
	void OnLevelWasLoaded(int level) {
        Resources.UnloadUnusedAssets();
        if (adC == null) adC = FindObjectOfType<adController> ();
		if (adC != null) {
			// The banner shows only in the listed gameplay and construction scenes and is hidden
			// in every other scene.
			if ((SceneManager.GetActiveScene().name == "TestMapHospital") ||
				(SceneManager.GetActiveScene().name == "LeftLivingRoom") ||
				(SceneManager.GetActiveScene().name == "RightLivingRoom") ||
				(SceneManager.GetActiveScene().name == "TestMapStreet") ||
				(SceneManager.GetActiveScene().name == "TestMapForest") ||
				(SceneManager.GetActiveScene().name == "TestMapPriut") ||
				(SceneManager.GetActiveScene().name == "Construction_HatShop") ||
				(SceneManager.GetActiveScene().name == "Construction_CheckupRoom") ||
				(SceneManager.GetActiveScene().name == "Construction_ProcedureRoom") ||
				(SceneManager.GetActiveScene().name == "Construction_LivingRoom") ||
				(SceneManager.GetActiveScene().name == "Construction_OperationRoom") ||
				(SceneManager.GetActiveScene().name == "TestMapBeach") ||
				(SceneManager.GetActiveScene().name == "TestMapBarbershop") ) {
				adC.showBanner ();
			} else {
				adC.hideBanner ();
			}
			// With AD_SHOW_COUNT at 2, loads go as follows: first non-menu load sets adCount to 1
			// and shows nothing; second sets it to 2, resets it to 0 and shows an interstitial. So
			// every second non-menu load shows an ad.
			if (SceneManager.GetActiveScene ().name != "Menu") {
				if (adCount < AD_SHOW_COUNT) adCount++;
				if (adCount == AD_SHOW_COUNT) {
					adCount = 0;
					adC.showInterstitial (false);
				}
			}
			Debug.Log ("OnLevelWasLoaded Called! adCount: " + adCount);
		}
		// These lookups assume the scene holds objects with exactly these names; GetComponent is
		// called on the result of Find without a null check.
		if (MAC == null) MAC = GameObject.Find("Music Controller").GetComponent<audioController>();
		if (SAC == null) SAC = GameObject.Find("Audio Controller").GetComponent<audioController>();
		if (AAC == null) AAC = GameObject.Find("Ambient Controller").GetComponent<audioController>();


		// Each branch restarts the music only when the wanted clip is not current or not playing,
		// so moving between scenes that share a clip keeps the music going without a restart.
		if (SceneManager.GetActiveScene().name == "Menu") {
			if (MAC.getCurrentClip() != null) {
				if (MAC.getCurrentClip() != menuMusic || !MAC.isPlayed()) MAC.playMusic(menuMusic, true);
			} else {
				MAC.playMusic(menuMusic, true);
			}
		} else if (SceneManager.GetActiveScene().name == "Construction_FoodShop") {
			if (MAC.getCurrentClip() != null) {
				if (MAC.getCurrentClip() != shopMusic || !MAC.isPlayed()) MAC.playMusic(shopMusic, true);
			} else {
				MAC.playMusic(shopMusic, true);
			}
		} else if ((SceneManager.GetActiveScene().name == "TestMapStreet") || (SceneManager.GetActiveScene().name == "TestMapBeach")) {
			if (MAC.getCurrentClip() != null) {
				if (MAC.getCurrentClip() != streetMusic || !MAC.isPlayed()) MAC.playMusic(streetMusic, true);
			} else {
				MAC.playMusic(streetMusic, true);
			}
		} else if (SceneManager.GetActiveScene().name == "Construction_HatShop") {
			if (MAC.getCurrentClip() != null) {
				if (MAC.getCurrentClip() != hatShopMusic || !MAC.isPlayed()) MAC.playMusic(hatShopMusic, true);
			} else {
				MAC.playMusic(hatShopMusic, true);
			}
		} else if (SceneManager.GetActiveScene().name == "TestMapForest") {
			if (MAC.getCurrentClip() != null) {
				if (MAC.getCurrentClip() != woodWorkMusic || !MAC.isPlayed()) MAC.playMusic(woodWorkMusic, true);
			} else {
				MAC.playMusic(woodWorkMusic, true);
			}
		} else if ( (SceneManager.GetActiveScene().name == "Construction_CheckupRoom") ||
					(SceneManager.GetActiveScene().name == "Construction_ProcedureRoom") ||
					(SceneManager.GetActiveScene().name == "Construction_OperationRoom") ||
					(SceneManager.GetActiveScene().name == "Construction_LivingRoom") ) {
			if (MAC.getCurrentClip() != null) {
				if (MAC.getCurrentClip() != bedsMusic || !MAC.isPlayed()) MAC.playMusic(bedsMusic, true);
			} else {
				MAC.playMusic(bedsMusic, true);
			}
		} else {
			if (MAC.getCurrentClip() != null) {
				if (MAC.getCurrentClip() != gameMusic || !MAC.isPlayed()) MAC.playMusic(gameMusic, true);
			} else {
				MAC.playMusic(gameMusic, true);
			}
		}

		// Ambient sound plays only in the street, forest and operation room scenes; in any other
		// scene it is stopped if it is playing.
		if ((SceneManager.GetActiveScene().name == "TestMapStreet") || (SceneManager.GetActiveScene().name == "TestMapForest")) {
			if (AAC.getCurrentClip() != null) {
				if (AAC.getCurrentClip() != streetMusicAmbient || !AAC.isPlayed()) AAC.playMusic(streetMusicAmbient, true);
			} else {
				AAC.playMusic (streetMusicAmbient, true);
			}
		} else if (SceneManager.GetActiveScene().name == "Construction_OperationRoom") {
			if (AAC.getCurrentClip() != null) {
				if (AAC.getCurrentClip() != operationMusicAmbient || !AAC.isPlayed()) AAC.playMusic(operationMusicAmbient, true);
			} else {
				AAC.playMusic (operationMusicAmbient, true);
			}
		} else {
			if (AAC.isPlayed()) AAC.StopSound ();
		}

		// Only these scenes count as places where ponies live: the scene name is saved as the last
		// loaded level and ponies are rebuilt from their save data. The pony-select UI is then
		// refreshed so it lists the new instances.
		if ((SceneManager.GetActiveScene().name == "TestMapHospital") ||
			(SceneManager.GetActiveScene().name == "LeftLivingRoom") ||
			(SceneManager.GetActiveScene().name == "RightLivingRoom") ||
			(SceneManager.GetActiveScene().name == "TestMapStreet") ||
			(SceneManager.GetActiveScene().name == "TestMapPriut") ||
			(SceneManager.GetActiveScene().name == "TestMapBeach") ||
			(SceneManager.GetActiveScene().name == "TestMapBarbershop")
			){
					PlayerPrefs.SetString ("lastLoadedLevel", SceneManager.GetActiveScene ().name);
					PlayerPrefs.Save ();

					LoadPonies ();

					uiSelectPonyModule sPM = FindObjectOfType<uiSelectPonyModule> ();
					if (sPM != null)
						sPM.updateModule ();
			}
	}

	/// <summary>
	/// If the rate event is already completed it only freezes timer event 0; otherwise it needs
	/// both the UI and the timer controllers in the scene to freeze the event and open the window,
	/// and does nothing if either is missing.
	/// </summary>
	public void showRateWindow() {
		Debug.Log ("ShowRateWindow()");

		timerController tC = FindObjectOfType<timerController> ();
		uiController uiC = FindObjectOfType<uiController> ();

		if ((PlayerPrefs.GetInt ("rateEventCompleted", 0) == 1) && (tC != null)) {
			tC.eventFreeze (0, true);
		} else {
			if ((uiC != null) && (tC != null)) {
				tC.eventFreeze (0, true);
				uiC.showRateWindow ();
			}
		}
	}

	/// <summary>
	/// Frees unused assets, then schedules itself to run again in 10 seconds, so the cleanup
	/// repeats for the lifetime of this object.
	/// </summary>
	void Clean() {
		Resources.UnloadUnusedAssets ();
		Invoke ("Clean", 10.0f);
	}

	/// <summary>
	/// In pony scenes the live ponies save their own state. In any other scene a ponyTransition
	/// object, if there is one, saves its transition data instead. World and settings are saved in
	/// every case.
	/// </summary>
	void OnApplicationQuit() { //Caused by closing app by user
		if ((SceneManager.GetActiveScene().name == "TestMapHospital") ||
			(SceneManager.GetActiveScene().name == "LeftLivingRoom") ||
			(SceneManager.GetActiveScene().name == "RightLivingRoom") ||
			(SceneManager.GetActiveScene().name == "TestMapStreet") ||
			(SceneManager.GetActiveScene().name == "TestMapPriut") ||
			(SceneManager.GetActiveScene().name == "PriutRoom01") ||
			(SceneManager.GetActiveScene().name == "PriutRoom02") ||
			(SceneManager.GetActiveScene().name == "PriutRoom03") ||
			(SceneManager.GetActiveScene().name == "PriutRoom04") ||
			(SceneManager.GetActiveScene().name == "PriutRoom05") ||
			(SceneManager.GetActiveScene().name == "PriutRoom06") ||
			(SceneManager.GetActiveScene().name == "PriutRoom07") ||
			(SceneManager.GetActiveScene().name == "PriutRoom08") ||
			(SceneManager.GetActiveScene().name == "TestMapBeach") ||
			(SceneManager.GetActiveScene().name == "TestMapBarbershop")  ) {
			SavePonies ();
		} else {
			ponyTransition pTransition = FindObjectOfType<ponyTransition> ();
			if (pTransition != null) pTransition.SaveTransitionData ();
		}
		SaveWorld ();
		SaveSettings ();
	}

	public void SaveSettings() {
		PlayerPrefs.SetInt ("soundEnabled", soundEnabled);
		PlayerPrefs.SetInt ("musicEnabled", musicEnabled);
		PlayerPrefs.SetInt ("hiResEnabled", hiResEnabled);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// The default of 1 means every toggle is on when nothing has been saved yet.
	/// </summary>
	void LoadSettings() {
		soundEnabled = PlayerPrefs.GetInt ("soundEnabled", 1);
		musicEnabled = PlayerPrefs.GetInt ("musicEnabled", 1);
		hiResEnabled = PlayerPrefs.GetInt ("hiResEnabled", 1);
	}

	/// <summary>
	/// Inventory is saved only when one exists in the current scene. Currency is stored under
	/// "value0" for bits and "value1" for rubies, the keys LoadWorld reads.
	/// </summary>
	public void SaveWorld() {
		Inventory inventory = FindObjectOfType<Inventory> ();
		if (inventory != null) {
			inventory.SaveInventory ();
		}

		for (int i = 0; i < openedHats.Length; i++) {
			PlayerPrefs.SetInt("hatState_" + i, openedHats[i]);
		}

		for (int i = 0; i < openedClothes.Length; i++) {
			PlayerPrefs.SetInt("clothState_" + i, openedClothes[i]);
		}

		for (int i = 0; i < openedGlasses.Length; i++) {
			PlayerPrefs.SetInt("glassesState_" + i, openedGlasses[i]);
		}

		PlayerPrefs.SetInt("value0", bitsAmount);
		PlayerPrefs.SetInt("value1", rubiesAmount);

		PlayerPrefs.SetString("lastSceneName", lastSceneName);

		PlayerPrefs.Save ();

		Debug.Log ("World Saved. ZA WARUDO!");
	}

	/// <summary>
	/// LoadWorld writes into the unlock arrays by index, so it must not run before Start has
	/// allocated them. Missing keys give 2000 bits, 20 rubies and "SpawnPoint" as the last scene
	/// name.
	/// </summary>
	public void LoadWorld() {
		Inventory inventory = FindObjectOfType<Inventory> ();
		if (inventory != null) {
			inventory.LoadInventory ();
		}

		for (int i = 0; i < HATS_COUNT; i++) {
			openedHats[i] = PlayerPrefs.GetInt("hatState_" + i, 0);
		}
		for (int i = 0; i < CLOTH_COUNT; i++) {
			openedClothes[i] = PlayerPrefs.GetInt("clothState_" + i, 0);
		}
		for (int i = 0; i < GLASSES_COUNT; i++) {
			openedGlasses[i] = PlayerPrefs.GetInt("glassesState_" + i, 0);
		}

		bitsAmount = PlayerPrefs.GetInt("value0", 2000);
		rubiesAmount = PlayerPrefs.GetInt("value1", 20);

		lastSceneName = PlayerPrefs.GetString("lastSceneName", "SpawnPoint");

		Debug.Log ("World Loaded. And now, time flows again.");
	}

	/// <summary>
	/// Each pony saves under its own idValue slot. isSaved is set afterward to mark that this has
	/// happened.
	/// </summary>
	public void SavePonies() {
		ponyController[] ponies = FindObjectsOfType<ponyController> ();
		for (int i = 0; i < ponies.Length; i++) {
			ponies[i].saveState(ponies[i].currentPonyState.idValue);
		}
		isSaved = true;
	}

	/// <summary>
	/// When no ponies exist the new pony takes slot 0; otherwise it takes the first free slot.
	/// loadState fills the state from that slot, the lines below override layer, patient flag,
	/// hair, animal type and color preset, and saveState writes it all back under the same slot
	/// before poniesNum is increased by one.
	/// </summary>
	public void SpawnPony(GameObject prefab, Vector3 position, Quaternion rotation, bool setRandomColor = false, bool customSpawnState = false, bool setColor = false, Color eyesColor = new Color(), Color bodyColor = new Color(), Color hairColor = new Color(), bool isPatient = true, int animalType = 0, bool isStatic = false, string sitPoint = "") {
		int currentPoniesNum = PlayerPrefs.GetInt("poniesNum", 0);
		int ponyValue = 0;
		if (currentPoniesNum > 0) {
			int ponyValueID = getFreePonySlot();
			Debug.Log("First Free Slot: " + ponyValueID);
			ponyValue = ponyValueID;
		}
		GameObject pony = Instantiate(prefab, position, rotation);
		ponyController pController = pony.GetComponent<ponyController>();
		pController.isLoaded = true;
		pController.loadState(ponyValue);
		pController.currentPonyState.layer = getCurrentLayerID();
		pController.currentPonyState.isPatient = isPatient;
		// Only patients get a random hair style; pets keep the hair that loadState gave them.
		if (isPatient) pController.currentPonyState.currentHair = Random.Range(0, hairList.Length);
		pController.currentPonyState.animalType = animalType;
		pController.currentPonyState.selectedColorPreset = Random.Range(0, patientClothColors.Length);
		// A static pony is seated at the named sit point, with its rigidbody made static so it
		// stays in place.
		if (isStatic) {
			pController.armature.setRBType (RigidbodyType2D.Static);
			pController.sitPoint = GameObject.Find (sitPoint);
			pController.isSitDown = true;
		}
		// setColor runs after setRandomColor, so when both flags are set the explicit colors win.
		if (setRandomColor) pController.setRandomColor();
		if (setColor) pController.setColor(hairColor, bodyColor, eyesColor);
		System.Array.Resize<GameObject>(ref poniesList, poniesList.Length + 1);
		poniesList[poniesList.Length - 1] = pony;
		pController.saveState(ponyValue);
		currentPoniesNum += 1;
		PlayerPrefs.SetInt("poniesNum", currentPoniesNum);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Clears every key, but keeps the saved "result_gdpr" value and writes first-run flags back.
	/// It then resets the locale and runs LoadWorld, so currency and unlocks return to their
	/// defaults of 2000 bits, 20 rubies and nothing unlocked.
	/// </summary>
	public void ClearSaveData() {
		int result_gdpr = PlayerPrefs.GetInt ("result_gdpr", 0);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.SetInt("invokeRemove", 0);
		PlayerPrefs.SetInt("firstRun", 1);
		PlayerPrefs.SetInt ("result_gdpr", result_gdpr);
		PlayerPrefs.Save ();
		if (locales != null) locales.resetLocale ();
		LoadWorld ();
	}

	/// <summary>
	/// A slot counts as occupied only if it has a "positionX_" key; for an empty slot, or when
	/// poniesNum is 0, nothing is deleted and the count stays the same. Otherwise every per-pony
	/// key for the slot is deleted and poniesNum goes down by one.
	/// </summary>
	public void RemovePony(int ponyIndex) {
		int currentPoniesNum = PlayerPrefs.GetInt("poniesNum", 0);

		if (currentPoniesNum > 0) {
		if (PlayerPrefs.HasKey(string.Format("positionX_{0}", ponyIndex))) {
				PlayerPrefs.DeleteKey(string.Format("positionX_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("positionY_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("positionZ_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyLayer_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("transitionState_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyDestinationDSP{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyDSPEnabled{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("isSit_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("sitPoint_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("idValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("animalType_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("isPatient_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("hpValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("bloodValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("foodValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("waterValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("sleepValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("toiletValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("moodValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("xpValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("lvlValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("nameValue_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("currentHat_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("currentHair_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("currentCloth_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("currentGlasses_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("lastSelectedHat_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("lastSelectedCloth_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("lastSelectedGlasses_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("selectedColorPreset_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyHairColor_r_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyHairColor_g_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyHairColor_b_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyEyesColor_r_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyEyesColor_g_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyEyesColor_b_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyBodyColor_r_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyBodyColor_g_{0}", ponyIndex));
				PlayerPrefs.DeleteKey(string.Format("ponyBodyColor_b_{0}", ponyIndex));
				// Injury entries are indexed from 0 to the stored count minus one, so the count
				// must be read before its own key is deleted.
				if (PlayerPrefs.HasKey(string.Format("ponyInjuresCount_{0}", ponyIndex))) {
					int injuresCount = PlayerPrefs.GetInt(string.Format("ponyInjuresCount_{0}", ponyIndex), 0);
					for (int i = 0; i < injuresCount; i++) {
						PlayerPrefs.DeleteKey(string.Format("pony_{0}_injure_{1}", ponyIndex, i));
					}
					PlayerPrefs.DeleteKey(string.Format("ponyInjuresCount_{0}", ponyIndex));
				}
				// Deletes the vital signs and the cure entries for the slot, and the injury
				// entries if any are still left.
				removePonyHealthState(ponyIndex);
			PlayerPrefs.SetInt("poniesNum", currentPoniesNum - 1);
			PlayerPrefs.Save();
		}
		}
	}

	/// <summary>
	/// Deletes the blood pressure, pulse and temperature keys, then the indexed injury and cure
	/// lists. Each count is read before its key is deleted; a missing count reads as 0, so no
	/// entries are touched.
	/// </summary>
	public void removePonyHealthState(int ponyID) {
		PlayerPrefs.DeleteKey(string.Format("ponyBloodPressureH_{0}", ponyID));
		PlayerPrefs.DeleteKey(string.Format("ponyBloodPressureL_{0}", ponyID));
		PlayerPrefs.DeleteKey(string.Format("ponyBodyPulse_{0}", ponyID));
		PlayerPrefs.DeleteKey(string.Format("ponyBodyTemperature_{0}", ponyID));
		int ponyInjuresCount = PlayerPrefs.GetInt(string.Format("ponyInjuresCount_{0}", ponyID));
		PlayerPrefs.DeleteKey(string.Format("ponyInjuresCount_{0}", ponyID));
		for (int i = 0; i < ponyInjuresCount; i++) {
			PlayerPrefs.DeleteKey(string.Format("pony_{0}_injure_{1}", ponyID, i));
		}
		int ponyCuresCount = PlayerPrefs.GetInt(string.Format("ponyCuresCount_{0}", ponyID));
		PlayerPrefs.DeleteKey(string.Format("ponyCuresCount_{0}", ponyID));
		for (int i = 0; i < ponyCuresCount; i++) {
			PlayerPrefs.DeleteKey(string.Format("pony_{0}_cure_{1}", ponyID, i));
			PlayerPrefs.DeleteKey(string.Format("pony_{0}_cureAmount_{1}", ponyID, i));
		}
	}

	/// <summary>
	/// Returns the door spawn point whose object name matches the pony's saved destination, which
	/// defaults to "TestMapStreet", or null when none in the scene matches. The enabled flag is
	/// cleared and saved before the search, so it is consumed even when no point is found.
	/// </summary>
	GameObject getDSP(int ponyID) {
			string DSPname = PlayerPrefs.GetString(string.Format("ponyDestinationDSP{0}", ponyID), "TestMapStreet");
			PlayerPrefs.SetInt(string.Format("ponyDSPEnabled{0}", ponyID), 0);
			PlayerPrefs.Save();
			Debug.Log(DSPname);

			doorSpawnPoint[] DSPlist = FindObjectsOfType<doorSpawnPoint>();
			for (int i = 0; i < DSPlist.Length; i++) {
				if (DSPlist[i].name == DSPname) return DSPlist[i].gameObject;
			}
			return null;
	}

	/// <summary>
	/// Picks a type from 0 to 2 and picks again until it differs from the previous call's result.
	/// Example: if the last type was 1, only 0 or 2 can be returned.
	/// </summary>
	int getAnimalID() {
		int animalID = Random.Range(0, 3);
		if (animalID == lastCreatedAnimal) return getAnimalID();
			lastCreatedAnimal = animalID;
			return animalID;
	}

	/// <summary>
	/// Each of the three channels is drawn separately between 0 and 1; alpha stays at 1.
	/// </summary>
	Color getRandomColor() {
		return new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));
	}

	/// <summary>
	/// Runs in three steps. First it may create patients: three seated ones on a first run in the
	/// hospital, or one new patient there when none exist or fewer than 3 are saved. Then it
	/// destroys every pony in the scene. Last, it creates one instance for each saved slot whose
	/// layer matches the active scene.
	/// </summary>
	public void LoadPonies() {

		// This value is read before any spawn below. In the first two branches it stays 0, so the
		// ponies they spawn are kept as they are and the reload step further down is skipped.
		int currentPoniesNum = PlayerPrefs.GetInt("poniesNum", 0);
		// No "poniesNum" key at all means a fresh save. Only in the hospital does it seed three
		// seated patients, on the two benches' sit points, with fixed color pairs.
		if (!PlayerPrefs.HasKey("poniesNum")) {

			if (SceneManager.GetActiveScene().name == "TestMapHospital") {
				Color32 c0 = new Color32(255, 245, 117, 255);
				Color32 c1 = new Color32(255, 155, 76, 255);
				Color32 g1 = new Color32(95, 255, 95, 255);
				Color32 p1 = new Color32(255, 131, 208, 255);
				Color32 y0 = new Color32(255, 245, 117, 255);
				Color32 y1 = new Color32(0, 226, 217, 255);
				Color32 p0 = new Color32(255, 66, 131, 255);
				Color32 p2 = new Color32(255, 162, 218, 255);
				Color32 b1 = new Color32(105, 204, 225, 255);

				GameObject sitPoint = GameObject.Find ("Hospital Bench 1/Sit Point 1");
				SpawnPony(PatientPrefabs[0], new Vector3(sitPoint.transform.position.x, sitPoint.transform.position.y, getCurrentZLayer()), Quaternion.identity, true, true, false, g1, c1, c0, true, 0, true, "Hospital Bench 1/Sit Point 1");
				sitPoint = GameObject.Find ("Hospital Bench 1/Sit Point 2");
				SpawnPony(PatientPrefabs[0], new Vector3(sitPoint.transform.position.x, sitPoint.transform.position.y, getCurrentZLayer()), Quaternion.identity, true, true, false, y1, y0, p1, true, 0, true, "Hospital Bench 1/Sit Point 2");
				sitPoint = GameObject.Find ("Hospital Bench 2/Sit Point 1");
				SpawnPony(PatientPrefabs[0], new Vector3(sitPoint.transform.position.x, sitPoint.transform.position.y, getCurrentZLayer()), Quaternion.identity, true, true, false, b1, p2, p0, true, 0, true, "Hospital Bench 2/Sit Point 1");
			}

		} else if (PlayerPrefs.GetInt ("poniesNum") == 0 && SceneManager.GetActiveScene().name == "TestMapHospital") {
				int animalType = getAnimalID();
				if (animalType == 1) {
					SpawnPony(PatientPrefabs[animalType], new Vector3(5.54f, 1.8f, getCurrentZLayer()), Quaternion.identity, true, true, true, getRandomColor(), Color.white, Color.white, true, animalType);
				} else {
					SpawnPony(PatientPrefabs[animalType], new Vector3(5.54f, 1.8f, getCurrentZLayer()), Quaternion.identity, true, true, false, new Color(), new Color(), new Color(), true, animalType);
				}
		} else {
			//patient limiter
				int patientsCount = 0;
				currentPoniesNum = PlayerPrefs.GetInt("poniesNum", 0);
				for (int i = 0; i < 255; i++) {
					if ((PlayerPrefs.HasKey(string.Format("isPatient_{0}", i)))  && (PlayerPrefs.GetInt(string.Format("isPatient_{0}", i)) == 1)) {
						patientsCount++;
					}
				}
				if (patientsCount < 3) {
						if (SceneManager.GetActiveScene().name == "TestMapHospital") {
							int animalType = getAnimalID();
							// Animal type 1 gets explicit colors: random eyes with a white body
							// and hair. The other types keep the colors from their prefab.
							if (animalType == 1) {
								SpawnPony(PatientPrefabs[animalType], new Vector3(5.54f, 1.8f, getCurrentZLayer()), Quaternion.identity, true, true, true, getRandomColor(), Color.white, Color.white, true, animalType);
							} else {
								SpawnPony(PatientPrefabs[animalType], new Vector3(5.54f, 1.8f, getCurrentZLayer()), Quaternion.identity, true, true, false, new Color(), new Color(), new Color(), true, animalType);
							}
						}
				}
			// Read again because SpawnPony may have just added one, so the reload below includes
			// the new patient.
			currentPoniesNum = PlayerPrefs.GetInt("poniesNum", 0);
		}

		if (currentPoniesNum > 0) {

		poniesList = new GameObject[currentPoniesNum];

		// Every pony in the scene is destroyed before loading from save data; this keeps ponies
		// from being duplicated, including ones spawned by SpawnPony above.
		ponyController[] ponies = FindObjectsOfType<ponyController> ();
		if (ponies.Length > 0) {
			for (int i = 0; i < ponies.Length; i++) {
					Destroy(ponies[i].gameObject);
			}
		}
		ponies = null;

		int ponyIndex = 0;
			for (int i = 0; i < 255; i++) {

			// ponyIndex counts only ponies loaded into this scene, so this early exit happens only
			// once every saved pony has been placed here. Otherwise the loop runs through all 255
			// slots.
			if (ponyIndex == currentPoniesNum) {
				doorTransition = false;
				return;
			}

			if (PlayerPrefs.HasKey(string.Format("ponyLayer_{0}", i))) {
				int ponyLayer = PlayerPrefs.GetInt(string.Format("ponyLayer_{0}", i), 0);
				int ponyDSPEnabled = PlayerPrefs.GetInt(string.Format("ponyDSPEnabled{0}", i), 0);
				// Each layer from 0 to 17 belongs to exactly one scene. A slot is skipped when its
				// layer belongs to another scene or falls outside that range, so only this scene's
				// ponies are created.
				if ((ponyLayer == 0) && (SceneManager.GetActiveScene().name != "TestMapHospital")) continue;
				if ((ponyLayer == 1) && (SceneManager.GetActiveScene().name != "TestMapCheckUpRoom")) continue;
				if ((ponyLayer == 2) && (SceneManager.GetActiveScene().name != "TestMapProcedure")) continue;
				if ((ponyLayer == 3) && (SceneManager.GetActiveScene().name != "LeftLivingRoom")) continue;
				if ((ponyLayer == 4) && (SceneManager.GetActiveScene().name != "RightLivingRoom")) continue;
				if ((ponyLayer == 5) && (SceneManager.GetActiveScene().name != "TestMapSurgery")) continue;
				if ((ponyLayer == 6) && (SceneManager.GetActiveScene().name != "TestMapStreet")) continue;
				if ((ponyLayer == 7) && (SceneManager.GetActiveScene().name != "TestMapPriut")) continue;
				if ((ponyLayer == 8) && (SceneManager.GetActiveScene().name != "PriutRoom01")) continue;
				if ((ponyLayer == 9) && (SceneManager.GetActiveScene().name != "PriutRoom02")) continue;
				if ((ponyLayer == 10) && (SceneManager.GetActiveScene().name != "PriutRoom03")) continue;
				if ((ponyLayer == 11) && (SceneManager.GetActiveScene().name != "PriutRoom04")) continue;
				if ((ponyLayer == 12) && (SceneManager.GetActiveScene().name != "PriutRoom05")) continue;
				if ((ponyLayer == 13) && (SceneManager.GetActiveScene().name != "PriutRoom06")) continue;
				if ((ponyLayer == 14) && (SceneManager.GetActiveScene().name != "PriutRoom07")) continue;
				if ((ponyLayer == 15) && (SceneManager.GetActiveScene().name != "PriutRoom08")) continue;
				if ((ponyLayer == 16) && (SceneManager.GetActiveScene().name != "TestMapBeach")) continue;
				if ((ponyLayer == 17) && (SceneManager.GetActiveScene().name != "TestMapBarbershop")) continue;
				if ((ponyLayer < 0) || (ponyLayer > 17)) continue;
					Debug.Log(string.Format("Pony #{0} Loaded.", i));
					GameObject DSP = null;
					// A door spawn point is used either for the transition pony while a door
					// transition is active, or for any pony whose DSP flag is set. On success the
					// camera focuses that pony, and its transition state is reset.
					if (doorTransition && (i == transitionPonyID) || (ponyDSPEnabled == 1)) {
						DSP = getDSP(i);
						if (DSP != null) {
							// Patients are created from PatientPrefabs and other ponies from
							// PetPrefabs, both indexed by the saved animal type. A missing patient
							// flag counts as a patient.
							if (PlayerPrefs.GetInt(string.Format("isPatient_{0}", i), 1) == 1) {
								int ponyAnimalType = PlayerPrefs.GetInt(string.Format("animalType_{0}", i), 0);
								poniesList[ponyIndex] = Instantiate(PatientPrefabs[ponyAnimalType], new Vector3(DSP.transform.position.x, DSP.transform.position.y, getCurrentZLayer()), Quaternion.identity);
							} else {
								int ponyAnimalType = PlayerPrefs.GetInt(string.Format("animalType_{0}", i), 0);
								poniesList[ponyIndex] = Instantiate(PetPrefabs[ponyAnimalType], new Vector3(DSP.transform.position.x, DSP.transform.position.y, getCurrentZLayer()), Quaternion.identity);
							}
							FindObjectOfType<cameraController> ().focusPony (poniesList [ponyIndex]);
							transitionPonyID = -1;
							PlayerPrefs.SetInt(string.Format("transitionState_{0}", i), 0);
						}
					}
					// Without a door spawn point the pony goes back to its saved coordinates. The
					// position is then set again with fallbacks of 5.54 and 2.23 for a missing x
					// or y.
					if (DSP == null) {
					Debug.Log(string.Format("Load Pony #{0} by coords (x = {1}, y = {2}, z = {3}", i, PlayerPrefs.GetFloat(string.Format("positionX_{0}", i), 0.0f), PlayerPrefs.GetFloat(string.Format("positionY_{0}", i), 0.0f), PlayerPrefs.GetFloat(string.Format("positionZ_{0}", i), 0.0f)));
					if (PlayerPrefs.GetInt(string.Format("isPatient_{0}", i), 1) == 1) {
						int ponyAnimalType = PlayerPrefs.GetInt(string.Format("animalType_{0}", i), 0);
						poniesList[ponyIndex] = Instantiate(PatientPrefabs[ponyAnimalType], new Vector3(PlayerPrefs.GetFloat(string.Format("positionX_{0}", i), 0.0f), PlayerPrefs.GetFloat(string.Format("positionY_{0}", i), 0.0f), PlayerPrefs.GetFloat(string.Format("positionZ_{0}", i), getCurrentZLayer())), Quaternion.identity);
					} else {
						int ponyAnimalType = PlayerPrefs.GetInt (string.Format("animalType_{0}", i), 0);
						poniesList [ponyIndex] = Instantiate (PetPrefabs [ponyAnimalType], new Vector3 (PlayerPrefs.GetFloat (string.Format ("positionX_{0}", i), 0.0f), PlayerPrefs.GetFloat (string.Format ("positionY_{0}", i), 0.0f), PlayerPrefs.GetFloat (string.Format ("positionZ_{0}", i), getCurrentZLayer ())), Quaternion.identity);
					}
						poniesList[ponyIndex].transform.position = new Vector3(PlayerPrefs.GetFloat (string.Format ("positionX_{0}", i), 5.54f), PlayerPrefs.GetFloat (string.Format ("positionY_{0}", i), 2.23f), PlayerPrefs.GetFloat (string.Format ("positionZ_{0}", i), getCurrentZLayer()));
					}
						// isLoaded is set before loadState, in the same order as in SpawnPony.
						// loadState reads the slot number i, not ponyIndex, so each instance gets
						// its own saved record.
						poniesList [ponyIndex].GetComponent<ponyController> ().isLoaded = true;
						poniesList [ponyIndex].GetComponent<ponyController> ().loadState (i);
						ponyIndex++;
				}
			}
			}
		}

	/// <summary>
	/// Turning sound off also stops whatever the sound controller is playing right now; turning it
	/// on starts nothing. Either way the new value is saved.
	/// </summary>
	public void SwitchSoundState() {
		if (soundEnabled == 0) {
			soundEnabled = 1;
		} else {
			soundEnabled = 0;
			SAC.GetComponent<AudioSource> ().Stop();
		}

		SaveSettings ();
	}

	/// <summary>
	/// Turning music on replays the last clip on the music controller, and the ambient clip only in
	/// the street, forest and operation room scenes, where OnLevelWasLoaded plays ambient sound.
	/// Turning it off stops both controllers.
	/// </summary>
	public void SwitchMusicState() {
		if (musicEnabled == 0) {
			musicEnabled = 1;
			MAC.GetComponent<audioController>().playMusic(MAC.GetComponent<audioController>().lastAudioSource, true);
			if ((SceneManager.GetActiveScene().name == "TestMapStreet") || (SceneManager.GetActiveScene().name == "TestMapForest") || (SceneManager.GetActiveScene().name == "Construction_OperationRoom"))
				AAC.GetComponent<audioController>().playMusic(AAC.GetComponent<audioController>().lastAudioSource, true);
		} else {
			musicEnabled = 0;
			MAC.GetComponent<audioController>().StopSound();
			AAC.GetComponent<audioController>().StopSound();
		}
		
		SaveSettings ();
	}

	/// <summary>
	/// Only flips and saves the flag; nothing here changes the resolution itself.
	/// </summary>
	public void SwitchhiResState() {
		if (hiResEnabled == 0) {
			hiResEnabled = 1;
		} else {
			hiResEnabled = 0;
		}
		
		SaveSettings ();
	}
}
