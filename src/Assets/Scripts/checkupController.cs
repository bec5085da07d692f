/*
 * Runs the pony checkup screen. The player picks a thermometer, tonometer or stethoscope, and each
 * frame Update drives MeasureEvent, which moves a reading from a start value toward a random
 * target, then stores it, hides the tool and locks its button. The Spawn methods choose the active
 * tool by setting currentTool and re-arming that tool's first-call flag, which MeasureEvent uses
 * to seed a target on its next frame. Once all three buttons are locked on an unchecked pony, the
 * finish button appears. A pony that is already checked gets its stored vitals shown and every
 * tool locked in Start. Release and discard both fade back to the hospital map and destroy the
 * pony object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class checkupController : MonoBehaviour {
    [Serializable]
    public class StateLabel {
        public GameObject text;
        public GameObject outline;
        public string deltaLabel;
    };

    //Buttons
    public StateLabel bloodPressureLabel;
    public StateLabel temperatureLabel;
    public StateLabel pulseLabel;
    public GameObject thermometerButton;
    public GameObject tonometerButton;
    public GameObject stethoscopeButton;
    public GameObject finishOKButton;
    public GameObject finishCancelButton;
    public GameObject releaseButton;
    public GameObject thermometreTool;
    public GameObject tonometerTool;
    public GameObject stethoscopeTool;

    /// <summary>
    /// Found in Start. locales is copied from it only when it exists.
    /// </summary>
    gameController GC;

    localeLoader locales;

    //Vitals
    public int bloodPressureHigh = 120;
    public int bloodPressureLow = 80;

    public float bodyTemperature = 36.6f;

    public int pulse = 60;

    /// <summary>
    /// Bounds for the random blood pressure targets. Random.Range(int,int) excludes its max, so
    /// with these values the high target falls in 70–149 and the low target in 30–109.
    /// </summary>
    public int[] bloodPressureHLimit = { 80, 110, 130, 140 };
    public int[] bloodPressureLLimit = { 40, 60, 90, 100 };

    /// <summary>
    /// Sets both the thermometer's target range and the temperature colour bands. The range is
    /// widened by 0.8 on each side, giving 35.0 to 37.8.
    /// </summary>
    public float[] bodyTemperatureLimit = { 35.8f, 36.0f, 36.8f, 37.0f };

    /// <summary>
    /// The stethoscope starts at 40 (the first limit minus 10) and targets an integer in 40–109.
    /// The same four values set the pulse colour bands.
    /// </summary>
    public int[] pulseLimit = { 50, 60, 80, 100 };

    //Temp Event
    public bool eventFirstCall_TH = true;
    public bool eventFirstCall_TO = true;
    public bool eventFirstCall_ST = true;
    /// <summary>
    /// Started flags gate each measurement. Once a reading finishes, or a checked pony is loaded,
    /// the flag goes false and nothing in this class sets it true again, so each vital is measured
    /// at most once for this controller.
    /// </summary>
    public bool eventStarted_TH = true;
    public bool eventStarted_TO = true;
    public bool eventStarted_ST = true;
    
    /// <summary>
    /// Working values for a running measurement: the t_* fields hold the animated current reading
    /// and its target.
    /// </summary>
    public float t_bodyTemperature = 35.0f;
    public float t_endTemperature;
    public float t_bloodPressureH;
    public float t_bloodPressureL;
    public float t_bloodPressureSH;
    public float t_bloodPressureSL;
    public float t_startPulse = 60.0f;
    public float t_pulse = 60.0f;

    /// <summary>
    /// Name of the tool MeasureEvent acts on; empty means no measurement runs this frame. The
    /// strings must match the switch cases exactly, including the spelling Thermometre.
    /// </summary>
    public string currentTool = string.Empty;

    public GameObject bookObject;
    public GameObject checkupObject;

    //transition stuff
    public GameObject fadeOutPrefab;
    ponyTransition PT;
    /// <summary>
    /// Shown only for a pony that has not been checked yet.
    /// </summary>
    public GameObject[] checkElements;

    public Color32 c_outline = new Color32(71, 57, 00, 255);
    public Color32 c_red = new Color32(158, 32, 32, 255);
    public Color32 c_yellow = new Color32(228, 214, 33, 255);
    public Color32 c_green = new Color32(61, 161, 36, 255);
    /// <summary>
    /// Rebuilt in Start for an unchecked pony, and holds zero to two entries.
    /// </summary>
    public List<uiSolutionLayerController.Injure> physicalInjures = new List<uiSolutionLayerController.Injure>();

    /// <summary>
    /// checkPonyState must run before the checkElements loop and injury generation, because its
    /// result decides both. The finish and release buttons start hidden and are only shown later,
    /// by Update or by the release rule below.
    /// </summary>
    void Start() {
        GC = GameObject.FindObjectOfType<gameController>();
        PT = GameObject.FindObjectOfType<ponyTransition>();

        if (GC != null) {
            locales = GC.locales;
        }

        finishOKButton.SetActive(false);
        releaseButton.SetActive(false);

        bool isChecked = checkPonyState();

        for (int i = 0; i < checkElements.Length; i++) {
            checkElements[i].SetActive(!isChecked);
        }

        if (!isChecked) {
            generatePhysicalInjure(ref physicalInjures);
        }

        // Release is offered for a checked pony or a non-patient one, but only when its injureList
        // is empty.
        if (isChecked || (PT != null && !PT.currentPonyState.isPatient)) {
            if (PT != null) {
                if (PT.healthStatsComponent.injureList.Count == 0) {
                    releaseButton.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// After a scene loads, the pony object is looked up again and its transitionState is reset to
    /// 0.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        PT = GameObject.FindObjectOfType<ponyTransition>();
        if (PT != null) PT.currentPonyState.transitionState = 0;
    }

    /// <summary>
    /// Rolls two independent integers in 0–99. The first chooses at most one broken limb: 1–14
    /// gives limb 0 and 16–29 limb 1 (both Broken Hand), 31–44 limb 2 and 46–59 limb 3 (both Broken
    /// Leg), and other rolls add none. The second adds Damaged Kidney as limb 4 on 1–49. Example:
    /// rolls of 20 and 70 give only Broken Hand with limbID 1.
    /// </summary>
    void generatePhysicalInjure(ref List<uiSolutionLayerController.Injure> physicalInjures) {
        // Cleared first so repeated calls never stack injuries.
        physicalInjures.Clear();

        int brokenLimb = UnityEngine.Random.Range(0, 100);

        if (brokenLimb > 0 && brokenLimb < 15) {
            uiSolutionLayerController.Injure injure= new uiSolutionLayerController.Injure();
            injure.name = "Broken Hand";
            injure.limbID = 0;
            physicalInjures.Add(injure);
        } else if (brokenLimb > 15 && brokenLimb < 30) {
            uiSolutionLayerController.Injure injure= new uiSolutionLayerController.Injure();
            injure.name = "Broken Hand";
            injure.limbID = 1;
            physicalInjures.Add(injure);
        } else if (brokenLimb > 30 && brokenLimb < 45) {
            uiSolutionLayerController.Injure injure= new uiSolutionLayerController.Injure();
            injure.name = "Broken Leg";
            injure.limbID = 2;
            physicalInjures.Add(injure);
        } else if (brokenLimb > 45 && brokenLimb < 60) {
            uiSolutionLayerController.Injure injure= new uiSolutionLayerController.Injure();
            injure.name = "Broken Leg";
            injure.limbID = 3;
            physicalInjures.Add(injure);
        }

        int damagedKidney = UnityEngine.Random.Range(0, 100);

        if (damagedKidney > 0 && damagedKidney < 50) {
            uiSolutionLayerController.Injure injure= new uiSolutionLayerController.Injure();
            injure.name = "Damaged Kidney";
            injure.limbID = 4;
            physicalInjures.Add(injure);
        }
    }

    /// <summary>
    /// Returns true only when PT exists and its ponyHealthStats is already checked. In that case it
    /// also locks all three tool buttons, clears every event flag so MeasureEvent does nothing, and
    /// copies the stored vitals into the fields and labels.
    /// </summary>
    bool checkPonyState() {
        if (PT != null) {
            if (PT.gameObject.GetComponent<ponyHealthStats>().isChecked) {
                Debug.Log("Pony Already Checked");
                eventFirstCall_TH = false;
                eventFirstCall_TO = false;
                eventFirstCall_ST = false;

                eventStarted_TH = false;
                eventStarted_TO = false;
                eventStarted_ST = false;

                thermometerButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                tonometerButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                stethoscopeButton.GetComponent<UnityEngine.UI.Button>().interactable = false;

                // Overwrites the inspector defaults with the saved readings, so getMeasures later
                // returns these.
                PT.gameObject.GetComponent<ponyHealthStats>().getStats(out bloodPressureHigh, out bloodPressureLow, out bodyTemperature, out pulse);

                bloodPressureLabel.text.GetComponent<Text>().text = string.Format("{0}/{1}", bloodPressureHigh, bloodPressureLow);
                bloodPressureLabel.outline.GetComponent<Text>().text = string.Format("{0}/{1}", bloodPressureHigh, bloodPressureLow);
                temperatureLabel.text.GetComponent<Text>().text = string.Format("{0:0.0}C", bodyTemperature);
                temperatureLabel.outline.GetComponent<Text>().text = string.Format("{0:0.0}C", bodyTemperature);
                // Entry 17 of the locale table is appended directly after the pulse number.
                pulseLabel.text.GetComponent<Text>().text = string.Format("{0}{1}", pulse, locales.locale[17]);
                pulseLabel.outline.GetComponent<Text>().text = string.Format("{0}{1}", pulse, locales.locale[17]);

                return PT.gameObject.GetComponent<ponyHealthStats>().isChecked;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes the pony from the game controller by id, pays 1000 bits and saves. The id is read
    /// from PT before Destroy is called, and the fade-out then loads TestMapHospital.
    /// </summary>
    public void releaseClick() {
        GC.RemovePony(PT.currentPonyState.idValue);
        GC.transitionPonyID = -1;
        GC.bitsAmount += 1000;

        GC.SaveWorld();

        Destroy(PT.gameObject);

        // The fade-out is parented to the checkup canvas with worldPositionStays false, so it
        // takes the canvas layout.
        GameObject trans = Instantiate(fadeOutPrefab, GameObject.Find("Checkup Room/Canvas").gameObject.transform, false);
        trans.GetComponent<FadeOutController>().setSceneName("TestMapHospital");
    }

    /// <summary>
    /// Called from Update once per frame while currentTool is set. For the active tool, the first
    /// call seeds a target; later calls step the shown reading a fixed amount per frame, so
    /// measuring speed depends on frame rate. When the target is reached it stores the value, hides
    /// the tool, locks its button and clears currentTool, which stops further calls.
    /// </summary>
    public void MeasureEvent() {
        switch (currentTool) {
            case "Thermometre":
                if (eventStarted_TH && thermometreTool != null) {
                    if (thermometreTool.activeSelf) {
                        if (eventFirstCall_TH) {
                            t_bodyTemperature = 35.0f;
                            // Float Random.Range includes both ends, so the target lies in
                            // 35.0–37.8.
                            t_endTemperature = UnityEngine.Random.Range(bodyTemperatureLimit[0] - 0.8f, bodyTemperatureLimit[3] + 0.8f);
                            eventFirstCall_TH = false;
                        } else {
                            if (t_bodyTemperature < t_endTemperature) {
                                // Example: going from 35.0 to a target of 36.6 takes 1.6 / 0.0033
                                // ≈ 480 frames, about 8 seconds at 60 fps.
                                t_bodyTemperature += 0.0033333333f;
                            } else {
                                eventStarted_TH = false;
                                eventFirstCall_TH = false;
                                // The stored value is the stepped reading, which can end slightly
                                // above the target because the last step may pass it.
                                bodyTemperature = t_bodyTemperature;

                                thermometreTool.SetActive(false);
                                thermometerButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                                currentTool = string.Empty;

                                // Example with the default limits: 36.5 shows green, 35.9 yellow
                                // and 37.2 red.
                                if (bodyTemperature <= bodyTemperatureLimit[0]) {
                                    temperatureLabel.text.GetComponent<Text>().color = c_red;
                                } else if (bodyTemperature >= bodyTemperatureLimit[0]
                                    && bodyTemperature < bodyTemperatureLimit[1]) {
                                    temperatureLabel.text.GetComponent<Text>().color = c_yellow;
                                } else if (bodyTemperature >= bodyTemperatureLimit[1]
                                     && bodyTemperature < bodyTemperatureLimit[2]) {
                                    temperatureLabel.text.GetComponent<Text>().color = c_green;
                                } else if (bodyTemperature >= bodyTemperatureLimit[2]
                                    && bodyTemperature < bodyTemperatureLimit[3]) {
                                    temperatureLabel.text.GetComponent<Text>().color = c_yellow;
                                } else if (bodyTemperature >= bodyTemperatureLimit[3]) {
                                    temperatureLabel.text.GetComponent<Text>().color = c_red;
                                }
                                temperatureLabel.text.GetComponent<Text>().text = string.Format("{0:0.0}C", bodyTemperature);
                                temperatureLabel.outline.GetComponent<Text>().text = string.Format("{0:0.0}C", bodyTemperature);
                            } 

                            // The tool's own label mirrors the live reading every stepping frame,
                            // including the final one.
                            thermometreTool.GetComponent<genericTool>().toolLabel.GetComponent<Text>().text = string.Format("{0:0.0}", t_bodyTemperature);
                        }
                    }
                }
                break;
            case "Tonometer":
                if (eventStarted_TO && tonometerTool != null) {
                    if (tonometerTool.activeSelf) {
                        if (eventFirstCall_TO) {
                            // Both pressure readings restart from 0 on each new tonometer
                            // activation.
                            t_bloodPressureSH = 0;
                            t_bloodPressureSL = 0;

                            t_bloodPressureH = UnityEngine.Random.Range(bloodPressureHLimit[0] - 10, bloodPressureHLimit[3] + 10);
                            t_bloodPressureL = UnityEngine.Random.Range(bloodPressureLLimit[0] - 10, bloodPressureLLimit[3] + 10);

                            eventFirstCall_TO = false;
                        } else {
                            // The high and low readings each climb by 0.2 per frame, and the
                            // measurement ends only when both have reached their targets. Example:
                            // a high target of 120 needs 600 frames, while the low reading stops
                            // as soon as it reaches its own target.
                            if (t_bloodPressureSH < t_bloodPressureH
                                || t_bloodPressureSL < t_bloodPressureL) {

                                if (t_bloodPressureSH < t_bloodPressureH) {
                                    t_bloodPressureSH += 0.2f;
                                }
                                if (t_bloodPressureSL < t_bloodPressureL) {
                                    t_bloodPressureSL += 0.2f;
                                }
                                
                            } else {
                                eventStarted_TO = false;

                                // Both readings are at or within one step above their integer
                                // targets here, and the cast drops the fraction, so the stored
                                // values equal the targets.
                                bloodPressureHigh = (int)t_bloodPressureSH;
                                bloodPressureLow = (int)t_bloodPressureSL;

                                tonometerTool.SetActive(false);
                                tonometerButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                                currentTool = string.Empty;

                                // Shown as high/low, for example 120/80, with no colour change.
                                bloodPressureLabel.text.GetComponent<Text>().text = string.Format("{0}/{1}", bloodPressureHigh, bloodPressureLow);
                                bloodPressureLabel.outline.GetComponent<Text>().text = string.Format("{0}/{1}", bloodPressureHigh, bloodPressureLow);
                            }
                        }
                    }
                }
                break;
            case "Stethoscope":
                if (eventStarted_ST && stethoscopeTool != null) {
                    if (stethoscopeTool.activeSelf) {
                        if (eventFirstCall_ST) {
                            // The reading starts at the first limit minus 10, which is 40 with the
                            // default limits.
                            t_startPulse = (pulseLimit[0] - 10);
                            t_pulse = UnityEngine.Random.Range(pulseLimit[0] - 10, pulseLimit[3] + 10);

                            eventFirstCall_ST = false;
                        } else {
                            if (t_startPulse < t_pulse) {
                                t_startPulse += 0.2f;
                            } else {
                                eventStarted_ST = false;

                                // The same truncation as the tonometer, so pulse ends equal to the
                                // drawn integer target.
                                pulse = (int)t_startPulse;

                                stethoscopeTool.SetActive(false);
                                stethoscopeButton.GetComponent<UnityEngine.UI.Button>().interactable = false;
                                currentTool = string.Empty;

                                // Example with the default limits: 72 shows green, 55 yellow and
                                // 105 red.
                                if (pulse <= pulseLimit[0]) {
                                    pulseLabel.text.GetComponent<Text>().color = c_red;
                                } else if (pulse >= pulseLimit[0]
                                        && pulse < pulseLimit[1]) {
                                    pulseLabel.text.GetComponent<Text>().color = c_yellow;
                                } else if (pulse >= pulseLimit[1]
                                        && pulse < pulseLimit[2]) {
                                    pulseLabel.text.GetComponent<Text>().color = c_green;
                                } else if (pulse >= pulseLimit[2]
                                    && pulse < pulseLimit[3]) {
                                    pulseLabel.text.GetComponent<Text>().color = c_yellow;
                                } else if (pulse >= pulseLimit[3]) {
                                    pulseLabel.text.GetComponent<Text>().color = c_red;
                                }
                                pulseLabel.text.GetComponent<Text>().text = string.Format("{0}{1}", pulse, locales.locale[17]);
                                pulseLabel.outline.GetComponent<Text>().text = string.Format("{0}{1}", pulse, locales.locale[17]);
                            }
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Hands out the current vitals. Before any measurement or stored load, these are the inspector
    /// defaults: 120/80, 36.6 and 60.
    /// </summary>
    public void getMeasures(out int bloodPressureH, out int bloodPressureL, out float bodyTemp, out int pulseValue) {
        bloodPressureH = bloodPressureHigh;
        bloodPressureL = bloodPressureLow;
        bodyTemp = bodyTemperature;
        pulseValue = pulse;
    }

    // Update is called once per frame
    void Update() {
        // MeasureEvent runs only while a tool has been chosen and has not yet finished.
        if (currentTool != string.Empty) {
            MeasureEvent();
        }

        // The finish button appears once finished measurements have locked all three tool buttons,
        // provided PT's healthStats is not already checked. The activeSelf test means SetActive is
        // called only once.
        if (PT != null && !stethoscopeButton.GetComponent<UnityEngine.UI.Button>().interactable
            && !tonometerButton.GetComponent<UnityEngine.UI.Button>().interactable
            && !thermometerButton.GetComponent<UnityEngine.UI.Button>().interactable
            && !finishOKButton.activeSelf && !PT.healthStats.isChecked) {
            finishOKButton.SetActive(true);
        }
    }

    /// <summary>
    /// Hides every assigned tool. Each Spawn method calls this first, so at most one tool is
    /// visible.
    /// </summary>
    void DisableAllTools() {
        if (tonometerTool != null) {
            tonometerTool.SetActive(false);
        }
        if (thermometreTool != null) {
            thermometreTool.SetActive(false);
        }
        if (stethoscopeTool != null) {
            stethoscopeTool.SetActive(false);
        }
    }

    public void SpawnTonometer() {
        if (tonometerTool != null) {
            // The tonometer follows the scene object Tonometre Point through source 0 of its
            // ParentConstraint, at full weight. If that object is not found, the constraint keeps
            // its previous source.
            GameObject target = GameObject.Find("Tonometre Point");
            DisableAllTools();
            // DisableAllTools has just hidden this tool, so the toggle always shows it and the
            // branch below always runs; the same holds in the other Spawn methods.
            tonometerTool.SetActive(!tonometerTool.activeSelf);
            if (target != null) {
                UnityEngine.Animations.ConstraintSource constraintSource = new UnityEngine.Animations.ConstraintSource();
                constraintSource.sourceTransform = target.transform;
                constraintSource.weight = 1f;
                tonometerTool.GetComponent<UnityEngine.Animations.ParentConstraint>().SetSource(0, constraintSource);
            }
            if (tonometerTool.activeSelf) {
                // Re-arming the first-call flag makes the next MeasureEvent restart the reading
                // with a new target.
                eventFirstCall_TO = true;
                currentTool = "Tonometer";
            }
        }
    }

    public void SpawnThermometer() {
        if (thermometreTool != null) {
            DisableAllTools();
            thermometreTool.SetActive(!thermometreTool.activeSelf);
            if (thermometreTool.activeSelf) {
                eventFirstCall_TH = true;
                currentTool = "Thermometre";
            }
        }
    }

    public void SpawnStethoscope() {
        if (stethoscopeTool != null) {
            DisableAllTools();
            stethoscopeTool.SetActive(!stethoscopeTool.activeSelf);
            if (stethoscopeTool.activeSelf) {
                eventFirstCall_ST = true;
                currentTool = "Stethoscope";
            }
        }
    }

    /// <summary>
    /// Swaps the checkup view for the book view. The measured values stay in this component for
    /// getMeasures.
    /// </summary>
    public void confirmClicked() {
        checkupObject.SetActive(false);
        bookObject.SetActive(true);
    }

    public void discardClicked() {
        // The PlayerPrefs keys carry the pony id as a suffix: id 7 writes ponyDSPEnabled7 = 1 and
        // ponyDestinationDSP7 = the current scene name. Save writes them to storage before the
        // scene change.
        PlayerPrefs.SetInt("ponyDSPEnabled" + PT.currentPonyState.idValue, 1);
        PlayerPrefs.SetString("ponyDestinationDSP" + PT.currentPonyState.idValue, SceneManager.GetActiveScene().name);
        PlayerPrefs.Save();

        GameObject trans = Instantiate(fadeOutPrefab, GameObject.Find("Checkup Room/Canvas").transform, false);
        trans.GetComponent<FadeOutController>().setSceneName("TestMapHospital");

        // PT's id was read above, before the object is destroyed.
        Destroy(PT.gameObject);
    }
}
