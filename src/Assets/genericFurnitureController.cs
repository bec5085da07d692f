/*
 * Restores and saves a furniture piece's chosen sprite and X position in PlayerPrefs, keyed by
 * scene name, categoryID and itemID. It also swaps in the highlighted icon while the game
 * controller reports custom items pressed. Awake loads, and loading ends by saving, so the keys
 * exist from the first run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class genericFurnitureController : MonoBehaviour
{
    public int categoryID;
    public int itemID;
    public int selectedSprite = -1;
    public bool isMovable = true;
    public bool isCustomizable = true;
    public gameController GC;
    public List<GameObject> collidedObjects = new List<GameObject>();

    void Awake()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }

        // A value of -1 means no sprite has been applied. It stays -1 when the saved choice is not
        // opened, and Update then leaves the sprite alone.
        selectedSprite = -1;

        loadFurniture();
    }

    void loadFurniture()
    {
        if (isCustomizable)
        {
            int savedSprite = 0;

            // Category 3 falls back to sprite 4 when nothing is saved; other categories fall back
            // to sprite 0.
            if (categoryID == 3)
            {
                savedSprite = PlayerPrefs.GetInt(string.Format("furSprite_map{0}_cat{1}_id{2}", SceneManager.GetActiveScene().name, categoryID, itemID), 4);
            }
            else
            {
                savedSprite = PlayerPrefs.GetInt(string.Format("furSprite_map{0}_cat{1}_id{2}", SceneManager.GetActiveScene().name, categoryID, itemID), 0);
            }

            if (GC == null)
			{
			    GC = FindObjectOfType<gameController>();
			}

			if (GC != null && GC.furnitureList[categoryID].isOpened(savedSprite))
            {
                selectedSprite = savedSprite;
                GetComponent<SpriteRenderer>().sprite = GC.furnitureList[categoryID].items[savedSprite].icon;
                // The renderer size is set to the icon's bounds, which SpriteRenderer uses in
                // sliced or tiled draw mode.
                GetComponent<SpriteRenderer>().size = GC.furnitureList[categoryID].items[savedSprite].icon.bounds.size;
            }
        }

        if (isMovable)
        {
            loadFurniturePosition();
        }

        // Writing back right after loading stores defaults for pieces that were never saved
        // before.
        saveFurniture();
    }

    public void saveFurniture()
    {
        if (isCustomizable)
        {
            if (GC.furnitureList[categoryID].isOpened(selectedSprite))
            {
                PlayerPrefs.SetInt(string.Format("furSprite_map{0}_cat{1}_id{2}", SceneManager.GetActiveScene().name, categoryID, itemID), selectedSprite);
                PlayerPrefs.Save();
            }
        }

        if (isMovable)
        {
            // Only X is persisted; Y and Z always come from the scene.
            PlayerPrefs.SetFloat(string.Format("furPositionX_map{0}_cat{1}_id{2}", SceneManager.GetActiveScene().name, categoryID, itemID), transform.position.x);
            PlayerPrefs.Save();
        }
    }

    void loadFurniturePosition()
    {
        if (PlayerPrefs.HasKey(string.Format("furPositionX_map{0}_cat{1}_id{2}", SceneManager.GetActiveScene().name, categoryID, itemID)))
        {
            float posX = PlayerPrefs.GetFloat(string.Format("furPositionX_map{0}_cat{1}_id{2}", SceneManager.GetActiveScene().name, categoryID, itemID), -1);

            // -1 is the missing-value default, so a stored X of exactly -1 keeps the scene
            // position.
            if (posX == -1)
            {
                posX = transform.position.x;
            }

            transform.position = new Vector3(posX, transform.position.y, transform.position.z);
        }
    }

    void Update()
    {
        if (GC == null)
        {
            GC = FindObjectOfType<gameController>();
        }

        if (isCustomizable && selectedSprite != -1)
        {
            if (GC.isCustomItemsPressed)
            {
                // This runs every frame, so the highlighted icon shows exactly while
                // GC.isCustomItemsPressed is true.
                GetComponent<SpriteRenderer>().sprite = GC.furnitureList[categoryID].items[selectedSprite].highlightedIcon;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = GC.furnitureList[categoryID].items[selectedSprite].icon;
            }
        }
    }

    /// <summary>
    /// These 3D callbacks track overlapping Custom Object and Wall objects; List.Remove drops one
    /// entry per exit.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (isMovable)
        {
            if (other.gameObject.tag == "Custom Object" || other.gameObject.tag == "Wall")
            {
                collidedObjects.Add(other.gameObject);
            }
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (isMovable)
        {
            if (other.gameObject.tag == "Custom Object" || other.gameObject.tag == "Wall")
            {
                collidedObjects.Remove(other.gameObject);
            }
        }
    }
}
