/*
 * Drives the main in-game HUD. Button handlers open or toggle layers, play the button sound
 * through GC.SAC and write flags on the shared gameController. Each frame, Update polls those
 * flags to show or hide the daily reward and cure event layers. Start finds the gameController,
 * fills the bits and ruby labels, hides the custom button on the three test maps and sets the
 * camera field of view for the scene. uiCreatePonyWindow spends 1000 bits to spawn a coloured
 * pony, and uiDailyReward highlights the login day read from PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class uiController : MonoBehaviour
{
	/// <summary>
	/// Pairs a label with its outline copy; UpdateText writes the same string into both so they
	/// always match.
	/// </summary>
	[Serializable]
	public class StateLabel
	{
		public GameObject text;

		public GameObject outline;
	}

	/// <summary>
	/// Lower bound for the main camera FOV clamp in Update; it is not assigned in this class, so
	/// the bound is 0.
	/// </summary>
	private float minimumFOV;

	/// <summary>
	/// Upper bound for the FOV clamp, chosen per scene in OnLevelWasLoaded.
	/// </summary>
	private float maximumFOV;

	private gameController GC;

	public GameObject zoomInButton;

	public GameObject zoomOutButton;

	public GameObject inventoryLayer;

	public GameObject dailyRewardLayer;

	public GameObject cureEventLayer;

	public GameObject cureShopLayer;

	public GameObject customLayer;

	public GameObject ponySelectorLayer;

	public GameObject secondCamera;

	public Button createPonyButton;

	public GameObject buttons;

	/// <summary>
	/// UpdateText treats index 0 as the bits label and index 1 as the ruby label.
	/// </summary>
	public StateLabel[] labels;

	public GameObject gameMenuLayer;

	public Button mainCustomButton;

	public Button[] customButtons;

	public GameObject rateusWindow;

	public GameObject mapLayer;

	public GameObject furShopLayer;

	public GameObject customFurLayer;

	public GameObject createPonyLayer;

	public GameObject giftWindow;

	public GameObject followPonyWindow;

	public GameObject followPonyBackground;

	public GameObject hatSelectionWindow;

	public GameObject clothSelectionWindow;

	public GameObject glassesSelectionWindow;

	private void Start()
	{
		GC = UnityEngine.Object.FindObjectOfType<gameController>();
		secondCamera.SetActive(value: false);
		if (GC != null)
		{
			UpdateText("BITS", GC.GetComponent<gameController>().bitsAmount.ToString());
			UpdateText("RUBY", GC.GetComponent<gameController>().rubiesAmount.ToString());
		}
		// The custom button is shown in every scene except TestMapBarbershop, TestMapStreet and
		// TestMapBeach.
		mainCustomButton.gameObject.SetActive(!(SceneManager.GetActiveScene().name == "TestMapBarbershop" || SceneManager.GetActiveScene().name == "TestMapStreet" || SceneManager.GetActiveScene().name == "TestMapBeach"));
		// Called directly so the starting scene gets its FOV limit and camera value without
		// waiting for a scene load; the level argument is not read.
		OnLevelWasLoaded(0);
	}

	private void OnLevelWasLoaded(int level)
	{
		// Picks the widest allowed FOV: 49 on the barbershop map, 51 on the beach and street maps
		// and 60 in any other scene. The camera is then set to that value, so each scene starts
		// fully zoomed out.
		switch (SceneManager.GetActiveScene().name)
		{
		case "TestMapBarbershop":
			maximumFOV = 49f;
			break;
		case "TestMapBeach":
		case "TestMapStreet":
			maximumFOV = 51f;
			break;
		default:
			maximumFOV = 60f;
			break;
		}
		UnityEngine.Camera.main.fieldOfView = maximumFOV;
	}

	public void cureShopPressed()
	{
		GC.SAC.playButtonSound();
		cureShopLayer.SetActive(value: true);
	}

	public void InventoryPressed()
	{
		GC.SAC.playButtonSound();
		inventoryLayer.SetActive(value: true);
	}

	public void createPonyPressed()
	{
		GC.SAC.playButtonSound();
		createPonyLayer.SetActive(value: true);
	}

	public void giftWindowPressed()
	{
		GC.SAC.playButtonSound();
		giftWindow.SetActive(value: true);
	}

	public void customPressed()
	{
		GC.SAC.playButtonSound();
		// Flips the shared flag and makes every custom button follow the new value, so a second
		// press hides them again.
		GC.isCustomPressed = !GC.isCustomPressed;
		for (int i = 0; i < customButtons.Length; i++)
		{
			customButtons[i].gameObject.SetActive(GC.isCustomPressed);
		}
	}

	public void ponySelectorPressed(bool disableState = false)
	{
		// Whenever the layer is open, camera custom follow mode is switched off before the layer
		// is toggled or forced shut.
		if (ponySelectorLayer.activeSelf)
		{
			cameraController cameraController = UnityEngine.Object.FindObjectOfType<cameraController>();
			if (cameraController != null)
			{
				cameraController.customFollowMode = false;
			}
		}
		// With disableState false the layer toggles; with true it is forced closed even if it is
		// already hidden.
		if (!disableState)
		{
			ponySelectorLayer.SetActive(!ponySelectorLayer.activeSelf);
		}
		else
		{
			ponySelectorLayer.SetActive(value: false);
		}
	}

	public void customWallPressed()
	{
		GameObject customButtonGroup = GameObject.Find("Custom Buttons Group");
		// Without the group object in the scene the method does nothing, not even the button
		// sound.
		if (customButtonGroup == null)
		{
			return;
		}
		for (int i = 0; i < customButtons.Length; i++)
		{
			customButtons[i].gameObject.SetActive(value: false);
		}
		GC.SAC.playButtonSound();
		ponySelectorLayer.SetActive(value: false);
		GC.adC.hideBanner();
		// Opens the group's first child and turns on the second camera, whose FOV Update keeps
		// equal to the main camera's; the wall flag is set and the items flag cleared, so only one
		// edit mode is on.
		customButtonGroup.transform.GetChild(0).gameObject.SetActive(value: true);
		GC.isCustomWallPressed = true;
		GC.isCustomItemsPressed = false;
		secondCamera.SetActive(value: true);
	}

	public void customItemsPressed()
	{
		GC.SAC.playButtonSound();
		for (int i = 0; i < customButtons.Length; i++)
		{
			customButtons[i].gameObject.SetActive(value: false);
		}
		// The custom buttons were just hidden, so isCustomPressed is cleared to match, and item
		// editing becomes the active mode.
		GC.isCustomPressed = false;
		GC.isCustomItemsPressed = true;
	}

	public void showRateWindow()
	{
		rateusWindow.SetActive(value: true);
	}

	public void DailyShow()
	{
		// loginDays defaults to 1 and is capped at 3 below, so day 1 pays 100 bits, day 2 pays
		// 250, and day 3 and every later claim pay 500.
		int loginDays = PlayerPrefs.GetInt("loginDays_0", 1);
		switch (loginDays)
		{
		case 1:
			GC.bitsAmount += 100;
			break;
		case 2:
			GC.bitsAmount += 250;
			break;
		case 3:
			GC.bitsAmount += 500;
			break;
		}
		UpdateText("BITS", GC.GetComponent<gameController>().bitsAmount.ToString());
		// The world is saved right after the bits change. Clearing isDailyRewardShowed lets Update
		// hide the reward layer on the next frame.
		GC.SaveWorld();
		GC.isDailyRewardShowed = false;
		// Advances the day with a cap: 1 becomes 2, 2 becomes 3, and 3 stays 3.
		loginDays = Mathf.Min(loginDays + 1, 3);
		PlayerPrefs.SetInt("loginDays_0", loginDays);
		PlayerPrefs.SetInt("isClosed_0", 1);
		PlayerPrefs.Save();
	}

	public void CureEventShow()
	{
		Inventory inventory = UnityEngine.Object.FindObjectOfType<Inventory>();
		// The rewards, the saved flag and the closing of the layer all need an Inventory; without
		// one nothing changes and the layer stays open.
		if (inventory != null)
		{
			// Adds ten of each group id from 21 to 27, then saves the inventory before the event
			// is marked closed.
			inventory.AddGroup(21, 10);
			inventory.AddGroup(22, 10);
			inventory.AddGroup(23, 10);
			inventory.AddGroup(24, 10);
			inventory.AddGroup(25, 10);
			inventory.AddGroup(26, 10);
			inventory.AddGroup(27, 10);
			inventory.SaveInventory();
			PlayerPrefs.SetInt("isClosed_1", 1);
			PlayerPrefs.Save();
			cureEventLayer.SetActive(value: false);
			// Cleared so that Update, which only ever opens this layer, does not reopen it.
			GC.isDailyCureEventCompleted = false;
		}
	}

	public void UpdateText(string section, string value)
	{
		// Sections other than BITS and RUBY are ignored.
		switch (section)
		{
		case "BITS":
			labels[0].text.GetComponent<Text>().text = value;
			labels[0].outline.GetComponent<Text>().text = value;
			break;
		case "RUBY":
			labels[1].text.GetComponent<Text>().text = value;
			labels[1].outline.GetComponent<Text>().text = value;
			break;
		}
	}

	public void zoomMenuPressed()
	{
		GC.SAC.playButtonSound();
		// Both zoom buttons follow the zoom-in button's state, so they show and hide together.
		if (zoomInButton.activeSelf)
		{
			zoomInButton.SetActive(value: false);
			zoomOutButton.SetActive(value: false);
		}
		else
		{
			zoomInButton.SetActive(value: true);
			zoomOutButton.SetActive(value: true);
		}
	}

	public void statsButtonPressed()
	{
		GC.SAC.playButtonSound();
		// Opens the second child of whichever Canvas FindObjectOfType returns.
		UnityEngine.Object.FindObjectOfType<Canvas>().gameObject.transform.GetChild(1).gameObject.SetActive(value: true);
	}

	public void pauseButtonPressed()
	{
		GC.SAC.playButtonSound();
		gameMenuLayer.SetActive(value: true);
	}

	public void rewardButtonClick()
	{
		GC.adC.showVideo(rewarded: true, once: false);
	}

	public void mapButtonPressed()
	{
		mapLayer.SetActive(value: true);
	}

	private void Update()
	{
		// Runs every frame, so any zoom change is held inside the scene's range; on the barbershop
		// map, for example, a FOV of 55 is pulled back to 49.
		UnityEngine.Camera.main.fieldOfView = Mathf.Clamp(UnityEngine.Camera.main.fieldOfView, minimumFOV, maximumFOV);
		// The second camera copies the main FOV so both render at the same zoom.
		if (secondCamera.activeSelf)
		{
			secondCamera.GetComponent<UnityEngine.Camera>().fieldOfView = UnityEngine.Camera.main.fieldOfView;
		}
		// Without a gameController, only the camera work above runs.
		if (GC == null)
		{
			return;
		}
		// Keeps the reward layer in step with GC.isDailyRewardShowed in both directions, so
		// setting or clearing the flag anywhere opens or closes the layer.
		if (!dailyRewardLayer.activeSelf && GC.isDailyRewardShowed)
		{
			dailyRewardLayer.SetActive(value: true);
		}
		else if (dailyRewardLayer.activeSelf && !GC.isDailyRewardShowed)
		{
			dailyRewardLayer.SetActive(value: false);
		}
		// This layer is only opened here; CureEventShow closes it and clears the flag.
		if (!cureEventLayer.activeSelf && GC.isDailyCureEventCompleted)
		{
			cureEventLayer.SetActive(value: true);
		}
	}
}
/// <summary>
/// Lets the player pick an animal prefab, previews it with random eye, body and hair colours, and
/// spawns it at the camera for 1000 bits. selectedPrefab indexes animalPartsList, animalButtons,
/// animalsToRendering and animalPrefabs alike, so those arrays must line up.
/// </summary>
public class uiCreatePonyWindow : MonoBehaviour
{
	[Serializable]
	public struct animalSelector
	{
		public Image hair;

		public Image body;

		public Image eyes;

		public Image background;
	}

	[Serializable]
	public struct animalParts
	{
		public SpriteRenderer hairPart;

		public SpriteRenderer bodyPart;

		public SpriteRenderer eyesPart;
	}

	private gameController GC;

	public Color32 eyesColor = new Color32(byte.MaxValue, 0, 0, byte.MaxValue);

	public Color32 bodyColor = new Color32(byte.MaxValue, byte.MaxValue, 0, byte.MaxValue);

	public Color32 hairColor = new Color32(byte.MaxValue, 0, 0, byte.MaxValue);

	public animalParts[] animalPartsList;

	public animalSelector[] animalButtons;

	public Sprite selectedIcon;

	public Sprite normalIcon;

	public GameObject[] animalsToRendering;

	public GameObject[] animalPrefabs;

	public int selectedPrefab;

	public GameObject confirmButton;

	private void OnEnable()
	{
		// Each opening rolls new colours and resets the choice to the first animal.
		GC = UnityEngine.Object.FindObjectOfType<gameController>();
		randomColor();
		selectAnimal(0);
	}

	public void randomColor()
	{
		// The integer Random.Range excludes its upper bound, so each channel gets 0 to 254; alpha
		// keeps the field's existing value.
		eyesColor.r = (byte)UnityEngine.Random.Range(0, 255);
		eyesColor.g = (byte)UnityEngine.Random.Range(0, 255);
		eyesColor.b = (byte)UnityEngine.Random.Range(0, 255);
		hairColor.r = (byte)UnityEngine.Random.Range(0, 255);
		hairColor.g = (byte)UnityEngine.Random.Range(0, 255);
		hairColor.b = (byte)UnityEngine.Random.Range(0, 255);
		bodyColor.r = (byte)UnityEngine.Random.Range(0, 255);
		bodyColor.g = (byte)UnityEngine.Random.Range(0, 255);
		bodyColor.b = (byte)UnityEngine.Random.Range(0, 255);
		// Only the current preview is recoloured here; selectAnimal applies the stored colours to
		// another preview when it is picked.
		if (animalPartsList[selectedPrefab].hairPart != null)
		{
			animalPartsList[selectedPrefab].hairPart.color = hairColor;
		}
		if (animalPartsList[selectedPrefab].bodyPart != null)
		{
			animalPartsList[selectedPrefab].bodyPart.color = bodyColor;
		}
		if (animalPartsList[selectedPrefab].eyesPart != null)
		{
			animalPartsList[selectedPrefab].eyesPart.color = eyesColor;
		}
		for (int i = 0; i < animalButtons.Length; i++)
		{
			if (animalButtons[i].eyes != null)
			{
				animalButtons[i].eyes.color = eyesColor;
			}
			// Button 1 takes only the eye colour, which matches prefab 1 being spawned with a
			// white body and hair.
			if (i != 1)
			{
				if (animalButtons[i].hair != null)
				{
					animalButtons[i].hair.color = hairColor;
				}
				if (animalButtons[i].body != null)
				{
					animalButtons[i].body.color = bodyColor;
				}
			}
		}
	}

	public void cancelPressed()
	{
		base.gameObject.SetActive(value: false);
	}

	public void confirmPressed()
	{
		uiController uiController = UnityEngine.Object.FindObjectOfType<uiController>();
		uiSelectPonyModule uiSelectPonyModule = UnityEngine.Object.FindObjectOfType<uiSelectPonyModule>();
		if (GC == null)
		{
			GC = UnityEngine.Object.FindObjectOfType<gameController>();
		}
		// The 1000-bit cost is deducted only when bits cover it; Update shows the confirm button
		// only at 1000 bits or more.
		if (GC.bitsAmount >= 1000)
		{
			GC.bitsAmount -= 1000;
		}
		uiController.UpdateText("BITS", GC.bitsAmount.ToString());
		// Prefab 1 gets the chosen eye colour with a white body and hair, while other prefabs get
		// all three chosen colours. Every pony spawns at the camera's x and y on the current z
		// layer.
		if (selectedPrefab == 1)
		{
			GC.SpawnPony(animalPrefabs[selectedPrefab], new Vector3(UnityEngine.Camera.main.transform.position.x, UnityEngine.Camera.main.transform.position.y, GC.getCurrentZLayer()), Quaternion.identity, setRandomColor: false, customSpawnState: false, setColor: true, eyesColor, Color.white, Color.white, isPatient: false, selectedPrefab);
		}
		else
		{
			GC.SpawnPony(animalPrefabs[selectedPrefab], new Vector3(UnityEngine.Camera.main.transform.position.x, UnityEngine.Camera.main.transform.position.y, GC.getCurrentZLayer()), Quaternion.identity, setRandomColor: false, customSpawnState: false, setColor: true, eyesColor, bodyColor, hairColor, isPatient: false, selectedPrefab);
		}
		// Refreshes the pony selector, when one exists, so it includes the new pony.
		if (uiSelectPonyModule != null)
		{
			uiSelectPonyModule.updateModule();
		}
		base.gameObject.SetActive(value: false);
	}

	public void selectAnimal(int animalID)
	{
		selectedPrefab = animalID;
		for (int i = 0; i < animalButtons.Length; i++)
		{
			// The selected button gets selectedIcon and the others normalIcon; only the matching
			// preview object stays active.
			animalButtons[i].background.sprite = (i == selectedPrefab) ? selectedIcon : normalIcon;
		}
		for (int j = 0; j < animalsToRendering.Length; j++)
		{
			animalsToRendering[j].SetActive(j == selectedPrefab);
		}
		// Applies the stored colours to the newly chosen preview so it matches the last roll.
		if (animalPartsList[selectedPrefab].hairPart != null)
		{
			animalPartsList[selectedPrefab].hairPart.color = hairColor;
		}
		if (animalPartsList[selectedPrefab].bodyPart != null)
		{
			animalPartsList[selectedPrefab].bodyPart.color = bodyColor;
		}
		if (animalPartsList[selectedPrefab].eyesPart != null)
		{
			animalPartsList[selectedPrefab].eyesPart.color = eyesColor;
		}
	}

	private void Update()
	{
		// The confirm button shows only while bits are at least 1000; 999 bits hides it.
		confirmButton.SetActive(GC.bitsAmount >= 1000);
	}
}
/// <summary>
/// Shows the daily reward panel. Start fills the fixed labels from the locale table, and OnEnable
/// marks the current login day each time the panel opens.
/// </summary>
public class uiDailyReward : MonoBehaviour
{
	public Text[] textFields;

	public Image[] slots;

	public Sprite[] slotSpriteList;

	private void OnEnable()
	{
		localeLoader localeLoader = UnityEngine.Object.FindObjectOfType<localeLoader>();
		if (localeLoader != null)
		{
			// DailyShow keeps loginDays between 1 and 3, so loginDays - 1 is a slot index from 0
			// to 2.
			int loginDays = PlayerPrefs.GetInt("loginDays_0", 1);
			// Resets every slot to the normal sprite and its two labels, textFields[2 + i] and [6
			// + i], to white before one day is highlighted.
			for (int i = 0; i < slots.Length; i++)
			{
				slots[i].sprite = slotSpriteList[0];
				textFields[2 + i].color = new Color(1f, 1f, 1f, 1f);
				textFields[6 + i].color = new Color(1f, 1f, 1f, 1f);
			}
			// Highlights the current day. For loginDays 3, slot 2 and textFields 4 and 8 turn
			// black, and textFields 5 takes locale[78].
			slots[loginDays - 1].sprite = slotSpriteList[1];
			textFields[2 + loginDays - 1].color = new Color(0f, 0f, 0f, 1f);
			textFields[6 + loginDays - 1].color = new Color(0f, 0f, 0f, 1f);
			textFields[5].text = localeLoader.locale[76 + loginDays - 1];
		}
	}

	private void Start()
	{
		localeLoader localeLoader = UnityEngine.Object.FindObjectOfType<localeLoader>();
		if (localeLoader != null)
		{
			int loginDays = PlayerPrefs.GetInt("loginDays_0", 1);
			textFields[0].text = localeLoader.locale[85];
			textFields[1].text = localeLoader.locale[86];
			textFields[2].text = localeLoader.locale[87];
			textFields[3].text = localeLoader.locale[88];
			textFields[4].text = localeLoader.locale[89];
			// Uses the same formula as OnEnable, so field 5 shows the same day text after Start
			// runs.
			textFields[5].text = localeLoader.locale[76 + loginDays - 1];
			textFields[6].text = localeLoader.locale[76];
			textFields[7].text = localeLoader.locale[77];
			textFields[8].text = localeLoader.locale[78];
		}
	}
}
