/*
 * Builds, on Start, a fixed table of eight injury definitions and keeps its object alive across
 * scene loads. Each entry pairs a name with a healing profile: either a named cure with the dose
 * count it needs, or an operation on a numbered limb. Lookups run both ways between entries and
 * table indices, and ponyHealthStats stores injuries as these indices in PlayerPrefs, so
 * reordering entries changes what saved ponies load.
 */
using UnityEngine;

public class ponyInjuresList : MonoBehaviour
{
    [System.Serializable]
    public struct BodyModificationRules
    {
        public bool modifyBodyColor;
        public bool damagedHead;
        public bool damagedBody;
        public bool damagedLHand;
        public bool damagedRHand;
        public bool damagedLFoot;
        public bool damagedRFoot;
        public short damageState;
        /// <summary>
        /// Resets every flag to false and damageState to -1; each table entry calls it, so no entry
        /// built in Start alters the body.
        /// </summary>
        public void Init()
        {
            modifyBodyColor = false;
            damagedHead = false;
            damagedBody = false;
            damagedLHand = false;
            damagedRHand = false;
            damagedLFoot = false;
            damagedRFoot = false;
            damageState = -1;
        }
    }

    [System.Serializable]
    public struct Injure
    {
        public string name;
        public InjureProfile profile;
        public BodyModificationRules BMR;
    }

    [System.Serializable]
    public struct InjureProfile
    {
        public string injureType;
        public string healingType;
        //Cure
        public string cureName;
        public int cureAmount;
        public string cureType;
        //Operations
        public int limbID;
    }

    /// <summary>
    /// Start replaces any existing value with a new eight-entry array.
    /// </summary>
    public Injure[] InjureList;

    // Use this for initialization
    void Start()
    {
        //Init injure lists
        InjureList = new Injure[8];
        //Init cold
        InjureList[0].name = "Cold";
        InjureList[0].profile.injureType = "Virus";
        InjureList[0].profile.healingType = "Cure";
        InjureList[0].profile.cureName = "Antibiotic";
        // cureAmount is the dose count ponyHealthStats.updateInjures requires, compared for exact
        // equality with a held cure's amount.
        InjureList[0].profile.cureAmount = 6;
        InjureList[0].profile.cureType = "Pills";
        InjureList[0].BMR = new BodyModificationRules();
        InjureList[0].BMR.Init();
        //Init headache
        InjureList[1].name = "Headache";
        InjureList[1].profile.injureType = "Virus";
        InjureList[1].profile.healingType = "Cure";
        InjureList[1].profile.cureName = "Aspirin";
        InjureList[1].profile.cureAmount = 4;
        InjureList[1].profile.cureType = "Pills";
        InjureList[1].BMR = new BodyModificationRules();
        InjureList[1].BMR.Init();
        //Init prostration
        InjureList[2].name = "Prostration";
        InjureList[2].profile.injureType = "Virus";
        InjureList[2].profile.healingType = "Cure";
        InjureList[2].profile.cureName = "Belkozin";
        InjureList[2].profile.cureAmount = 4;
        InjureList[2].profile.cureType = "Pills";
        InjureList[2].BMR = new BodyModificationRules();
        InjureList[2].BMR.Init();
        //Init broken_lhand
        InjureList[3].name = "Broken Hand";
        InjureList[3].profile.injureType = "Physical";
        InjureList[3].profile.healingType = "Operation";
        InjureList[3].profile.limbID = 0;
        InjureList[3].BMR = new BodyModificationRules();
        InjureList[3].BMR.Init();
        //Init broken_rhand
        InjureList[4].name = "Broken Hand";
        InjureList[4].profile.injureType = "Physical";
        InjureList[4].profile.healingType = "Operation";
        InjureList[4].profile.limbID = 1;
        InjureList[4].BMR = new BodyModificationRules();
        InjureList[4].BMR.Init();
        //Init broken_lfoot
        InjureList[5].name = "Broken Leg";
        InjureList[5].profile.injureType = "Physical";
        InjureList[5].profile.healingType = "Operation";
        InjureList[5].profile.limbID = 2;
        InjureList[5].BMR = new BodyModificationRules();
        InjureList[5].BMR.Init();
        //Init broken_rfoot
        InjureList[6].name = "Broken Leg";
        InjureList[6].profile.injureType = "Physical";
        InjureList[6].profile.healingType = "Operation";
        InjureList[6].profile.limbID = 3;
        InjureList[6].BMR = new BodyModificationRules();
        InjureList[6].BMR.Init();
        //Init damaged_kidney
        InjureList[7].name = "Damaged Kidney";
        InjureList[7].profile.injureType = "Physical";
        InjureList[7].profile.healingType = "Operation";
        InjureList[7].profile.limbID = 4;
        InjureList[7].BMR = new BodyModificationRules();
        InjureList[7].BMR.Init();
        // Keeps the table object when scenes change, so stored indices stay resolvable in later
        // scenes.
        DontDestroyOnLoad(gameObject);
    }
    //For Procedure Room
    public void GetInjureData(string injureName, out int injureIndex, out string cureName, out int cureAmount)
    {
        // Returns the first Cure entry with this name; on no match the outs are an empty name, 0
        // doses and index -1.
        for (int a = 0; a < InjureList.Length; a++)
        {
            if (InjureList[a].name == injureName && InjureList[a].profile.healingType == "Cure")
            {
                cureName = InjureList[a].profile.cureName;
                cureAmount = InjureList[a].profile.cureAmount;
                injureIndex = a;
                return;
            }
        }
        cureName = string.Empty;
        cureAmount = 0;
        injureIndex = -1;
    }
    //For Operation room
    public void GetInjureData(string injureName, out int injureIndex, int limbID)
    {
        // Name and limb must both match among Operation entries; e.g. "Broken Leg" with limb 3
        // yields 6, while limb 0 yields -1.
        for (int a = 0; a < InjureList.Length; a++)
        {
            if (InjureList[a].name == injureName && InjureList[a].profile.healingType == "Operation" && InjureList[a].profile.limbID == limbID)
            {
                injureIndex = a;
                return;
            }
        }
        injureIndex = -1;
    }
    public Injure GetInjureByID(int ID)
    {
        // ID must lie within the table (0 to 7 after Start); Injure is a struct, so the caller
        // gets a copy.
        return InjureList[ID];
    }
    /// <summary>
    /// Physical injuries match on name and limbID, others on name alone; e.g. "Broken Hand" with
    /// limb 1 passes index 3 (limb 0) and returns 4. Returns -1 when nothing matches.
    /// </summary>
    public int GetIDByInjure(Injure injure)
    {
        for (int a = 0; a < InjureList.Length; a++)
        {
            if (InjureList[a].name == injure.name)
            {
                if (injure.profile.injureType == "Physical")
                {
                    if (injure.profile.limbID == InjureList[a].profile.limbID) { return a; }
                }
                else
                {
                    return a;
                }
            }
        }
        return -1;
    }
}
