/*
 * A seat, toilet, bed or barbershop point. A pony being picked up claims it by overlapping, and
 * once usedBy is set, each frame refills that pony's toilet or sleep value. Buttons open room
 * customizing or send the pony through the parent's door transition.
 */
using UnityEngine;

public class sitPointController : MonoBehaviour
{
    public GameObject[] actionButtons;
    public GameObject usedBy;
    public bool isPatientOnly;
    public bool isToilet;
    public bool isBed;
    public bool isBarbershop;
    public bool isLeftSide;
    public GameObject mainGUILayer;
    public GameObject customGUILayer;
    public GameObject ponyTransitionPrefab;
    
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Sit Point Collider")
        {
            ponyAI AIController = collision.transform.parent.parent.parent.GetComponent<ponyAI>();
            // The ponyAI sits three levels above the Sit Point Collider; only a pony in the
            // Picking state is offered this point.
            if (AIController.currentAIState != ponyAI.AIStateList.Picking)
			{
				return;
            }

            AIController.PC.sitPoint = gameObject;
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Sit Point Collider")
        {
            ponyController PC = collision.transform.parent.parent.parent.GetComponent<ponyController>();
            // Clears the pony's sitPoint, which may be a different point, only while that point
            // has no usedBy.
            if (PC.sitPoint != null && PC.sitPoint.GetComponent<sitPointController>().usedBy == null)
            {
                PC.sitPoint = null;
            }
        }
    }

    public void colorButtonPressed()
    {
        if (usedBy != null)
        {
            cameraController CC = FindObjectOfType<cameraController>();
            if (CC != null)
            {
                CC.isLocked = true;
            }
            mainGUILayer.SetActive(false);
            customGUILayer.SetActive(true);
            // The pony is read two levels above usedBy, and the camera is locked before the custom
            // layer opens.
            customGUILayer.GetComponent<customRoomController>().init(usedBy.transform.parent.parent.GetComponent<ponyController>(), isLeftSide);
        }
    }

    public void bedButtonPressed()
    {
        if (usedBy != null)
        {
            ponyController PC = usedBy.transform.parent.parent.GetComponent<ponyController>();
            PC.isSitDown = false;
            GameObject transitionObject = Instantiate(ponyTransitionPrefab, Vector3.zero, Quaternion.identity);
            // The transition object receives the pony's data before the parent's
            // doorTransitionController starts.
            transitionObject.GetComponent<ponyTransition>().transferData(PC);
            transform.parent.GetComponent<doorTransitionController>().transitionStart(PC, string.Empty, true);
        }
    }

	void Update()
    {
        if (usedBy == null)
        {
            return;
        }

        if (isToilet && usedBy.transform.parent.parent.GetComponent<ponyController>() != null)
        {
            // The toilet refills at 150 per second, capped at 100, so a value of 40 reaches 100 in
            // 0.4 s; isOnToilet is set again every frame.
            usedBy.transform.parent.parent.GetComponent<ponyController>().currentPonyState.toiletValue = Mathf.Min(100f, usedBy.transform.parent.parent.GetComponent<ponyController>().currentPonyState.toiletValue + 150f * Time.deltaTime);
            usedBy.transform.parent.parent.GetComponent<ponyController>().isOnToilet = true;
        }

        if (isBed && usedBy.transform.parent.parent.GetComponent<ponyController>() != null)
        {
            // Sleep refills at 15 per second, so a value of 40 reaches the 100 cap in 4 s.
            usedBy.transform.parent.parent.GetComponent<ponyController>().currentPonyState.sleepValue = Mathf.Min(100f, usedBy.transform.parent.parent.GetComponent<ponyController>().currentPonyState.sleepValue + 15f * Time.deltaTime);
        }

        if (isBarbershop)
        {
            
        }
    }
}
