/*
 * Routes a confirmation dialog's answer back to whoever opened it, keyed on instigator_name; only
 * "settings window" is handled, and either button reopens the instigator and destroys this dialog.
 */
using System;
using UnityEngine;

public class uiConfirmWindow : MonoBehaviour
{
	public GameObject instigator;

	public string instigator_name;

	private gameController gameController;

	private void Start()
	{
		gameController = UnityEngine.Object.FindObjectOfType<gameController>();
	}

	public void Confirm()
	{
		switch (instigator_name)
		{
		// Confirming wipes save data first, then asks any timeController present to rerun
		// GetInternetTime.
		case "settings window":
			gameController.ClearSaveData();
			instigator.SetActive(value: true);
			if (UnityEngine.Object.FindObjectOfType<timeController>() != null)
			{
				UnityEngine.Object.FindObjectOfType<timeController>().StartCoroutine("GetInternetTime");
			}
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		}
	}

	public void Cancel()
	{
		switch (instigator_name)
		{
		case "settings window":
			instigator.SetActive(value: true);
			UnityEngine.Object.Destroy(base.gameObject);
			break;
		}
	}
}
