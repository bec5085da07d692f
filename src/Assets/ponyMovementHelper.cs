/*
 * Points an arrow from the pony toward the bed it should go to, but only in the TestMapHospital
 * scene; in any other scene the arrow is hidden. While no target is set, getCurrentTarget picks a
 * bed by name from the pony's health stats. Update then turns arrowObject about z to face that bed
 * every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ponyMovementHelper : MonoBehaviour
{
    public GameObject arrowObject;
    public GameObject targetObject;

    public string[] bedObjects;
    Vector3 arrowRotation;
    public ponyController PC;

    bool isActive = true;
    public void setActive(bool active)
    {
        if (SceneManager.GetActiveScene().name != "TestMapHospital")
        {
            arrowObject.SetActive(false);
            return;
        }
        arrowObject.SetActive(active);
        isActive = active;
    }
    void getCurrentTarget()
    {
        if (SceneManager.GetActiveScene().name != "TestMapHospital")
        {
            return; 
        }
            // Unchecked ponies go to bedObjects[0]. Checked ponies with any Operation injury go to
            // bedObjects[2], those with other injuries go to bedObjects[1], and those with none go
            // back to bedObjects[0]. This means bedObjects needs at least three names.
            if (PC.healthStats.isChecked == false)
        {
            targetObject = GameObject.Find(bedObjects[0]);
        }
        else
        {
            if (PC.healthStats.injureList.Count > 0)
            {
                for (int i = 0; i < PC.healthStats.injureList.Count; i++)
                {
                    ponyInjuresList.Injure currentInjure = PC.healthStats.injureList[i];
                    if (currentInjure.profile.healingType == "Operation")
                    {
                        targetObject = GameObject.Find(bedObjects[2]);
                        return;
                    }
                }
                targetObject = GameObject.Find(bedObjects[1]);
            }
            else
            {
                targetObject = GameObject.Find(bedObjects[0]);
            }
        }
    }

    public void setArrowOnTarget(bool isActive)
    {
        if (SceneManager.GetActiveScene().name != "TestMapHospital")
        { return; }
        GameObject arrow = targetObject.transform.Find("World Arrow").gameObject;
        GameObject arrowUI = targetObject.transform.Find("Arrow Icon").gameObject;
        if (arrow != null)
        {
            arrow.SetActive(isActive);
            arrowUI.SetActive(isActive);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().name != "TestMapHospital")
        {
            arrowObject.SetActive(false);
            return;
        }
        // The target is looked up only while it is null, so a found bed is kept even if the health
        // stats change, and a bed that is not found is searched for again each frame.
        if (targetObject == null && isActive)
        {
            getCurrentTarget();
        }
        if (targetObject != null && isActive)
        {
            Vector3 diff = targetObject.transform.position - arrowObject.transform.position;
            diff.Normalize();
            // Atan2 gives the angle from +x; for example, a target straight above gives 90
            // degrees.
            float rot_z = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            arrowObject.transform.rotation = Quaternion.Euler(0f, 0f, rot_z);
        }
    }
}
