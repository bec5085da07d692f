/*
 * Carries one pony's state between scenes on an object kept alive by DontDestroyOnLoad.
 * transferData copies the state from a ponyController and hands this object's ponyHealthStats
 * component to that controller's health stats. LoadTransitionData fills the state from PlayerPrefs
 * keys of the form name_id. SaveTransitionData writes a subset of those keys under the current
 * idValue, then flushes PlayerPrefs.
 */
using UnityEngine;

public class ponyTransition : MonoBehaviour
{
    /// <summary>
    /// Read by the emote, selector and other scripts for animalType, mood and body color.
    /// </summary>
    public ponyController.ponyState currentPonyState;
    public ponyController ponyController;
    public ponyHealthStats healthStats;
    //Local storage
    public ponyHealthStats healthStatsComponent;
    // Start is called before the first frame update
    void Start()
    {
        // Without this, the object and the data it holds would be destroyed when the next scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }
    public void transferData(ponyController PC)
    {
        ponyController = PC;
        currentPonyState = ponyController.currentPonyState;
        healthStats = ponyController.healthStats;
        // getStats receives this object's own ponyHealthStats component, which the next line also
        // stores for saving.
        healthStats.getStats(GetComponent<ponyHealthStats>());
        healthStatsComponent = GetComponent<ponyHealthStats>();
    }
    public void LoadTransitionData(int ponyID)
    {
        // Each key gets the pony ID appended, so ponyID 3 reads hpValue_3. Missing keys fall back
        // to the given defaults, and idValue defaults to ponyID itself.
        currentPonyState.idValue = PlayerPrefs.GetInt($"idValue_{ponyID}", ponyID);
        currentPonyState.animalType = PlayerPrefs.GetInt($"animalType_{ponyID}", 0);
        // Booleans are stored as the int 1 or 0; a missing key counts as a patient.
        currentPonyState.isPatient = PlayerPrefs.GetInt($"isPatient_{ponyID}", 1) == 1 ? true : false;
        currentPonyState.hpValue = PlayerPrefs.GetFloat($"hpValue_{ponyID}", 100);
        currentPonyState.bloodValue = PlayerPrefs.GetFloat($"bloodValue_{ponyID}", 100);
        currentPonyState.foodValue = PlayerPrefs.GetFloat($"foodValue_{ponyID}", 100);
        currentPonyState.waterValue = PlayerPrefs.GetFloat($"waterValue_{ponyID}", 100);
        currentPonyState.sleepValue = PlayerPrefs.GetFloat($"sleepValue_{ponyID}", 100);
        currentPonyState.toiletValue = PlayerPrefs.GetFloat($"toiletValue_{ponyID}", 0);
        currentPonyState.moodValue = PlayerPrefs.GetFloat($"moodValue_{ponyID}", 100);
        currentPonyState.xpValue = PlayerPrefs.GetFloat($"xpValue_{ponyID}", 0);
        currentPonyState.lvlValue = PlayerPrefs.GetInt($"lvlValue_{ponyID}", 1);
        currentPonyState.nameValue = PlayerPrefs.GetString($"nameValue_{ponyID}", "Pony");
        // Every item slot, both current and last selected, defaults to -1.
        currentPonyState.currentHat = PlayerPrefs.GetInt($"currentHat_{ponyID}", -1);
        currentPonyState.currentHair = PlayerPrefs.GetInt($"currentHair_{ponyID}", -1);
        currentPonyState.currentCloth = PlayerPrefs.GetInt($"currentCloth_{ponyID}", -1);
        currentPonyState.currentGlasses = PlayerPrefs.GetInt($"currentGlasses_{ponyID}", -1);
        currentPonyState.lastSelectedHat = PlayerPrefs.GetInt($"lastSelectedHat_{ponyID}", -1);
        currentPonyState.lastSelectedCloth= PlayerPrefs.GetInt($"lastSelectedCloth_{ponyID}", -1);
        currentPonyState.lastSelectedGlasses = PlayerPrefs.GetInt($"lastSelectedGlasses_{ponyID}", -1);
        // Colors are stored as one int per channel under keys like ponyHairColor_r_3, cast to
        // byte; alpha is always 255 on load.
        currentPonyState.ponyHairColor = new Color32((byte)PlayerPrefs.GetInt($"ponyHairColor_r_{ponyID}", 124), (byte)PlayerPrefs.GetInt($"ponyHairColor_g_{ponyID}", 114), (byte)PlayerPrefs.GetInt($"ponyHairColor_b_{ponyID}", 252), 255);
        currentPonyState.ponyEyesColor = new Color32((byte)PlayerPrefs.GetInt($"ponyEyesColor_r_{ponyID}", 0), (byte)PlayerPrefs.GetInt($"ponyEyesColor_g_{ponyID}", 153), (byte)PlayerPrefs.GetInt($"ponyEyesColor_b_{ponyID}", 255), 255);
        currentPonyState.ponyBodyColor = new Color32((byte)PlayerPrefs.GetInt($"ponyBodyColor_r_{ponyID}", 252), (byte)PlayerPrefs.GetInt($"ponyBodyColor_g_{ponyID}", 175), (byte)PlayerPrefs.GetInt($"ponyBodyColor_b_{ponyID}", 237), 255);
        currentPonyState.layer = PlayerPrefs.GetInt($"ponyLayer_{ponyID}", 0);
        currentPonyState.transitionState = PlayerPrefs.GetInt($"transitionState_{ponyID}", 0);

    }
    public void SaveTransitionData()
    {
        // Keys use the state's own idValue, so they match what LoadTransitionData reads when given
        // the same ID.
        PlayerPrefs.SetInt($"idValue_{currentPonyState.idValue}", currentPonyState.idValue);
        PlayerPrefs.SetInt($"animalType_{currentPonyState.idValue}", currentPonyState.animalType);
        PlayerPrefs.SetInt($"isPatient_{currentPonyState.idValue}", currentPonyState.isPatient == true ? 1 : 0);
        PlayerPrefs.SetFloat($"hpValue_{currentPonyState.idValue}", currentPonyState.hpValue);
        PlayerPrefs.SetFloat($"foodValue_{currentPonyState.idValue}", currentPonyState.foodValue);
        PlayerPrefs.SetFloat($"waterValue_{currentPonyState.idValue}", currentPonyState.waterValue);
        PlayerPrefs.SetFloat($"sleepValue_{currentPonyState.idValue}", currentPonyState.sleepValue);
        PlayerPrefs.SetFloat($"toiletValue_{currentPonyState.idValue}", currentPonyState.toiletValue);
        PlayerPrefs.SetFloat($"moodValue_{currentPonyState.idValue}", currentPonyState.moodValue);
        PlayerPrefs.SetFloat($"xpValue_{currentPonyState.idValue}", currentPonyState.xpValue);
        PlayerPrefs.SetInt($"currentHat_{currentPonyState.idValue}", currentPonyState.currentHat);
        PlayerPrefs.SetInt($"currentHair_{currentPonyState.idValue}", currentPonyState.currentHair);
        PlayerPrefs.SetInt($"currentCloth_{currentPonyState.idValue}", currentPonyState.currentCloth);
        PlayerPrefs.SetInt($"currentGlasses_{currentPonyState.idValue}", currentPonyState.currentGlasses);
        PlayerPrefs.SetInt($"lastSelectedHat_{currentPonyState.idValue}", currentPonyState.lastSelectedHat);
        PlayerPrefs.SetInt($"lastSelectedCloth_{currentPonyState.idValue}", currentPonyState.lastSelectedCloth);
        PlayerPrefs.SetInt($"lastSelectedGlasses_{currentPonyState.idValue}", currentPonyState.lastSelectedGlasses);
        PlayerPrefs.SetInt($"transitionState_{currentPonyState.idValue}", currentPonyState.transitionState);
        if (healthStatsComponent != null)
        {
            healthStatsComponent.savePonyHealthState(currentPonyState.idValue);
        }
        // Writes all PlayerPrefs changes to disk now instead of waiting for the application to
        // quit.
        PlayerPrefs.Save();
    }
}
