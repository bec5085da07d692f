/*
 * Holds one pony's vitals, injuries and owned cures, and persists them to PlayerPrefs under keys
 * suffixed with the pony id. Injuries are stored as indices into ponyInjuresList, and cures as
 * indices into ponyCureList plus a dose amount, so each table must be found before its list is
 * loaded or saved. updateInjures pairs each injury with a cure of the same name and exact required
 * amount, removes both, and saves after each removal. isChecked reflects whether all four stored
 * vitals are nonzero, and it gates injury loading and all vital and injury saving.
 */
using System.Collections.Generic;
using UnityEngine;

public class ponyHealthStats : MonoBehaviour
{
    public bool isChecked;
    public ponyInjuresList PIL;
    public ponyCureList PCL;
    //Common stats
    public int bloodPressureH = 120;
    public int bloodPressureL = 80;
    public float temperature = 36.6f;
    public int pulse = 60;
    public float remainingBlood = 100.0f;
    //Injures and cure lists
    public List<ponyInjuresList.Injure> injureList = new List<ponyInjuresList.Injure>();
    public List<ponyCureList.CureProfile> cureList = new List<ponyCureList.CureProfile>();
    // Use this for initialization
    void Start()
    {
        // Cached here; the other methods look them up again if still null, e.g. when called before
        // Start has run.
        PIL = FindObjectOfType<ponyInjuresList>();
        PCL = FindObjectOfType<ponyCureList>();
    }
    public void updateInjures(int ponyID)
    {
        // On a match both entries are removed and i is stepped back, so the injury that shifts
        // into slot i is checked next. For example, Cold needs Antibiotic at 6, so a held
        // Antibiotic at 6 clears it while 5 or 7 does not.
        for (int i = 0; i < injureList.Count; i++)
        {
            for (int a = 0; a < cureList.Count; a++)
            {
                if (injureList[i].profile.cureName == cureList[a].cureName && injureList[i].profile.cureAmount == cureList[a].cureAmount)
                {
                    injureList.RemoveAt(i);
                    cureList.RemoveAt(a);
                    savePonyCures(ponyID);
                    savePonyHealthState(ponyID);
                    i--;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Vital keys are deleted unconditionally; injury and cure slot keys are found through their
    /// stored counts and deleted only when the matching table object is found.
    /// </summary>
    public void removePonyHealthState(int ponyID)
    {
        PlayerPrefs.DeleteKey(string.Format("ponyBloodPressureH_{0}", ponyID));
        PlayerPrefs.DeleteKey(string.Format("ponyBloodPressureL_{0}", ponyID));
        PlayerPrefs.DeleteKey(string.Format("ponyBodyPulse_{0}", ponyID));
        PlayerPrefs.DeleteKey(string.Format("ponyBodyTemperature_{0}", ponyID));
        if (PIL == null)
        {
            PIL = FindObjectOfType<ponyInjuresList>();
        }
        if (PCL == null)
        {
            PCL = FindObjectOfType<ponyCureList>();
        }
        if (PIL != null)
        {
            // The count is read before its key is deleted so the loop can still reach every slot
            // key.
            int injuresCount = PlayerPrefs.GetInt(string.Format("ponyInjuresCount_{0}", ponyID));
            PlayerPrefs.DeleteKey(string.Format("ponyInjuresCount_{0}", ponyID));
            for (int a = 0; a < injuresCount; a++)
            {
                PlayerPrefs.DeleteKey(string.Format("pony_{0}_injure_{1}", ponyID, a));
            }
        }
        if (PCL != null)
        {
            Debug.Log("PCL Found");
            int curesCount = PlayerPrefs.GetInt(string.Format("ponyCuresCount_{0}", ponyID));
            PlayerPrefs.DeleteKey(string.Format("ponyCuresCount_{0}", ponyID));
            for (int a = 0; a < curesCount; a++)
            {
                PlayerPrefs.DeleteKey(string.Format("pony_{0}_cure_{1}", ponyID, a));
                PlayerPrefs.DeleteKey(string.Format("pony_{0}_cureAmount_{1}", ponyID, a));
            }
        }
    }
    public void loadPonyHealthState(int ponyID)
    {
        // A missing key reads as 0, and any zero vital marks the pony unchecked, which also skips
        // loading injuries.
        bloodPressureH = PlayerPrefs.GetInt(string.Format("ponyBloodPressureH_{0}", ponyID), 0);
        bloodPressureL = PlayerPrefs.GetInt(string.Format("ponyBloodPressureL_{0}", ponyID), 0);
        pulse = PlayerPrefs.GetInt(string.Format("ponyBodyPulse_{0}", ponyID), 0);
        temperature = PlayerPrefs.GetFloat(string.Format("ponyBodyTemperature_{0}", ponyID), 0.0f);
        if (bloodPressureH == 0 || bloodPressureL == 0 || pulse == 0 || temperature == 0.0f)
        {
            isChecked = false;
        }
        else
        {
            isChecked = true;
        }
        //Load Injures
        //Check for the needed keys
        if (isChecked)
        {
            if (PlayerPrefs.HasKey(string.Format("ponyInjuresCount_{0}", ponyID)))
            {
                if (PIL == null)
                {
                    PIL = FindObjectOfType<ponyInjuresList>();
                }
                if (PIL != null)
                {
                    //Load injures
                    int injuresCount = PlayerPrefs.GetInt(string.Format("ponyInjuresCount_{0}", ponyID), 0);
                    // Entries are appended without clearing injureList, so loading into a list
                    // that already holds entries adds to them.
                    for (int a = 0; a < injuresCount; a++)
                    {
                        int ID = PlayerPrefs.GetInt(string.Format("pony_{0}_injure_{1}", ponyID, a));
                        injureList.Add(PIL.GetInjureByID(ID));
                    }
                }
            }
        }
        //Load Cures
        //Check for the needed keys
        if (PlayerPrefs.HasKey(string.Format("ponyCuresCount_{0}", ponyID)))
        {
            if (PCL == null)
            {
                PCL = FindObjectOfType<ponyCureList>();
            }
            if (PCL != null)
            {
                //Load cures
                int curesCount = PlayerPrefs.GetInt(string.Format("ponyCuresCount_{0}", ponyID), 0);
                for (int a = 0; a < curesCount; a++)
                {
                    //Load Cure index
                    int cureID = PlayerPrefs.GetInt(string.Format("pony_{0}_cure_{1}", ponyID, a), -1);
                    // Absent slot keys read as -1 and are skipped; a missing amount key defaults
                    // to 1.
                    if (cureID != -1)
                    {
                        ponyCureList.CureProfile CP = PCL.GetComponent<ponyCureList>().GetCureByID(cureID);
                        CP.cureAmount = PlayerPrefs.GetInt(string.Format("pony_{0}_cureAmount_{1}", ponyID, a), 1);
                        cureList.Add(CP);
                    }
                }
            }
        }
    }
    /// <summary>
    /// The stored count is cureList.Count, while cures that ponyCureList can't map to an ID are
    /// skipped and the written slots stay packed from 0.
    /// </summary>
    public void savePonyCures(int ponyID)
    {
        if (PCL == null)
        {
            PCL = FindObjectOfType<ponyCureList>();
        }
        if (PCL != null)
        {
            PlayerPrefs.SetInt(string.Format("ponyCuresCount_{0}", ponyID), cureList.Count);
            int dictValue = 0;
            for (int a = 0; a < cureList.Count; a++)
            {
                //Save Cure index
                if (PCL.GetComponent<ponyCureList>().GetIDByCure(cureList[a]) != -1)
                {
                    PlayerPrefs.SetInt(string.Format("pony_{0}_cure_{1}", ponyID, dictValue), PCL.GetComponent<ponyCureList>().GetIDByCure(cureList[a]));
                    PlayerPrefs.SetInt(string.Format("pony_{0}_cureAmount_{1}", ponyID, dictValue), cureList[a].cureAmount);
                    dictValue++;
                }
            }
        }
        // Save runs even when no ponyCureList is found, flushing whatever else is pending.
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Rewrites vitals and injuries only when all four stored vitals are already nonzero, so this
    /// method never creates a pony's first record; otherwise it just clears isChecked and saves.
    /// </summary>
    public void savePonyHealthState(int ponyID)
    {
        //Save common stats
        //Check for existance of the data
        if (PlayerPrefs.GetInt(string.Format("ponyBloodPressureH_{0}", ponyID), 0) == 0 || PlayerPrefs.GetInt(string.Format("ponyBloodPressureL_{0}", ponyID), 0) == 0
            || PlayerPrefs.GetInt(string.Format("ponyBodyPulse_{0}", ponyID), 0) == 0 || PlayerPrefs.GetFloat(string.Format("ponyBodyTemperature_{0}", ponyID), 0.0f) == 0.0f)
        {
            isChecked = false;
        }
        else
        {
            isChecked = true;
        }
        if (isChecked)
        {
            PlayerPrefs.SetInt(string.Format("ponyBloodPressureH_{0}", ponyID), bloodPressureH);
            PlayerPrefs.SetInt(string.Format("ponyBloodPressureL_{0}", ponyID), bloodPressureL);
            PlayerPrefs.SetInt(string.Format("ponyBodyPulse_{0}", ponyID), pulse);
            PlayerPrefs.SetFloat(string.Format("ponyBodyTemperature_{0}", ponyID), temperature);

            //Save Injures
            if (PIL == null)
            {
                PIL = FindObjectOfType<ponyInjuresList>();
            }

            if (PIL != null)
            {
                // Old slot keys are deleted using the previous count before writing, so a shorter
                // list leaves no leftover slots from an earlier save.
                int dictSize = PlayerPrefs.GetInt(string.Format("ponyInjuresCount_{0}", ponyID), 0);
                PlayerPrefs.DeleteKey(string.Format("ponyInjuresCount_{0}", ponyID));
                for (int a = 0; a < dictSize; a++)
                {
                    PlayerPrefs.DeleteKey(string.Format("pony_{0}_injure_{1}", ponyID, a));
                }
                PlayerPrefs.SetInt(string.Format("ponyInjuresCount_{0}", ponyID), injureList.Count);
                int dictValue = 0;
                // Injuries GetIDByInjure can't map are skipped with dictValue kept packed, while
                // the count above still records injureList.Count.
                for (int a = 0; a < injureList.Count; a++)
                {
                    //Save Injure index
                    if (PIL.GetIDByInjure(injureList[a]) != -1)
                    {
                        PlayerPrefs.SetInt(string.Format("pony_{0}_injure_{1}", ponyID, dictValue), PIL.GetIDByInjure(injureList[a]));
                        dictValue++;
                    }
                }
            }
        }
        PlayerPrefs.Save();
    }
    /// <summary>
    /// Copies values into another component; the two lists are assigned by reference, so both
    /// components then share the same List objects.
    /// </summary>
    public void getStats(ponyHealthStats PHS)
    {
        PHS.isChecked = isChecked;
        PHS.bloodPressureH = bloodPressureH;
        PHS.bloodPressureL = bloodPressureL;
        PHS.temperature = temperature;
        PHS.pulse = pulse;
        PHS.remainingBlood = remainingBlood;
        PHS.injureList = injureList;
        PHS.cureList = cureList;
    }
    public void getStats(out int _bloodPressureH, out int _bloodPressureL, out float _temperature, out int _pulse)
    {
        _bloodPressureH = bloodPressureH;
        _bloodPressureL = bloodPressureL;
        _temperature = temperature;
        _pulse = pulse;
    }
    /// <summary>
    /// Returns the amount of the first cure with this name, or -1 when the pony holds none.
    /// </summary>
    public int getCureAmount(string name)
    {
        for (int a = 0; a < cureList.Count; a++)
        {
            if (cureList[a].cureName == name) { return cureList[a].cureAmount; }
        }
        return -1;
    }
}
