/*
 * Handles a door that a dragged pony can use. It shows a circle when a qualifying dragged pony
 * enters, shows an outline and camera button during transitions, and hands the pony to the
 * doorTransitionController when startTransition is called.
 */
using UnityEngine;

public class doorController : MonoBehaviour
{
	/// <summary>
	/// With neither flag set any pony qualifies; isPatientOnly admits patients, isPetOnly admits
	/// non-patients, and with both set every pony qualifies.
	/// </summary>
	public bool isPatientOnly = false;
	public bool isPetOnly = false;
	public GameObject doorOutline;
	public GameObject doorCircle;
	public GameObject cameraTransitionButton;
	gameController GC;
	uiOverlapController UIOC;

	void Start()
	{
		GC = FindObjectOfType<gameController>();
		UIOC = FindObjectOfType<uiOverlapController>();
	}

	public void setTransitionState(bool isTransition, bool isCamera)
	{
		if (doorOutline != null)
		{
			// Indicators stay hidden while UIOC.checkModules reports true; with no
			// uiOverlapController in the scene they follow isTransition alone.
			doorOutline.SetActive(isTransition && (UIOC == null || (UIOC != null && !UIOC.checkModules())));
		}

		if (cameraTransitionButton != null)
		{
			cameraTransitionButton.SetActive(isCamera && isTransition && (UIOC == null || (UIOC != null && !UIOC.checkModules())));
		}
	}

	public void startTransition(ponyController PC)
	{
        if (GetComponent<mapButtonVolume>())
        {
            // Camera-only map buttons never start a pony transition.
            if (GetComponent<mapButtonVolume>().isCameraOnly)
            {
                return;
            }
        }

		if (UIOC == null || (UIOC != null && !UIOC.checkModules()))
		{
            if (!isPatientOnly && !isPetOnly || (isPatientOnly && PC.currentPonyState.isPatient || isPetOnly && !PC.currentPonyState.isPatient))
            {
				if (GetComponent<doorTransitionController>())
                {
				    GetComponent<doorTransitionController>().transitionStart(PC, string.Empty, false);
                }
            }
        }
	}

	void OnTriggerEnter2D(Collider2D collision)
	{
		// The ponyController lives two levels above the Player collider.
		if (collision.gameObject.tag == "Player" && GC.draggablePony == collision.gameObject && collision.transform.parent.parent.GetComponent<ponyController>() != null)
        {
			if (!isPatientOnly && !isPetOnly || (isPatientOnly && collision.transform.parent.parent.GetComponent<ponyController>().currentPonyState.isPatient || isPetOnly && !collision.transform.parent.parent.GetComponent<ponyController>().currentPonyState.isPatient))
            {
				if (doorCircle != null)
				{
					doorCircle.SetActive(true);
				}
            }
        }
	}

	void OnTriggerExit2D(Collider2D collision)
	{
		// Hides the circle for the dragged pony, or for any Player collider when nothing is being
		// dragged.
		if (collision.gameObject.tag == "Player" && GC.draggablePony == collision.gameObject || (collision.gameObject.tag == "Player" && GC.draggablePony == null))
		{
			if (collision.transform.parent.parent.GetComponent<ponyController>() != null)
			{
				if (!isPatientOnly && !isPetOnly || (isPatientOnly && collision.transform.parent.parent.GetComponent<ponyController>().currentPonyState.isPatient || isPetOnly && !collision.transform.parent.parent.GetComponent<ponyController>().currentPonyState.isPatient))
				{
					if (doorCircle != null)
					{
						doorCircle.SetActive(false);
					}
				}
			}
		}
	}

    void Update()
    {
        // Each frame, having no dragged pony hides the circle, and dragging one hides the camera
        // button.
        if (GC.draggablePony == null)
        {
			if (doorCircle != null)
			{
				doorCircle.SetActive(false);
			}
        }
        else
        {
            if (cameraTransitionButton != null)
            {
                cameraTransitionButton.SetActive(false);
            }
        }
    }
}
