/*
 * Picks a pony's location icon from its health stats. An unchecked pony, or a checked one with no
 * injuries, gets the checkup icon. A pony with any injury healed by "Operation" gets the operation
 * icon, and one with other injuries gets the procedure icon.
 */
using UnityEngine;

public class ponyCloudController : MonoBehaviour
{
    public SpriteRenderer locationIcon;
    public Sprite checkupIcon;
    public Sprite procedureIcon;
    public Sprite operationIcon;
    public ponyController PC;

    private void Update()
    {
        if (!this.PC.healthStats.isChecked)
        {
            this.locationIcon.sprite = this.checkupIcon;
            return;
        }
        if (this.PC.healthStats.injureList.Count > 0)
        {
            // The first injury with healingType "Operation" wins. If none is found, the procedure
            // icon is used.
            for (int i = 0; i < this.PC.healthStats.injureList.Count; i++)
            {
                ponyInjuresList.Injure injure = this.PC.healthStats.injureList[i];
                if (injure.profile.healingType == "Operation")
                {
                    this.locationIcon.sprite = this.operationIcon;
                    return;
                }
            }
            this.locationIcon.sprite = this.procedureIcon;
            return;
        }
        this.locationIcon.sprite = this.checkupIcon;
    }
}
