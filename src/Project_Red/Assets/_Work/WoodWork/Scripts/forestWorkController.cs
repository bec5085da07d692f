/*
 * Runs a wood-chopping job in which each hit lowers the current log's strength by the axe's
 * damage. Breaking a log pays bits into the shared gameController, and the log respawns a moment
 * later. Players pick among log types in woodList and spend bits to upgrade the axe up to level 4.
 * The log level and axe level are kept in PlayerPrefs, while Update keeps the currency labels, the
 * navigation buttons, the log colour and the swing-hint circle in step with the current state.
 * axeWorkController feeds the animation state and hits in through setAnimState and destroyWood.
 */
using UnityEngine;
using UnityEngine.UI;

public class forestWorkController : MonoBehaviour
{
    private gameController GC;
    private bool isWoodSpawned = true;
    /// <summary>
    /// Range 1 to 4. Damage per hit is 25 * axeLevel, and the next upgrade costs 150 * axeLevel
    /// bits, so level 2 deals 50 and upgrading from it costs 300.
    /// </summary>
    private int axeLevel = 1;
    private int axeDamage = 25;
    private int currentAxeDamage = 25;
    private int baseAxeUpgradeCost = 150;
    private int currentStrength = 100;
    private bool isAnimPlaying;

    public GameObject axeObject;
    public GameObject woodObject;
    public GameObject breakingChunksParticle;
    public GameObject breakingWoodParticle;
    private int woodLevel = 0;

    [System.Serializable]
    public struct woodParams
    {
        public Color color;
        public int strength;
    }

    public Text[] currentBitsLabels;
    public Text[] currentRubiesLabels;
    public Text[] upgradeCostLabels;
    public Image[] bitsIconList;
    public Image currentAxeIcon;
    public Image currentAxeIconBorder;
    public Sprite[] axeIconList;
    public Image currentWoodIcon;
    public Image currentWoodIconBorder;
    public woodParams[] woodList;

    public GameObject circleObject;
    public GameObject prevWoodButton;
    public GameObject nextWoodButton;
    public GameObject buyButton;
    public GameObject fadeOutPrefab;
    public GameObject tutorialObject;

    public AudioClip woodHitSound;
    public AudioClip woodCrushSound;
    public AudioClip axeUpgradeSound;

    void Start()
    {
        GC = FindObjectOfType<gameController>();
        // Loading has to come first, because the strength, damage and labels set next all depend
        // on the saved levels.
        LoadWorkData();
        currentStrength = woodList[woodLevel].strength;
        currentAxeDamage = axeDamage * axeLevel;

        if (GC != null)
        {
            currentBitsLabels[0].text = GC.bitsAmount.ToString();
            currentBitsLabels[1].text = GC.bitsAmount.ToString();
            currentRubiesLabels[0].text = GC.rubiesAmount.ToString();
            currentRubiesLabels[1].text = GC.rubiesAmount.ToString();
        }
        upgradeCostLabels[0].text = (baseAxeUpgradeCost * axeLevel).ToString();
        upgradeCostLabels[1].text = (baseAxeUpgradeCost * axeLevel).ToString();

        if (PlayerPrefs.GetInt(string.Format("tut{0}_showed", "Forest"), 0) == 0)
        {
            tutorialObject.SetActive(true);
            PlayerPrefs.SetInt(string.Format("tut{0}_showed", "Forest"), 1);
            PlayerPrefs.Save();
        }

        axeObject.GetComponent<SpriteRenderer>().sprite = axeIconList[axeLevel - 1];
        // axeIconList[axeLevel - 1] is the equipped axe, while index Mathf.Min(3, axeLevel) is the
        // icon of the next level shown next to the buy button.
        currentAxeIcon.sprite = axeIconList[Mathf.Min(3, axeLevel)];
    }

    public void setAnimState(bool newState)
    {
        isAnimPlaying = newState;
    }

    public void nextWood()
    {
        Debug.Log(woodLevel);
        Debug.Log(woodList.Length);

        // The index only moves while a next entry exists, and strength resets to the new log's
        // full value, so damage already dealt is lost.
        if (woodLevel < woodList.Length - 1)
        {
            woodLevel = (Mathf.Min(woodLevel + 1, woodList.Length - 1));
            currentStrength = woodList[woodLevel].strength;
        }
    }

    public void prevWood()
    {
        Debug.Log(woodLevel);
        if (woodLevel > 0)
        {
            woodLevel = (Mathf.Max(woodLevel - 1, 0));
            currentStrength = woodList[woodLevel].strength;
        }
    }

    public void axeUpgrade()
    {
        // Does nothing at level 4 or when bits are short. After a successful purchase the level
        // rises, the icons, costs and damage are updated, and the levels are saved.
        if (axeLevel < 4)
        {
            if (GC.bitsAmount >= (baseAxeUpgradeCost * axeLevel))
            {
                if (GC.SAC != null)
                {
                    GC.SAC.playSound(axeUpgradeSound);
                }
                GC.bitsAmount -= (baseAxeUpgradeCost * axeLevel);
                Debug.Log(string.Format("axeLevel: {0}", axeLevel));
                axeLevel = Mathf.Min(4, axeLevel + 1);
                currentAxeIcon.sprite = axeIconList[Mathf.Min(3, axeLevel)];
                axeObject.GetComponent<SpriteRenderer>().sprite = axeIconList[axeLevel - 1];
                upgradeCostLabels[0].text = (baseAxeUpgradeCost * axeLevel).ToString();
                upgradeCostLabels[1].text = (baseAxeUpgradeCost * axeLevel).ToString();
                currentAxeDamage = axeDamage * axeLevel;

                // Reaching the top level hides the upgrade icon, cost labels and buy button, the
                // same as LoadWorkData does for a saved level 4.
                if (axeLevel == 4)
                {
                    currentAxeIcon.gameObject.SetActive(false);
                    currentAxeIconBorder.gameObject.SetActive(false);
                    bitsIconList[1].gameObject.SetActive(false);
                    upgradeCostLabels[0].gameObject.SetActive(false);
                    upgradeCostLabels[1].gameObject.SetActive(false);
                    buyButton.SetActive(false);
                }

                SaveWorkData();
            }
        }
    }

    public void destroyWood()
    {
        // Strength is clamped at 0, which the delayed second call relies on to land in the respawn
        // branch.
        currentStrength = Mathf.Max(0, currentStrength - currentAxeDamage);
        if (currentStrength <= 0)
        {
            // The first call at zero breaks the log and pays 3 * (woodLevel + 1) bits, so level 2
            // pays 9. It then calls itself 0.005 s later, and that call restores full strength and
            // shows the log again. The crush sound plays on both calls.
            if (isWoodSpawned)
            {
                isWoodSpawned = false;
                GameObject splitParticle = Instantiate(breakingWoodParticle, woodObject.transform.position, breakingWoodParticle.transform.rotation);
                splitParticle.GetComponent<woodChunksController>().setParticleColor(woodList[woodLevel].color);
                woodObject.SetActive(false);
                if (GC != null)
                {
                    GC.bitsAmount += 3 * (woodLevel + 1);
                    GC.SaveWorld();
                }
                Invoke("destroyWood", 0.005f);
            }
            else
            {
                currentStrength = woodList[woodLevel].strength;
                woodObject.SetActive(true);
                isWoodSpawned = true;
            }

            if (GC.SAC != null)
            {
                GC.SAC.playSound(woodCrushSound, true);
            }
        }
        else
        {
            // A hit that does not break the log sprays chunks, tinted with the log's colour, from
            // the log's first child.
            GameObject chunkParticle = Instantiate(breakingChunksParticle, woodObject.transform.GetChild(0).transform.position, breakingChunksParticle.transform.rotation);
            chunkParticle.GetComponent<woodChunksController>().setParticleColor(woodList[woodLevel].color);
            if (GC.SAC != null)
            {
                GC.SAC.playSound(woodHitSound, true);
            }
        }
    }

    private void SaveWorkData()
    {
        PlayerPrefs.SetInt("wWorkWoodLevel", woodLevel);
        PlayerPrefs.SetInt("wWorkAxeLevel", axeLevel);
        PlayerPrefs.Save();
    }

    private void LoadWorkData()
    {
        woodLevel = PlayerPrefs.GetInt("wWorkWoodLevel", 0);
        // The defaults of wood level 0 and axe level 1 apply until something has been saved.
        axeLevel = PlayerPrefs.GetInt("wWorkAxeLevel", 1);
        if (axeLevel == 4)
        {
            currentAxeIcon.gameObject.SetActive(false);
            currentAxeIconBorder.gameObject.SetActive(false);
            bitsIconList[1].gameObject.SetActive(false);
            upgradeCostLabels[0].gameObject.SetActive(false);
            upgradeCostLabels[1].gameObject.SetActive(false);
            buyButton.SetActive(false);
        }
    }

    void OnApplicationQuit()
    {
        SaveWorkData();
    }

    public void doHit()
    {
        // The swing animation only starts while a log is shown, but damage is applied either way.
        if (isWoodSpawned)
        {
            axeObject.GetComponent<Animator>().Play("Work_AxeSwing", -1, 0f);
        }
        destroyWood();
    }

    public void goHome()
    {
        GC.SAC.playButtonSound();
        GameObject fadeOutInstance = Instantiate(fadeOutPrefab, GameObject.Find("Foreground Canvas").transform, false);
        // Returns to the last living room recorded by gameController, or to "TestMapStreet" when
        // that name is empty.
        fadeOutInstance.GetComponent<FadeOutController>().setSceneName((GC.lastLivingRoom.Length > 0) ? GC.lastLivingRoom : "TestMapStreet");
    }

    void Update()
    {
        if (GC != null)
        {
            currentBitsLabels[0].text = GC.bitsAmount.ToString();
            currentBitsLabels[1].text = GC.bitsAmount.ToString();
            currentRubiesLabels[0].text = GC.rubiesAmount.ToString();
            currentRubiesLabels[1].text = GC.rubiesAmount.ToString();
        }

        // Level 0 hides only the previous button and the last level hides only the next button.
        // SetActive is only called when the state actually changes.
        if (woodLevel == 0)
        {
            if (prevWoodButton.activeSelf)
            {
                prevWoodButton.SetActive(false);
            }
            if (!nextWoodButton.activeSelf)
            {
                nextWoodButton.SetActive(true);
            }
        }
        else if (woodLevel == (woodList.Length - 1))
        {
            if (nextWoodButton.activeSelf)
            {
                nextWoodButton.SetActive(false);
            }
            if (!prevWoodButton.activeSelf)
            {
                prevWoodButton.SetActive(true);
            }
        }
        else
        {
            if (!prevWoodButton.activeSelf)
            {
                prevWoodButton.SetActive(true);
            }
            if (!nextWoodButton.activeSelf)
            {
                nextWoodButton.SetActive(true);
            }
        }

        // The log sprite and the wood icon are recoloured only when the sprite's colour differs
        // from the current log's colour.
        if (woodObject.GetComponent<SpriteRenderer>().color != woodList[woodLevel].color)
        {
            woodObject.GetComponent<SpriteRenderer>().color = woodList[woodLevel].color;
            currentWoodIcon.GetComponent<Image>().color = woodList[woodLevel].color;
        }

        // The hint circle is hidden while the axe animation reports that it is playing and shown
        // again once it stops.
        if (isAnimPlaying)
        {
            if (circleObject.activeSelf)
            {
                circleObject.SetActive(false);
            }
        }
        else
        {
            if (!circleObject.activeSelf)
            {
                circleObject.SetActive(true);
            }
        }
    }
}
