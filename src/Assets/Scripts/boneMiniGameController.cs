/*
 * Runs a bone-assembly mini game on a UI panel, using the limb held in
 * operationRoomController.targetPart, which is looked up by scene search each time. On start it
 * shows a one-time tutorial, then picks four distinct chunk indices from 0 to 7. It hides those
 * pieces on the limb's bone sprite and shows matching UI chunk images in their place, recording
 * them in activeBoneList. The confirm button appears once activeBoneList is empty or the tutorial
 * panel is open. Clicking it tells the limb part the game has ended and destroys this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class boneMiniGameController : MonoBehaviour
{
	public GameObject[] boneChunkList;
	public List<GameObject> activeBoneList;
	/// <summary>
	/// One entry per limbID; each entry's chunks array is indexed by the same 0 to 7 values that
	/// pick the limb's bone children.
	/// </summary>
	public limbChunks[] boneSpriteList;
	public int[] boneIndexList;
	public GameObject confirmButton;
	private gameController GC;

	[System.Serializable]
	public struct limbChunks
	{
		public string name;
		public Sprite[] chunks;

		public Sprite getChunk(int index)
		{
			return chunks[index];
		}
	}

	public void disableAllChunks()
	{
		for (int i = 0; i < boneChunkList.Length; i++) {
			boneChunkList [i].SetActive (false);
		}
	}

	/// <summary>
	/// Draws from 0 to 7, since the int overload of Random.Range excludes 8, and redraws by
	/// recursion until the value is not already in idList, then inserts it at ID. ID must not
	/// exceed idList.Count; boneGenerator passes 0, 1, 2, 3 in order, so each insert appends.
	/// </summary>
	public void setRandomInt(List<int> idList, int ID)
	{
		int value = Random.Range (0, 8);
		if (checkForDublicates (value, idList)) 
		{
			setRandomInt (idList, ID);
		}
		else 
		{
			idList.Insert(ID, value);
		}
	}

	public bool checkForDublicates(int value, List<int> idList)
	{
		for (int i = 0; i < idList.Count; i++) 
		{
			if (value == idList [i])
			{
				return true;
			}
		}
		return false;
	}

	public void boneGenerator()
	{
		List<int> randomIDList = new List <int> (4);
		operationRoomController controller = FindObjectOfType<operationRoomController>();
		
		int chunkDirection = 1;
		
		if(controller == null){return;}
			
			
		if(controller.targetPart == null) {return;}

		disableAllChunks();
		activeBoneList.Clear ();

		// Child 0 of the bone object supplies the rotation and children 1 to 8 are the pieces, so
		// chunk index n hides child n+1. Odd limbIDs below 5 (that is 1 and 3) are mirrored by
		// negating the current x scale; limbs 0, 2, 4 and anything from 5 up are not.
		for (int i = 0; i < 4; i++) {
			setRandomInt (randomIDList, i);
			controller.targetPart.GetComponent<layingPonyPartController> ().boneObject.transform.GetChild (1 + randomIDList[i]).GetComponent<SpriteRenderer> ().enabled = false;
			boneChunkList [i].GetComponent<Image> ().sprite = boneSpriteList [controller.targetPart.GetComponent<layingPonyPartController> ().limbID].getChunk (randomIDList[i]);
			if (controller.targetPart.GetComponent<layingPonyPartController> ().limbID < 5 && controller.targetPart.GetComponent<layingPonyPartController> ().limbID % 2 == 1) 
			{chunkDirection = -1;}
			else {chunkDirection = 1;}
			// Sizes the chunk to its sprite's pixel rect, so differently sized pieces keep their
			// proportions.
			boneChunkList [i].GetComponent<RectTransform> ().sizeDelta = new Vector2 (boneChunkList [i].GetComponent<Image> ().sprite.rect.width, boneChunkList [i].GetComponent<Image> ().sprite.rect.height);
			boneChunkList [i].GetComponent<RectTransform> ().localScale = new Vector3 (boneChunkList [i].GetComponent<RectTransform> ().localScale.x * chunkDirection, boneChunkList [i].GetComponent<RectTransform> ().localScale.y, boneChunkList [i].GetComponent<RectTransform> ().localScale.z);
			boneChunkList [i].GetComponent<RectTransform> ().localRotation = controller.targetPart.GetComponent<layingPonyPartController> ().boneObject.transform.GetChild (0).transform.rotation;
			// The fragment keeps its chunk index, the same value that chose both the hidden child
			// and the sprite.
			boneChunkList [i].GetComponent<genericBoneFragment> ().boneIndex = randomIDList[i];
			boneChunkList [i].SetActive (true);
			activeBoneList.Insert (i, boneChunkList [i]);
		}
		confirmButton.SetActive (false);
	}
	
	// Use this for initialization
	void Start ()
	{
		this.GC = FindObjectOfType<gameController> ();
		operationRoomController controller = FindObjectOfType<operationRoomController>();
		// The tutorial opens only while the stored flag is 0; setting and saving 1 keeps it closed
		// on later runs.
		if (PlayerPrefs.GetInt ("tut" + "BoneGame" + "_showed", 0) == 0)
		{
			controller.boneGameTutorial.SetActive (true);
			PlayerPrefs.SetInt ("tut" + "BoneGame" + "_showed", 1);
			PlayerPrefs.Save ();
		}
		this.boneGenerator();
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Recomputed every frame: visible when no active chunks remain, or while the tutorial
		// object under the grandparent's third child is active.
		this.confirmButton.SetActive ((this.activeBoneList.Count == 0) || this.transform.parent.parent.GetChild (2).GetChild (0).gameObject.activeSelf);
	}

	public void confirmButtonClick()
	{
		operationRoomController controller = FindObjectOfType<operationRoomController>();
		if(controller == null){return;}
			
			
		if(controller.targetPart == null) {return;}
		this.GC.SAC.playButtonSound();
		// Ends the mini game on the limb part before this panel destroys itself.
		controller.targetPart.GetComponent<layingPonyPartController> ().boneGameEnd();
		Destroy(gameObject);
	}

	public void showTutorial()
	{
		this.transform.parent.parent.GetChild (2).GetChild (0).gameObject.SetActive(true);
	}
}
