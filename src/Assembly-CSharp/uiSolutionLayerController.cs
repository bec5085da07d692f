/*
 * Builds the post-checkup diagnosis screen and carries out the chosen outcome. On Start it colours
 * the pulse and temperature state icons from the checkup measures. It then derives injuries with
 * matching cures from the same measures and from the checkup's physical injuries, and writes their
 * localized names into fixed slots. Whether any injury was found decides which solution panel is
 * shown. On ConfirmSolution, no injuries removes the pony from the game. Otherwise the pony's
 * measures and injury IDs go to PlayerPrefs and it is flagged for DSP. Both paths end with a
 * fade-out that loads the hospital map scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class uiSolutionLayerController : MonoBehaviour
{
    /// <summary>
    /// Picked by band: index 0 for the middle range of a measure, 1 for the bands just outside it,
    /// 2 for the extremes; stateIconObjects[1] shows temperature and stateIconObjects[2] shows
    /// pulse.
    /// </summary>
    public Sprite[] stateIcons;
    public Image[] stateIconObjects;

    /// <summary>
    /// Slots are filled by index in setFields, so the injury count must not exceed the injury
    /// arrays' lengths and the cure count must not exceed the cure arrays' lengths.
    /// </summary>
    public Image[] cureImageList;
    public Image[] injuresImageList;

    public Text[] cureNameList;
    public Text[] injuresNameList;

    checkupController controller;
    /// <summary>
    /// 0 or 1 after a page switch; the page methods play their sound only when this differs from
    /// the page being opened.
    /// </summary>
    public int curPage;
    public Text[] solutionList;

    /// <summary>
    /// ID is filled by ponyInjuresList.GetInjureData, and an ID of -1 makes setFields drop the
    /// entry; limbID is passed into the lookup for physical injuries.
    /// </summary>
    [System.Serializable]
    public class Injure
    {
        public string name;
        public string healingType;
        public int ID;
        public int limbID;

        public Sprite icon;
    }

    /// <summary>
    /// Index-paired with cureList; setFields only appends, and its count decides between the
    /// removal and the treatment outcome in Start and ConfirmSolution.
    /// </summary>
    public List<Injure> injuresList = new List<Injure>();

    [System.Serializable]
    public class Cure
    {
        public string name;
        public int amount;

        public Sprite icon;
    }

    public List<Cure> cureList = new List<Cure>();

    /// <summary>
    /// Four ascending thresholds per measure split values into five bands; setStateIcons uses
    /// pulseLimit and bodyTemperatureLimit this way.
    /// </summary>
    public int[] bloodPressureHLimit = new int[4] { 80, 110, 130, 140 };
    public int[] bloodPressureLLimit = new int[4] { 40, 60, 90, 100 };
    public float[] bodyTemperatureLimit = new float[4] { 35.8f, 36.0f, 36.8f, 37.0f };
    public int[] pulseLimit = new int[4] { 50, 60, 80, 100 };

    public int currentSolution;

    public Color32 selectedLabelColor;
    public Color32 normalLabelColor;

    public GameObject firstPage;
    public GameObject secondPage;

    private ponyTransition transition;

    private gameController gameController;
    public GameObject fadeOutPrefab;
    private audioController AC;
    public AudioClip firstPageSound;
    public AudioClip secondPageSound;

    /// <summary>
    /// Looked up the same way as transition; ConfirmSolution reads the DSP key's pony ID from it
    /// and destroys its GameObject before the scene changes.
    /// </summary>
    ponyTransition PT;

    /// <summary>
    /// The lookups must come before setStateIcons and setFields, which read the checkup controller;
    /// without a gameController nothing is filled and no panel is switched.
    /// </summary>
    void Start()
    {
        controller = GameObject.FindObjectOfType<checkupController>();
        transition = GameObject.FindObjectOfType<ponyTransition>();
        gameController = GameObject.FindObjectOfType<gameController>();
        AC = Object.FindObjectOfType<audioController>();

        PT = GameObject.FindObjectOfType<ponyTransition>();

        if (gameController != null)
        {
            setStateIcons();
            setFields();

            // The parent of each solution Text is toggled, so the whole panel shows or hides.
            if (injuresList.Count == 0)
            {
                currentSolution = 0;

                solutionList[0].transform.parent.gameObject.SetActive(true);
                solutionList[1].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                currentSolution = 1;

                solutionList[0].transform.parent.gameObject.SetActive(false);
                solutionList[1].transform.parent.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Worked example with pulseLimit {50,60,80,100}: 70 falls in [60,80) and gets stateIcons[0];
    /// 55 and 90 get stateIcons[1]; 50 or below and 100 or above get stateIcons[2]. A value equal
    /// to limit[0] is caught by the first branch. Temperature works the same way, so 36.5 gets
    /// stateIcons[0].
    /// </summary>
    void setStateIcons()
    {
        if (controller != null)
        {
            int pulseRate = 0;
            float bodyTemperature = 0f;
            int bloodPressureH = 0;
            int bloodPressureL = 0;
            controller.getMeasures(out bloodPressureH, out bloodPressureL, out bodyTemperature, out pulseRate);

            //Set pulse state icon
            if (pulseRate <= pulseLimit[0])
            {
                stateIconObjects[2].sprite = stateIcons[2];
            }
            else if (pulseRate >= pulseLimit[0] && pulseRate < pulseLimit[1])
            {
                stateIconObjects[2].sprite = stateIcons[1];
            }
            else if (pulseRate >= pulseLimit[1] && pulseRate < pulseLimit[2])
            {
                stateIconObjects[2].sprite = stateIcons[0];
            }
            else if (pulseRate >= pulseLimit[2] && pulseRate < pulseLimit[3])
            {
                stateIconObjects[2].sprite = stateIcons[1];
            }
            else if (pulseRate >= pulseLimit[3])
            {
                stateIconObjects[2].sprite = stateIcons[2];
            }

            //Set body temperature state icon
            if (bodyTemperature <= bodyTemperatureLimit[0])
            {
                stateIconObjects[1].sprite = stateIcons[2];
            }
            else if (bodyTemperature >= bodyTemperatureLimit[0] && bodyTemperature < bodyTemperatureLimit[1])
            {
                stateIconObjects[1].sprite = stateIcons[1];
            }
            else if (bodyTemperature >= bodyTemperatureLimit[1] && bodyTemperature < bodyTemperatureLimit[2])
            {
                stateIconObjects[1].sprite = stateIcons[0];
            }
            else if (bodyTemperature >= bodyTemperatureLimit[2] && bodyTemperature < bodyTemperatureLimit[3])
            {
                stateIconObjects[1].sprite = stateIcons[1];
            }
            else if (bodyTemperature >= bodyTemperatureLimit[3])
            {
                stateIconObjects[1].sprite = stateIcons[2];
            }
        }
    }

    /// <summary>
    /// Uses fixed thresholds, not the limit arrays: above 37.1 degrees adds Cold; below 36 degrees,
    /// pulse below 50 or systolic below 100 adds Prostration; systolic above 125 or diastolic above
    /// 80 adds Headache. Several can apply, e.g. 35.5 degrees at 130/85 yields Prostration and
    /// Headache.
    /// </summary>
    public void setFields()
    {
        if (controller != null)
        {
            float bodyTemperature = 0f;
            int bloodPressureH = 0;
            int bloodPressureL = 0;
            int pulse = 0;
            Injure injure = new Injure();
            Cure cure = new Cure();

            controller.getMeasures(out bloodPressureH, out bloodPressureL, out bodyTemperature, out pulse);

            // Without a ponyInjuresList in the scene, no injury is added and the slots keep their
            // contents.
            ponyInjuresList pil = FindObjectOfType<ponyInjuresList>();

            if (pil != null)
            {
                //Body temperature checkup
                if (bodyTemperature > 37.1f)
                {
                    injure = new Injure();
                    cure = new Cure();

                    injure.name = "Cold";
                    injure.healingType = "Cure";

                    // Fills the injury ID and the cure name and amount in one call.
                    pil.GetInjureData(injure.name, out injure.ID, out cure.name, out cure.amount);

                    if (injure.ID != -1)
                    {
                        injuresList.Add(injure);
                        cureList.Add(cure);

                        injure = null;
                        cure = null;
                    }
                }
                if (bodyTemperature < 36 || pulse < 50 || bloodPressureH < 100)
                {
                    injure = new Injure();
                    cure = new Cure();

                    injure.name = "Prostration";
                    injure.healingType = "Cure";

                    pil.GetInjureData(injure.name, out injure.ID, out cure.name, out cure.amount);

                    if (injure.ID != -1)
                    {
                        injuresList.Add(injure);
                        cureList.Add(cure);

                        injure = null;
                        cure = null;
                    }
                }
                if (bloodPressureH > 125 || bloodPressureL > 80)
                {
                    injure = new Injure();
                    cure = new Cure();

                    injure.name = "Headache";
                    injure.healingType = "Cure";

                    pil.GetInjureData(injure.name, out injure.ID, out cure.name, out cure.amount);

                    if (injure.ID != -1)
                    {
                        injuresList.Add(injure);
                        cureList.Add(cure);

                        injure = null;
                        cure = null;
                    }
                }

                //Body injures checkup
                if (controller != null)
                {
                    if (controller.physicalInjures.Count > 0)
                        for (int i = 0; i < controller.physicalInjures.Count; i++)
                        {
                            // The controller's own Injure instances are added, so healingType and
                            // ID are written onto those same objects.
                            injure = controller.physicalInjures[i];
                            cure = new Cure();
                            cure.name = "Operation";
                            injure.healingType = "Operation";

                            // This overload takes the limb ID and returns only the injury ID, so
                            // the cure stays the plain Operation entry.
                            pil.GetInjureData(injure.name, out injure.ID, injure.limbID);

                            if (injure.ID != -1)
                            {
                                injuresList.Add(injure);
                                cureList.Add(cure);

                                injure = null;
                            }
                        }
                }

                // Every text and image slot is blanked first, so slots beyond the current counts
                // stay empty.
                for (int i = 0; i < injuresNameList.Length; i++)
                {
                    injuresNameList[i].text = string.Empty;
                }

                for (int i = 0; i < cureNameList.Length; i++)
                {
                    cureNameList[i].text = string.Empty;
                }

                for (int i = 0; i < injuresImageList.Length; i++)
                {
                    injuresImageList[i].enabled = false;
                }

                for (int i = 0; i < cureImageList.Length; i++)
                {
                    cureImageList[i].enabled = false;
                }

                for (int i = 0; i < injuresList.Count; i++)
                {
                    injuresNameList[i].text = gameController.locales.getLocalizatedString(injuresList[i].name);
                    injuresImageList[i].enabled = true;
                }

                // Only the first Operation cure gets a label; later ones leave their slots blank,
                // so three physical injuries show a single Operation line.
                for (int i = 0; i < cureList.Count; i++)
                {
                    if (cureList[i].name == "Operation")
                    {
                        if (!isOperationShowed)
                        {
                            cureNameList[i].text = gameController.locales.getLocalizatedString(cureList[i].name);
                            cureImageList[i].enabled = true;

                            isOperationShowed = true;
                        }
                    }
                    else
                    {
                        cureNameList[i].text = gameController.locales.getLocalizatedString(cureList[i].name);
                        cureImageList[i].enabled = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Once set it is not reset here, so a later setFields call labels no Operation cure.
    /// </summary>
    bool isOperationShowed = false;

    /// <summary>
    /// The sound plays only when curPage is not already 0.
    /// </summary>
    public void toFirstPage()
    {
        if (curPage != 0)
        {
            AC.playSound(this.secondPageSound);
        }

        curPage = 0;

        secondPage.SetActive(false);
        firstPage.SetActive(true);
    }

    /// <summary>
    /// The sound plays only when curPage is not already 1.
    /// </summary>
    public void toSecondPage()
    {
        if (curPage != 1)
        {
            AC.playSound(this.firstPageSound);
        }

        curPage = 1;

        firstPage.SetActive(false);
        secondPage.SetActive(true);
    }

    /// <summary>
    /// The solution is recomputed from injuresList, so the outcome follows the injuries found by
    /// setFields.
    /// </summary>
    public void ConfirmSolution()
    {
        currentSolution = injuresList.Count > 0 ? 1 : 0;

        switch (currentSolution)
        {
            case 0:
                {
                    //Simple remove without treatment
                    if (transition != null && gameController != null)
                    {
                        // Destroy takes effect at the end of the frame, so the ID is still read
                        // from transition after this line.
                        if (PT != null)
                            Destroy(PT.gameObject);

                        gameController.RemovePony(transition.currentPonyState.idValue);
                        gameController.transitionPonyID = -1;

                        GameObject go = Object.Instantiate(fadeOutPrefab, GameObject.Find("Diagnosis Layer/Canvas").gameObject.transform, false);
                        go.GetComponent<FadeOutController>().setSceneName("TestMapHospital");
                    }
                    break;
                }
            case 1:
                {
                    //Save checkup, send pony to treatment then back
                    if (transition != null)
                    {
                        //Set precheckup data
                        int bloodPressureH = 0;
                        int bloodPressureL = 0;
                        float bodyTemperature = 0f;
                        int pulseRate = 0;

                        controller.getMeasures(out bloodPressureH, out bloodPressureL, out bodyTemperature, out pulseRate);

                        // Keys end in the pony ID, e.g. ponyBloodPressureH_7 for pony 7, so each
                        // pony keeps its own precheckup.
                        PlayerPrefs.SetInt(string.Format("ponyBloodPressureH_{0}", transition.currentPonyState.idValue), bloodPressureH);
                        PlayerPrefs.SetInt(string.Format("ponyBloodPressureL_{0}", transition.currentPonyState.idValue), bloodPressureL);
                        PlayerPrefs.SetInt(string.Format("ponyBodyPulse_{0}", transition.currentPonyState.idValue), pulseRate);
                        PlayerPrefs.SetFloat(string.Format("ponyBodyTemperature_{0}", transition.currentPonyState.idValue), bodyTemperature);

                        //Save precheckup
                        PlayerPrefs.SetInt(string.Format("ponyInjuresCount_{0}", transition.currentPonyState.idValue), injuresList.Count);
                        // The stored count tells a reader how many pony_{id}_injure_{i} keys
                        // exist, indexed 0 to count minus one in injuresList order.
                        for (int i = 0; i < injuresList.Count; i++)
                        {
                            PlayerPrefs.SetInt(string.Format("pony_{0}_injure_{1}", transition.currentPonyState.idValue, i), injuresList[i].ID);
                        }

                        PlayerPrefs.Save();

                        //Send to DSP
                        PlayerPrefs.SetInt(string.Format("ponyDSPEnabled{0}", this.PT.currentPonyState.idValue), 1);
                        // Along with ponyDSPEnabled set to 1, this records the active scene's name
                        // as the pony's destination; these keys use PT's ID with no underscore
                        // before it.
                        PlayerPrefs.SetString(string.Format("ponyDestinationDSP{0}", this.PT.currentPonyState.idValue), SceneManager.GetActiveScene().name);

                        PlayerPrefs.Save();

                        if (PT != null)
                            Destroy(PT.gameObject);

                        // Parented under the Diagnosis Layer canvas and told to load
                        // TestMapHospital, the same as in the removal case.
                        GameObject go = Object.Instantiate(fadeOutPrefab, GameObject.Find("Diagnosis Layer/Canvas").gameObject.transform, false);
                        go.GetComponent<FadeOutController>().setSceneName("TestMapHospital");
                    }
                    break;
                }
            case 2:
                {
                    break;
                }
        }


    }
}
