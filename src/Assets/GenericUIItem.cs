/*
 * A Food or Medicine item that follows the cursor and is fed to a laying pony. Each physics step
 * in which it touches a Mouth collider whose pony is not eating counts as one bite, with no timer.
 * The last bite clears GC.uiObjectHandler, stops a sound and destroys the item.
 */
using UnityEngine;

public class GenericUIItem : MonoBehaviour
{
	public enum itemTypes
	{
		None,
		Food,
		Toy,
		Bottle,
		Medicine
	}

	public string name;
	public itemTypes itemType;
	public Sprite[] frames;
	public GameObject destroyParticleSystem;
	public float eventTimer = 3f;
	public float scale = 1f;
	public bool isDebug = false;
	int iterations = 1;
	int curIteration = 0;
	bool isEventFired = false;

	gameController GC;

	void Start()
	{
		GC = FindObjectOfType<gameController>();

		if (frames.Length > 0)
		{
			iterations = frames.Length;
			transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = frames[0];
		}
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
	}

	void OnTriggerStay2D(Collider2D collision)
	{
		if (itemType == itemTypes.Food || itemType == itemTypes.Medicine)
		{
			// The layingPonyController is taken from the third ancestor of the Mouth collider.
			if (collision.gameObject.tag == "Mouth" && !isEventFired && !collision.gameObject.transform.parent.parent.parent.GetComponent<layingPonyController>().isEating)
			{
				if (destroyParticleSystem != null)
				{
					GameObject particle = Instantiate(destroyParticleSystem, transform.position, destroyParticleSystem.transform.rotation);
					// The spawned effect's first child is enlarged tenfold, so the prefab needs at
					// least one child.
					particle.transform.GetChild(0).localScale = new Vector3(10f, 10f, 10f);
				}

				if (itemType == itemTypes.Food)
				{
					collision.gameObject.transform.parent.parent.parent.GetComponent<layingPonyController>().eventTrigger("EAT", 10, string.Empty);
					collision.gameObject.transform.parent.parent.parent.GetComponent<layingPonyController>().startEatingState();
				}
				else if (itemType == itemTypes.Medicine)
				{
					collision.gameObject.transform.parent.parent.parent.GetComponent<layingPonyController>().eventTrigger("EAT_CURE", 10, this.name);
					collision.gameObject.transform.parent.parent.parent.GetComponent<layingPonyController>().startEatingState();
				}

				curIteration++;
				if (curIteration >= iterations)
				{
					isEventFired = true;
					GC.uiObjectHandler = false;
					GC.SAC.StopSound();
					Destroy(gameObject);
				}
				else
				{
					transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = frames[curIteration];
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D collision)
	{
		
	}

	void Update()
	{
		// Outside debug mode the item follows the mouse each frame, with z flattened to 0 so it
		// lies in the 2D plane.
		if (!isDebug)
		{
			Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);

			cursorPosition.z = 0;
			transform.position = cursorPosition;
		}
	}
}
