/*
 * Shows a status window for the pony at index 0 of the game controller's list: avatar colours,
 * need and experience bars, injury names, name and level. Start gives each bar its own material
 * from barShader, and Update then refreshes the avatar and the values every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class uiStatusWindowController : MonoBehaviour
{
    gameController gameController;

    [System.Serializable]
    public struct PonyIcon
    {
        public Image baseHeadSprite;
        public Image[] baseBodySprite;
        public Image baseEyeLSprite;
        public Image baseEyeRSprite;
    }

    public PonyIcon icon;

    public GameObject waterBar;
    public GameObject foodBar;
    public GameObject sleepBar;
    public GameObject toiletBar;
    public GameObject moodBar;
    public GameObject healthBar;
    public GameObject expBar;
    public Shader barShader;

    public GameObject[] injureLabelList;
    public GameObject ponyNameLabel;
    public GameObject ponyLevelLabel;

    /// <summary>
    /// The controller lookup must come first; SetAvatar and SetValues do nothing while it is null.
    /// </summary>
    void Start()
    {
        gameController = GameObject.FindObjectOfType<gameController>();

        SetMaterials();

        SetAvatar();
        SetValues();
    }

    void Update()
    {
        SetAvatar();
        SetValues();
    }

    /// <summary>
    /// Update stops running once the window's GameObject is inactive.
    /// </summary>
    public void closeButton()
    {
        this.gameController.SAC.playButtonSound();
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each bar gets its own material instance, so setting a shader property on one bar leaves the
    /// others unchanged; SetValues relies on these materials.
    /// </summary>
    void SetMaterials()
    {
        waterBar.GetComponent<Image>().material = new Material(barShader);
        foodBar.GetComponent<Image>().material = new Material(barShader);
        sleepBar.GetComponent<Image>().material = new Material(barShader);
        toiletBar.GetComponent<Image>().material = new Material(barShader);
        moodBar.GetComponent<Image>().material = new Material(barShader);
        healthBar.GetComponent<Image>().material = new Material(barShader);
        expBar.GetComponent<Image>().material = new Material(barShader);
    }

    void SetAvatar()
    {
        if (gameController != null)
        {
            // The head and all body pieces take the body colour, and both eyes take the eye
            // colour.
            ponyController pc = gameController.poniesList[0].GetComponent<ponyController>();

            icon.baseHeadSprite.color = pc.currentPonyState.ponyBodyColor;

            for (int i = 0; i < icon.baseBodySprite.Length; i++)
            {
                icon.baseBodySprite[i].color = pc.currentPonyState.ponyBodyColor;
            }

            icon.baseEyeLSprite.color = pc.currentPonyState.ponyEyesColor;
            icon.baseEyeRSprite.color = pc.currentPonyState.ponyEyesColor;
        }
    }

    /// <summary>
    /// Values are divided by 100 into a fill fraction, e.g. a waterValue of 75 sets _MaxX to 0.75;
    /// experience writes _MaxY instead.
    /// </summary>
    void SetValues()
    {
        if (gameController != null)
        {
            ponyController pc = gameController.poniesList[0].GetComponent<ponyController>();

            waterBar.GetComponent<Image>().material.SetFloat("_MaxX", pc.currentPonyState.waterValue / 100f);
            foodBar.GetComponent<Image>().material.SetFloat("_MaxX", pc.currentPonyState.foodValue / 100f);
            sleepBar.GetComponent<Image>().material.SetFloat("_MaxX", pc.currentPonyState.sleepValue / 100f);
            toiletBar.GetComponent<Image>().material.SetFloat("_MaxX", pc.currentPonyState.toiletValue / 100f);
            moodBar.GetComponent<Image>().material.SetFloat("_MaxX", pc.currentPonyState.moodValue / 100f);
            healthBar.GetComponent<Image>().material.SetFloat("_MaxX", pc.currentPonyState.hpValue / 100f);
            expBar.GetComponent<Image>().material.SetFloat("_MaxY", pc.currentPonyState.xpValue / 100f);

            //Set health injures
            for (int i = 0; i < injureLabelList.Length; i++)
                injureLabelList[i].SetActive(false);

            // All labels are hidden first, then one label per injury is filled in order, so the
            // injury count must not exceed injureLabelList's length.
            ponyHealthStats phs = pc.healthStats;

            for (int i = 0; i < phs.injureList.Count; i++)
            {
                injureLabelList[i].GetComponent<Text>().text = phs.injureList[i].name;
                injureLabelList[i].SetActive(true);
            }

            ponyNameLabel.GetComponent<Text>().text = pc.currentPonyState.nameValue;
            ponyLevelLabel.GetComponent<Text>().text = pc.currentPonyState.lvlValue.ToString();
        }
    }
}
