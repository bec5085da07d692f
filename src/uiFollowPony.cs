/*
 * Runs the panel shown while the player follows one pony, PC. Opening hides a set of objects and
 * sets PC.isFollowMode; closing restores those objects, clears the follow flags and resets the
 * pony's sorting offset. Update shows the pony's stats every frame, and the stats button builds
 * injury and cure lists for the health window. Other buttons hand PC to the hat, cloth and glasses
 * windows held by uiController, or save the ponies and start a fade to the custom screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class uiFollowPony : MonoBehaviour
{
	public ponyController PC;

	public Text healthValueText;

	public Text foodValueText;

	public Text waterValueText;

	public Text sleepValueText;

	public Text toiletValueText;

	public Text moodValueText;

	public GameObject background;

	public GameObject healthStatsWindow;

	public GameObject[] hiddenObjects;

	/// <summary>
	/// Active states of hiddenObjects recorded on open and read back by index on close.
	/// </summary>
	public List<bool> hiddenObjectsActiveFlags;

	public Text[] injureLabelList;

	public Text[] cureLabelList;

	public Image[] injureIconList;

	public Image[] cureIconList;

	/// <summary>
	/// CNL and CAL are parallel lists filled by getCuresList: a cure name and the amount still
	/// needed.
	/// </summary>
	public List<string> CNL;

	public List<int> CAL;

	public GameObject ponyTransitionPrefab;

	public GameObject fadeOutPrefab;

	private gameController GC;

	/// <summary>
	/// Keeps the Operation label to a single appearance per opening; it is reset only in OnEnable.
	/// </summary>
	private bool isOperationShowed;

	private void OnEnable()
	{
		// Without a pony the panel closes itself at once; if GC was never found, OnDisable then
		// returns early.
		if (PC == null)
		{
			base.gameObject.SetActive(value: false);
			return;
		}
		GC = UnityEngine.Object.FindObjectOfType<gameController>();
		PC.isFollowMode = true;
		isOperationShowed = false;
		hiddenObjectsActiveFlags.Clear();
		// Each object's state is recorded before it is hidden, so OnDisable re-shows only what was
		// visible.
		for (int i = 0; i < hiddenObjects.Length; i++)
		{
			hiddenObjectsActiveFlags.Add(hiddenObjects[i].activeSelf);
			hiddenObjects[i].SetActive(value: false);
		}
	}

	private void OnDisable()
	{
		if (GC == null)
		{
			return;
		}
		if (PC == null)
		{
			base.gameObject.SetActive(value: false);
			return;
		}
		GC.isPonyFollow = false;
		PC.isFollowMode = false;
		// Sets the sorting offset to idValue * 100; pony id 3, for example, gets 300.
		PC.transform.GetChild(0).GetComponent<ponySortingController>().setOffsetSorting(PC.currentPonyState.idValue * 100);
		for (int i = 0; i < hiddenObjects.Length; i++)
		{
			hiddenObjects[i].SetActive(hiddenObjectsActiveFlags[i]);
		}
	}

	public void updateInjureList()
	{
		if (PC == null)
		{
			return;
		}
		// Every label and icon is hidden first, then one is shown per injury, so the label arrays
		// need at least as many entries as injureList.
		for (int i = 0; i < injureLabelList.Length; i++)
		{
			injureLabelList[i].gameObject.SetActive(value: false);
			injureIconList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < PC.healthStats.injureList.Count; j++)
		{
			injureLabelList[j].text = GC.locales.getLocalizatedString(PC.healthStats.injureList[j].name);
			injureLabelList[j].gameObject.SetActive(value: true);
			injureIconList[j].gameObject.SetActive(value: true);
		}
	}

	public void updateCureList()
	{
		getCuresList(ref CNL, ref CAL);
	}

	private void getCuresList(ref List<string> cureNameList, ref List<int> cureAmountList)
	{
		cureNameList.Clear();
		cureAmountList.Clear();
		if (PC == null || PC.healthStats == null)
		{
			cureNameList.Clear();
			cureAmountList.Clear();
			return;
		}
		// Merges injuries by cure name. Each injury adds its profile cureAmount, minus
		// getCureAmount for that name when that value is not -1. Two injuries needing cure X at 3
		// each, with getCureAmount returning 1, give 2 and then 4.
		for (int i = 0; i < PC.healthStats.injureList.Count; i++)
		{
			if (cureNameList.Contains(PC.healthStats.injureList[i].profile.cureName))
			{
				int index = cureNameList.IndexOf(PC.healthStats.injureList[i].profile.cureName);
				cureAmountList[index] += PC.healthStats.injureList[i].profile.cureAmount;
				if (PC.healthStats.getCureAmount(PC.healthStats.injureList[i].profile.cureName) != -1)
				{
					cureAmountList[index] -= PC.healthStats.getCureAmount(PC.healthStats.injureList[i].profile.cureName);
				}
				continue;
			}
			int amount = PC.healthStats.injureList[i].profile.cureAmount;
			if (PC.healthStats.getCureAmount(PC.healthStats.injureList[i].profile.cureName) != -1)
			{
				amount -= PC.healthStats.getCureAmount(PC.healthStats.injureList[i].profile.cureName);
			}
			cureNameList.Add(PC.healthStats.injureList[i].profile.cureName);
			cureAmountList.Add(amount);
		}
		// The display is rebuilt from the CNL and CAL fields, which are the lists updateCureList
		// passes in.
		setCureData();
	}

	private void setCureData()
	{
		if (GC == null)
		{
			GC = UnityEngine.Object.FindObjectOfType<gameController>();
		}
		for (int i = 0; i < cureLabelList.Length; i++)
		{
			cureLabelList[i].gameObject.SetActive(value: false);
			cureIconList[i].gameObject.SetActive(value: false);
		}
		for (int j = 0; j < CNL.Count; j++)
		{
			// Entries with an amount of 0 become a single Operation entry; later zero entries
			// leave their slots hidden.
			if (CAL[j] != 0)
			{
				cureLabelList[j].text = $"{GC.locales.getLocalizatedString(CNL[j])} x{CAL[j]}";
				cureLabelList[j].gameObject.SetActive(value: true);
				cureIconList[j].gameObject.SetActive(value: true);
			}
			else if (!isOperationShowed)
			{
				cureLabelList[j].text = GC.locales.getLocalizatedString("Operation");
				cureLabelList[j].gameObject.SetActive(value: true);
				cureIconList[j].gameObject.SetActive(value: true);
				isOperationShowed = true;
			}
		}
	}

	public void hatPressed()
	{
		uiController uiController = UnityEngine.Object.FindObjectOfType<uiController>();
		// Each picker receives this panel's pony before it opens, so the picker edits that pony.
		uiController.hatSelectionWindow.GetComponent<uiHatSelectionWindow>().PC = PC;
		uiController.hatSelectionWindow.SetActive(value: true);
	}

	public void clothPressed()
	{
		uiController uiController = UnityEngine.Object.FindObjectOfType<uiController>();
		uiController.clothSelectionWindow.GetComponent<uiClothSelectionWindow>().PC = PC;
		uiController.clothSelectionWindow.SetActive(value: true);
	}

	public void glassesPressed()
	{
		uiController uiController = UnityEngine.Object.FindObjectOfType<uiController>();
		uiController.glassesSelectionWindow.GetComponent<uiGlassSelectionWindow>().PC = PC;
		uiController.glassesSelectionWindow.SetActive(value: true);
	}

	public void statsPressed()
	{
		if (PC == null)
		{
			return;
		}
		updateInjureList();
		updateCureList();
		healthStatsWindow.SetActive(value: true);
	}

	public void closePressed()
	{
		cameraController cameraController = UnityEngine.Object.FindObjectOfType<cameraController>();
		uiController uiController = UnityEngine.Object.FindObjectOfType<uiController>();
		// Camera tracking stops before the panel closes, and deactivating the panel runs OnDisable
		// to restore the hidden objects.
		cameraController.customFollowMode = false;
		cameraController.customTarget = null;
		uiController.followPonyBackground.SetActive(value: false);
		base.gameObject.SetActive(value: false);
	}

	public void closeDiagnosisPressed()
	{
		// Reactivates every child of this panel, closes the health window and then deactivates the
		// panel, which runs OnDisable.
		for (int i = 0; i < base.transform.childCount; i++)
		{
			base.transform.GetChild(i).gameObject.SetActive(value: true);
		}
		healthStatsWindow.SetActive(value: false);
		base.gameObject.SetActive(value: false);
	}

	public void customPressed()
	{
		if (PC != null)
		{
			// Stores the scene name in GC.lastLivingRoom, hands PC to a new transition object and
			// saves the ponies before the fade-out is created under the canvas with the target
			// scene name.
			GC.lastLivingRoom = SceneManager.GetActiveScene().name;
			GC.SAC.playButtonSound();
			GameObject transitionObject = UnityEngine.Object.Instantiate(ponyTransitionPrefab, Vector3.zero, Quaternion.identity);
			transitionObject.GetComponent<ponyTransition>().transferData(PC);
			GC.SavePonies();
			GameObject fadeOutObject = UnityEngine.Object.Instantiate(fadeOutPrefab, UnityEngine.Object.FindObjectOfType<Canvas>().gameObject.transform, worldPositionStays: false);
			fadeOutObject.GetComponent<FadeOutController>().setSceneName("Construction_CustomScreen");
		}
	}

	private void Update()
	{
		if (PC != null)
		{
			// Stats are shown on a tenth scale rounded up, so 87 shows as 9 and 1 shows as 1.
			healthValueText.text = $"{Mathf.CeilToInt(PC.currentPonyState.hpValue / 10f)}";
			foodValueText.text = $"{Mathf.CeilToInt(PC.currentPonyState.foodValue / 10f)}";
			waterValueText.text = $"{Mathf.CeilToInt(PC.currentPonyState.waterValue / 10f)}";
			sleepValueText.text = $"{Mathf.CeilToInt(PC.currentPonyState.sleepValue / 10f)}";
			toiletValueText.text = $"{Mathf.CeilToInt(PC.currentPonyState.toiletValue / 10f)}";
			moodValueText.text = $"{Mathf.CeilToInt(PC.currentPonyState.moodValue / 10f)}";
		}
	}
}
