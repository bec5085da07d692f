using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Icon strip for choosing a pony. Shows three ponies per page, turns the pages, and points an
/// arrow from each icon toward its pony in the world.
/// </summary>
public class uiSelectPonyModule : MonoBehaviour
{
    public GameObject[] selectPonyButtons;//кнопки иконок
    public GameObject[] arrowButtons;
    cameraController CC;
    gameController GC;

    int currentPage;

    public selectorGraphics[] iconGraphics;

    [System.Serializable]//спрайты для иконок
    public struct selectorGraphics
    {
        public Sprite face;
        public Sprite eyes;
        public Sprite backeyes;
        public Sprite frontFace;
        public Sprite hair;
        public bool flipEyeLayers;
    }

    public Sprite normalSprite;//спрайты кнопок
    public Sprite selectedSprite;
    public Sprite petSprite;
    public Sprite patientSprite;

    int selectedPage = -1;
    int selectedPony = -1;

    private List<GameObject> poniesList = new List<GameObject>();

    /// <summary>
    /// Rotates the icon's pointer child toward the target. The pointer's screen position is turned
    /// into a world point at the current Z layer before the direction is taken. Zero rotation
    /// points right, so a target straight above gives 90 degrees.
    /// </summary>
    void setPointer(int ID, GameObject target)
    {
        GameObject pointer = selectPonyButtons[ID].transform.GetChild(1).gameObject;

        Vector3 dir = target.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(pointer.transform.position.x, pointer.transform.position.y, GC.getCurrentZLayer()));
        dir.Normalize();

        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;//вычислить поворот стрелки на основание положения скорлупы пони на экране

        pointer.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);//уже на рассчитанный угол

    }

    void drawPonyIcons()
    {
        //перерисовать кнопки иконок пони
        for (int i = 0; i < selectPonyButtons.Length; i++)
        {
            // Every button is hidden first, and only filled slots are shown again at the end of
            // the loop. On a short page the remaining buttons stay hidden.
            selectPonyButtons[i].SetActive(false);//выключить отображение кнопок
        }

        poniesList.Clear();
        // The list is rebuilt without null entries. Its indexes therefore do not match
        // GC.poniesList, and onIconClick must index this same cached list.
        poniesList = getActivePoniesList();

        if (poniesList.Count == 0)
            return;

        for (int i = 0; i < 3; i++)//рисуем иконки для 3 первых пони с сохранением странички
        {
            // Slot i on page p shows entry p*3+i. For example, page 2, slot 1 shows pony 7. The
            // count check stops a short last page from reading past the end of the list.
            if (poniesList.Count > currentPage * 3 + i && poniesList[currentPage * 3 + i] != null)
            {
                // The button's child order is fixed: 0 frame, 1 pointer, 2 head, 3 left eye, 4
                // right eye, 5 shell, 6 hair, 7 pet/patient mark, 8 dead mark. Reordering the
                // prefab breaks every GetChild index here.
                Image icon_head = selectPonyButtons[i].transform.GetChild(2).GetComponent<Image>();
                Image icon_eye_l = selectPonyButtons[i].transform.GetChild(3).GetComponent<Image>();
                Image icon_eye_r = selectPonyButtons[i].transform.GetChild(4).GetComponent<Image>();

                Image icon_shell = selectPonyButtons[i].transform.GetChild(5).GetComponent<Image>();

                Image icon_hair = selectPonyButtons[i].transform.GetChild(6).GetComponent<Image>();

                icon_head.color = poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.ponyBodyColor;
                icon_hair.color = poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.ponyHairColor;

                // The animal type indexes iconGraphics, so there must be an entry for every type.
                // Whichever layer carries the eyes sprite gets the eye colour, and the layer
                // carrying backeyes stays white.
                if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].flipEyeLayers)
                {
                    icon_eye_r.color = poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.ponyEyesColor;
                    icon_eye_l.color = Color.white;
                }
                else
                {
                    icon_eye_r.color = Color.white;
                    icon_eye_l.color = poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.ponyEyesColor;
                }

                if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].face != null)//если подходящий спрайт найден
                {
                    icon_head.sprite = iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].face;//принимаем его для иконки
                    icon_head.enabled = true;
                }
                else
                    icon_head.enabled = false;

                // With flipEyeLayers the eyes sprite goes to the right layer and backeyes to the
                // left. Otherwise they are swapped. A missing sprite disables that layer instead
                // of showing a stale one.
                if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].flipEyeLayers)//если слои глаз поменяны местами
                {
                    if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].eyes != null)//если подходящий спрайт найден
                    {
                        icon_eye_r.sprite = iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].eyes;//принимаем его для иконки
                        icon_eye_r.enabled = true;
                    }
                    else
                        icon_eye_r.enabled = false;

                    if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].backeyes != null)//если подходящий спрайт найден
                    {
                        icon_eye_l.sprite = iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].backeyes;//принимаем его для иконки
                        icon_eye_l.enabled = true;
                    }
                    else
                        icon_eye_l.enabled = false;
                }
                else
                {
                    if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].eyes != null)//если подходящий спрайт найден
                    {
                        icon_eye_l.sprite = iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].eyes;//принимаем его для иконки
                        icon_eye_l.enabled = true;
                    }
                    else
                        icon_eye_l.enabled = false;

                    if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].backeyes != null)//если подходящий спрайт найден
                    {
                        icon_eye_r.sprite = iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].backeyes;//принимаем его для иконки
                        icon_eye_r.enabled = true;
                    }
                    else
                        icon_eye_r.enabled = false;
                }


                if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].frontFace != null)//если подходящий спрайт найден
                {
                    icon_shell.sprite = iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].frontFace;//принимаем его для иконки
                    icon_shell.enabled = true;
                }
                else
                    icon_shell.enabled = false;

                if (iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].hair != null)//если подходящий спрайт найден
                {
                    icon_hair.sprite = iconGraphics[poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.animalType].hair;//принимаем его для иконки
                    icon_hair.enabled = true;
                }
                else
                    icon_hair.enabled = false;

                setPointer(i, poniesList[currentPage * 3 + i].GetComponent<ponyController>().armature.body);//разместить указатель расстояния до пони относительно её положения в кнопок иконок пони

                // The dead mark and the pet/patient mark are mutually exclusive. Only living
                // ponies get the pet or patient sprite.
                selectPonyButtons[i].transform.GetChild(8).gameObject.SetActive(poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.isDead());

                if (!poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.isDead())//если не мертв, то показать пометку пони как питомца
                {
                    selectPonyButtons[i].transform.GetChild(7).GetComponent<Image>().sprite = poniesList[currentPage * 3 + i].GetComponent<ponyController>().currentPonyState.isPatient ? this.patientSprite : this.petSprite;//устанавливаем текущую картинку кнопки
                    selectPonyButtons[i].transform.GetChild(7).gameObject.SetActive(true);
                }
                else
                    selectPonyButtons[i].transform.GetChild(7).gameObject.SetActive(false);

                selectPonyButtons[i].SetActive(true);
            }
        }

        for (int i = 0; i < selectPonyButtons.Length; i++)//перерисовать кнопки в их исходное положение
        {
            selectPonyButtons[i].transform.GetChild(0).GetComponent<Image>().sprite = normalSprite;
        }

        // selectedPage stays -1 until the first click, so no button is highlighted before then.
        // The highlight appears only while the page that was selected is the one on screen.
        if (selectedPage == currentPage)//если кнопка на активной для текущей страницы
            selectPonyButtons[selectedPony].transform.GetChild(0).GetComponent<Image>().sprite = selectedSprite;//нарисовать выделение
    }

    public void onIconClick(int buttonID)
    {
        int selectedPonyID = currentPage * 3 + buttonID;

        // Clicks do nothing without a camera controller or while hint mode is active.
        if (CC != null)//если найден контроллер управления камерой
        {
            if (!CC.customHintsMode)//если не активен режим подсказок
            {
                selectedPony = buttonID;
                selectedPage = currentPage;

                // Drag state is cleared before the camera is focused, so no pony or object stays
                // attached to the cursor.
                GC.draggablePony = null;
                GC.draggableObject = null;

                CC.focusPony(poniesList[selectedPonyID]);//курсор камеры ставится на выбраную пони

                CC.customFollowMode = true;//позволить игроку перемещать камеру
            }
            else
                return;
        }
    }

    int getPoniesOnMap()
    {
        return getActivePoniesList().Count;
    }

    List<GameObject> getActivePoniesList()
    {
        List<GameObject> availablePonies = new List<GameObject>();
        availablePonies.Clear();

        if (GC.poniesList.Length <= 0)
            return new List<GameObject>();

        for (int i = 0; i < GC.poniesList.Length; i++)
        {
            if (GC.poniesList[i] != null)
                availablePonies.Add(GC.poniesList[i]);
        }

        return availablePonies;
    }

    public void nextPage()
    {
        if (GC.poniesList.Length <= 0)
            return;

        // One page per three ponies, rounded up. For example, 7 ponies give 3 pages, indexes 0 to
        // 2.
        int maxPonyPages = Mathf.CeilToInt(getPoniesOnMap() / 3f);//вычислить количество страниц для возможных иконок пони

        // Max(0, ...) keeps the upper bound at zero when every entry is null and the page count is
        // 0.
        currentPage = Mathf.Clamp(currentPage + 1, 0, Mathf.Max(0, maxPonyPages - 1)); //сместить номер страницы в меню иконок пони

        drawPonyIcons();//перерисовать кнопки интерфейса выбора пони

        setArrowVisible();
    }

    public void prevPage()
    {
        if (GC.poniesList.Length <= 0)
            return;

        int maxPonyPages = Mathf.CeilToInt(getPoniesOnMap() / 3f);//вычислить количество страниц для возможных иконок пони

        currentPage = Mathf.Clamp(currentPage - 1, 0, maxPonyPages); //сместить номер страницы в меню иконок пони

        drawPonyIcons();//перерисовать кнопки интерфейса выбора пони

        setArrowVisible();
    }

    public void setArrowVisible()//установка видимости кнопок, в зависимости от номера страниц
    {
        // This holds the last page index, not the count. For example, 4 ponies give 1.
        int maxPonyPages = Mathf.CeilToInt(getPoniesOnMap() / 3f) - 1;//вычислить количество страниц для возможных иконок пони

        if (getPoniesOnMap() > 0)
        {
            // arrowButtons[0] steps back and [1] steps forward. The back arrow is hidden on page 0
            // and the forward arrow on the last page. Both are hidden when there is a single page
            // or no ponies.
            if (currentPage == 0 && maxPonyPages != 0)
            {
                arrowButtons[0].SetActive(false);
                arrowButtons[1].SetActive(true);
            }
            else if (currentPage == 0 && maxPonyPages == 0)
            {
                arrowButtons[0].SetActive(false);
                arrowButtons[1].SetActive(false);
            }
            else if (currentPage == maxPonyPages)
            {
                arrowButtons[0].SetActive(true);
                arrowButtons[1].SetActive(false);
            }
            else
            {
                arrowButtons[0].SetActive(true);
                arrowButtons[1].SetActive(true);
            }
        }
        else
        {
            arrowButtons[0].SetActive(false);
            arrowButtons[1].SetActive(false);
        }



    }

    public void updateModule()//для включения/выключения модуля после обновления отображения
    {

        // The controllers are found lazily, because this may run before they are cached.
        if (CC == null)
            CC = GameObject.FindObjectOfType<cameraController>();


        if (GC == null)
            GC = GameObject.FindObjectOfType<gameController>();


        // Checks the array length, not the non-null count. A list made only of null entries keeps
        // the module active with no icons.
        if (GC.poniesList.Length <= 0)//если на карте нет пони
        {
            this.gameObject.SetActive(false);
            return;//больше рисовать ничего не нужно
        }
        else
        {
            setArrowVisible();

            drawPonyIcons();//перерисовать иконки пони
        }
    }

    /// <summary>
    /// Ponies move between redraws, so the pointers are re-aimed every frame from the cached list.
    /// The same bounds check as drawPonyIcons applies.
    /// </summary>
    void Update()//для обновления указателей пони на холсте
    {
        if (poniesList.Count <= 0)
            return;

        for (int i = 0; i < 3; i++)//рисуем иконки для 3 первых пони с сохранением странички
        {
            if (poniesList.Count > currentPage * 3 + i && poniesList[currentPage * 3 + i] != null)
            {
                setPointer(i, poniesList[currentPage * 3 + i].GetComponent<ponyController>().armature.body);//разместить указатель расстояния до пони относительно её положения в кнопок иконок пони
            }
        }
    }
}
