/*
 * Holds a fixed catalogue of seven cures that Start builds, and offers lookups by name, by index
 * and from a profile back to its index, plus a name search over a list the caller passes in. Every
 * lookup compares cureName only. A miss gives a default profile, with a null name and zero amount,
 * or -1. Start replaces the whole array, so any entries set in the inspector are discarded once
 * Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ponyCureList : MonoBehaviour
{
    [System.Serializable]
    public struct CureProfile
    {
        public string cureName;
        public int cureAmount;
        public string cureType;
    }

    public CureProfile[] cureList;

    // Start is called before the first frame update
    void Start()
    {
        // A new array replaces whatever was serialized. Each entry has amount 1 and type "Pills",
        // so indices 0 to 6 are the only valid IDs.
        cureList = new CureProfile[7];

        cureList[0].cureName = "Antibiotic";
        cureList[0].cureAmount = 1;
        cureList[0].cureType = "Pills";

        cureList[1].cureName = "Aspirin";
        cureList[1].cureAmount = 1;
        cureList[1].cureType = "Pills";

        cureList[2].cureName = "Badjer Jeez";
        cureList[2].cureAmount = 1;
        cureList[2].cureType = "Pills";

        cureList[3].cureName = "Belkozin";
        cureList[3].cureAmount = 1;
        cureList[3].cureType = "Pills";

        cureList[4].cureName = "Molestin";
        cureList[4].cureAmount = 1;
        cureList[4].cureType = "Pills";

        cureList[5].cureName = "Vitamin";
        cureList[5].cureAmount = 1;
        cureList[5].cureType = "Pills";

        cureList[6].cureName = "Zekorin";
        cureList[6].cureAmount = 1;
        cureList[6].cureType = "Pills";
    }

    /// <summary>
    /// Searches the caller's list, not cureList, and reports the first entry whose name matches. On
    /// a miss, cureID is -1 and cureItem is a default profile.
    /// </summary>
    public bool GetDuplicateCure(List<CureProfile> list, string name, out int cureID, out CureProfile cureItem)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].cureName == name)
            {
                cureID = i;
                cureItem = list[i];
                return true;
            }
        }
        cureID = -1;
        cureItem = new CureProfile();
        return false;
    }

    public CureProfile GetCureByName(string name)
    {
        for (int i = 0; i < cureList.Length; i++)
        {
            if (cureList[i].cureName == name)
            {
                return cureList[i];
            }
        }
        // No match, including a null or unknown name, returns default(CureProfile) rather than
        // null, because the type is a struct.
        return new CureProfile();
    }

    public CureProfile GetCureByID(int ID)
    {
        // Indexes the array directly. An ID outside 0 to 6 throws IndexOutOfRangeException.
        return cureList[ID];
    }

    public int GetIDByCure(CureProfile cure)
    {
        for (int i = 0; i < cureList.Length; i++)
        {
            if (cureList[i].cureName == cure.cureName)
            {
                return i;
            }
        }
        // Matching is by name alone, so a profile with a different amount or type still maps to
        // the catalogue index of its name.
        return -1;
    }

}
