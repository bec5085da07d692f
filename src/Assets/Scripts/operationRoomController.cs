/*
 * Manages the operating room for the current patient, found through ponyTransition. It shows
 * operation buttons when the patient's injury list holds an injury healed by "Operation". It then
 * starts either a bone mini game on a limb or a pochka operation with a zoomed camera. Body parts
 * are looked up per animal type in animalParts, where bodyComponents 0 to 3 serve the bone game
 * and entry 4 the pochka operation. goBack writes the patient's return data to PlayerPrefs, fades
 * to the hospital map and destroys the transition object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class operationRoomController : MonoBehaviour
{
	private gameController GC;
	private ponyTransition PTC;
	
	public Button closeButton;
	public Button operationButton;
	public Button operationButtonS;
	
	private GameObject boneUI;
	public GameObject boneUIPrefab;
	
	private GameObject pochkaUI;
	public GameObject pochkaUIPrefab;

	public GameObject boneGameTutorial;
	public GameObject pochkaGameTutorial;
	
	public GameObject fadeOutPrefab;
	
	public bool isOperation;

	public GameObject targetPart;

	public List<Inventory.InventoryItem> itemsByCategory = new List<Inventory.InventoryItem>();
	public Vector3 pochkaCameraOffset = new Vector3 (0.99f, -8.7f, -30f);
	public float pochkaCameraSize = 7.42f;
	public float pochkaCameraDefaultSize = 39.98503f;

	/// <summary>
	/// Indexed by currentPonyState.animalType; hiddenLayer is shown only while no operation is
	/// running.
	/// </summary>
	[System.Serializable]
	public struct animalComponents
	{
		public GameObject[] bodyComponents;
		public GameObject[] pochkaList;
		public GameObject hiddenLayer;
	}

	public animalComponents[] animalParts;
	// Use this for initialization
	void Start ()
	{
		PTC = FindObjectOfType<ponyTransition>();
		GC = FindObjectOfType<gameController> ();
	}

	/// <summary>
	/// Type 0 returns bodyComponents[4]. Type 1 returns the first of limbs 0 to 3 that
	/// checkForOperation reports, or null when none does. Any other type returns null.
	/// </summary>
	public GameObject getOperationTarget(int operationType)
	{
		switch(operationType)
		{
			case 0: //pochka
				return animalParts[PTC.currentPonyState.animalType].bodyComponents[4];

			case 1: //bone
				if(PTC == null) {return null;}
				
				for (int i = 0; i < 4; i++) 
				{
					if(checkForOperation (i))
					{
						return animalParts[PTC.currentPonyState.animalType].bodyComponents[i];
					}
				}
				return null;
			
			default: 
				return null;
		}
	}

	public void startOperation()
	{
		GC.SAC.playButtonSound();
		// targetPart must be set before the bone UI is created, because that UI's Start reads it
		// back to build its chunks.
		this.targetPart = getOperationTarget(1);

		boneUI = Instantiate(boneUIPrefab, GameObject.Find("Canvas").transform, false);
		boneUI.transform.SetParent(GameObject.Find("Canvas").transform);
		boneUI.SetActive(true);

		targetPart.GetComponent<layingPonyPartController> ().boneGameStart();
	}

	public void startPochkaOperation()
	{
		GC.SAC.playButtonSound();
		this.targetPart = getOperationTarget (0);

		// Zooms the main orthographic camera onto the fixed pochka view.
		Camera.main.orthographicSize = pochkaCameraSize;
		Camera.main.transform.position = pochkaCameraOffset;

		targetPart.GetComponent<layingPonyPartController> ().meatObject.SetActive (true);

		// Every pochkaList entry is activated together with the sprites of its first two children.
		for (int i = 0; i < animalParts [PTC.currentPonyState.animalType].pochkaList.Length; i++) 
		{
			animalParts [PTC.currentPonyState.animalType].pochkaList [i].SetActive (true);
			animalParts [PTC.currentPonyState.animalType].pochkaList [i].transform.GetChild (0).GetComponent<SpriteRenderer> ().enabled = true;
			animalParts [PTC.currentPonyState.animalType].pochkaList [i].transform.GetChild (1).GetComponent<SpriteRenderer> ().enabled = true;
		}
		pochkaUI = Instantiate(pochkaUIPrefab, GameObject.Find("Canvas").gameObject.transform, false);
		pochkaUI.transform.SetParent(GameObject.Find("Canvas").gameObject.transform);
		pochkaUI.SetActive(true);
		targetPart.GetComponent<layingPonyPartController> ().isOperationMode = true;
	}

	public void goBack()
	{
		GC.SAC.playButtonSound();
		if(PTC != null)
		{
			PTC.SaveTransitionData();
		}
		GameObject fadeOut = Instantiate(fadeOutPrefab, GameObject.Find("Canvas").gameObject.transform, false);
		fadeOut.GetComponent<FadeOutController>().setSceneName("TestMapHospital");
		// Keys carry the patient's idValue, so each patient keeps its own flag and its own
		// recorded scene name.
		PlayerPrefs.SetInt("ponyDSPEnabled" + PTC.currentPonyState.idValue, 1);
		PlayerPrefs.SetString("ponyDestinationDSP" + PTC.currentPonyState.idValue, SceneManager.GetActiveScene().name);
		PlayerPrefs.Save ();
		Destroy(PTC.gameObject);
	}

	/// <summary>
	/// True when any injury with healingType "Operation" has a profile.limbID equal to limbID.
	/// </summary>
	private bool checkForOperation(int limbID)
	{
		for (int i = 0; i < PTC.healthStatsComponent.injureList.Count; i++) 
		{
			var checkingInjure = PTC.healthStatsComponent.injureList [i];
			if (checkingInjure.profile.healingType == "Operation") 
			{
				if (checkingInjure.profile.limbID == limbID) 
				{
					return true;
				}
			}
		}
		return false;
	}

	public void removeOperationEntry(int limbID)
	{
		for (int i = 0; i < PTC.healthStatsComponent.injureList.Count; i++) 
		{
			var checkingInjure = PTC.healthStatsComponent.injureList [i];
			if (checkingInjure.profile.healingType == "Operation") 
			{
				if (checkingInjure.profile.limbID == limbID) 
				{
					Debug.Log ("Removed: " + PTC.healthStatsComponent.injureList [i].name);
					// After a removal, i-- makes the loop re-check the slot the next entry slid
					// into, so consecutive matches all go: with [op limb 2, op limb 2, other] both
					// first entries are removed. The health state is saved after each removal.
					PTC.healthStatsComponent.injureList.Remove (PTC.healthStatsComponent.injureList[i]);
					PTC.healthStatsComponent.savePonyHealthState (PTC.currentPonyState.idValue);
					i--;
				}
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if(this.isOperation)
		{
			closeButton.gameObject.SetActive(false);
			operationButton.gameObject.SetActive(false);
			operationButtonS.gameObject.SetActive(false);
		}
		else 
		{
			closeButton.gameObject.SetActive(true);
			operationButton.gameObject.SetActive(false);
			operationButtonS.gameObject.SetActive(false);

			// The buttons are reset each frame and rebuilt from the injury list. operationButton
			// is switched on by any match other than index 4 and is not switched off by a later
			// match. operationButtonS takes the result of the last match: injuries on limbs 2 and
			// 4 show both buttons, while one only on 4 shows just operationButtonS.
			for(int i = 0; i < this.animalParts[PTC.currentPonyState.animalType].bodyComponents.Length; i++)
			{
				if(checkForOperation (i))
				{
					if(!operationButton.gameObject.activeSelf)
					{
						operationButton.gameObject.SetActive(i != 4);
					}
					operationButtonS.gameObject.SetActive(i == 4);
				}
			}
		}
		if(this.animalParts[PTC.currentPonyState.animalType].hiddenLayer != null)
		{
			this.animalParts[PTC.currentPonyState.animalType].hiddenLayer.SetActive(!this.isOperation);
		}
	}
}
