/*
 * Lets a pony eat a Food or Medicine item in timed bites. While a Mouth-tagged collider stays on
 * the item, each elapsed eventTimer fires one bite that notifies the pony's controller, spawns an
 * optional particle effect and shows the next sprite frame. After the last bite the item stops a
 * sound through the game controller and destroys itself. Enter sets collisionStartTime, stay
 * measures from it and exit clears it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GenericItem : MonoBehaviour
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
	public int iterations = 1;
	public int curIteration = 0;
	bool isEventFired = false;

	float collisionStartTime = 0f;

	gameController gameController;

	void Start()
	{
		gameController = FindObjectOfType<gameController>();

		// With frames set, one bite is taken per frame; otherwise iterations keeps its inspector
		// value.
		if (frames.Length > 0)
		{
			iterations = frames.Length;
			transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = frames[0];
		}

		// Only TestMapStreet places items at depth 0; every other scene puts them at z 10.3.
		if (SceneManager.GetActiveScene().name == "TestMapStreet")
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, 0);
		}
		else
		{
			transform.position = new Vector3(transform.position.x, transform.position.y, 10.3f);
		}
	}

	public void TriggerStart(Collider2D collision)
	{
		if (collision.gameObject.tag == "Mouth")
		{
			Debug.Log(string.Format("[{0}]: Collision started.", name));

			if (itemType == itemTypes.Food || itemType == itemTypes.Medicine)
			{
				// Backdating the start makes the first bite come about 0.1 s after contact: at
				// Time.time 20 with eventTimer 3 the start becomes 17.1, and TriggerStay fires
				// once time reaches 20.1.
				collisionStartTime = Time.time - eventTimer + 0.1f;
			}
		}
	}

	/// <summary>
	/// Unlike the collider overload, this one skips the tag check and waits the full eventTimer
	/// before the first bite.
	/// </summary>
	public void TriggerStart()
	{
		Debug.Log(string.Format("[{0}]: Collision started.", name));

		if (itemType == itemTypes.Food || itemType == itemTypes.Medicine)
		{
			collisionStartTime = Time.time;
		}
	}

	public void TriggerStay(Collider2D collision)
	{
		if (itemType == itemTypes.Food || itemType == itemTypes.Medicine)
		{
			if (collision.gameObject.tag == "Mouth")
			{
				float time = Time.time - collisionStartTime;
				// The ponyController sits six transform levels above the Mouth collider, so that
				// hierarchy depth must hold; no bite fires while that pony is already eating.
				if (time >= eventTimer && !isEventFired && !collision.gameObject.transform.parent.parent.parent.parent.parent.parent.GetComponent<ponyController>().isEating)
				{
					Debug.Log(string.Format("[{0}]: Object Event Fired.", name));

					if (destroyParticleSystem != null)
					{    
						Instantiate(destroyParticleSystem, transform.position, destroyParticleSystem.transform.rotation);
					}

					if (itemType == itemTypes.Food)
					{
						collision.gameObject.transform.parent.parent.parent.parent.parent.parent.GetComponent<ponyController>().eventTrigger("EAT", 25, string.Empty);
						collision.gameObject.transform.parent.parent.parent.parent.parent.parent.GetComponent<ponyController>().startEatingState();
					}
					else if (itemType == itemTypes.Medicine)
					{
						collision.gameObject.transform.parent.parent.parent.parent.parent.parent.GetComponent<ponyController>().eventTrigger("EAT_CURE", 10, this.name);
						collision.gameObject.transform.parent.parent.parent.parent.parent.parent.GetComponent<ponyController>().startEatingState();
					}

					curIteration++;

					// Restarting the timer spaces later bites a full eventTimer apart, for example
					// about 20.1, 23.1 and 26.1 for three frames.
					collisionStartTime = Time.time;

					if (curIteration >= iterations)
					{
						isEventFired = true;

						gameController.SAC.StopSound();
						Destroy(gameObject);
					}
					else
					{
						transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = frames[curIteration];
					}
				}
			}
		}
	}

	/// <summary>
	/// This overload takes a ponyController directly and has no Mouth tag or isEating check; here
	/// Food only raises the EAT event.
	/// </summary>
	public void TriggerStay(ponyController PC)
	{
		if (itemType == itemTypes.Food || itemType == itemTypes.Medicine)
		{
			{
				float time = Time.time - collisionStartTime;
				if (time >= eventTimer && !isEventFired)
				{
					Debug.Log(string.Format("[{0}]: Object Event Fired.", name));

					if (destroyParticleSystem != null)
					{
						Instantiate(destroyParticleSystem, transform.position, transform.rotation);
					}

					if (itemType == itemTypes.Food)
					{
						PC.eventTrigger("EAT", 25, string.Empty);
					}
					else if (itemType == itemTypes.Medicine)
					{
						
					}

					curIteration++;

					collisionStartTime = Time.time;

					if (curIteration >= iterations)
					{
						isEventFired = true;
						Destroy(gameObject);
					}
					else
					{
						transform.Find("Sprite").GetComponent<SpriteRenderer>().sprite = frames[curIteration];
					}
				}
			}
		}
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		Debug.Log("Collision: " + collision.gameObject.tag);
		TriggerStart(collision);
	}

	void OnTriggerStay2D(Collider2D collision)
	{
		TriggerStay(collision);
	}

	void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.gameObject.tag == "Mouth")
		{
			Debug.Log(string.Format("[{0}]: Collision ended.", name));

			if (itemType == itemTypes.Food || itemType == itemTypes.Medicine)
			{
				// Zero marks that no contact is in progress; the next OnTriggerEnter2D sets a
				// fresh start before stay steps count again.
				collisionStartTime = 0f;
			}
		}
	}
}
