/*
 * Drives the gear customization screen. DataSaver equipments holds one state per item in each
 * category: negative hides it, 0 is locked and shows its unlock icon, 1 can be bought, 2 is owned
 * and 3 is owned and worn. SetUsingIndex keeps one worn item per category. Selecting an item
 * previews it on the temp and view materials, and only owned items are also put on the using
 * materials and saved. Ball trails follow the ball index and socks follow the pants index. In the
 * WorldCup game, ball index 1 or 11 and up uses the sphere model and the others use the hex one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomizationManager : MonoBehaviour
{
    public enum GearType
	{
		SHIRT,
		PANTS,
		BOOTS,
		BALLS,
		TRAILS,
		SOCKS
	}

	[Space]
	[Header("Game Resources")]
	[Tooltip("Indicate which folder in Resources are we going to take the textures from")]
	public string game = "WorldCup";

    [System.Serializable]
    public class Objetos
    {
        /// <summary>
        /// Icons for one category, indexed like that category's list in equipments. precio holds
        /// the coin price at the same index.
        /// </summary>
        public Sprite[] imagen;
        public int[] precio;
    }

    public Objetos[] imagenes;
	[Space]
    public Material[] tempMats, usingMats;
    public Material viewSocks, usingSocks, viewEsf, usingEsf, viewHex, usingHex;
    public GameObject sphereBall, hexBall;
	[Space]
    public Sprite checkedSprite;
    public Sprite lockedSprite;
    public Sprite[] toUnlockIcons;
    public GameObject toDisable;
    public GameObject unlockWarning;
	[Space]
    public Transform content;
    public Text priceText;
    public GameObject noCoinsWindow;

    private AudioSource audioSource;

    private int selectedItemNumber;
    private int selectedItemType;
    private int maxEquips;

	private bool _isWorldCup = false;

    private Color unlockedColor, lockedColor;
    /// <summary>
    /// Worn index per category as last saved. SaveEquipment compares against it to detect changes.
    /// </summary>
    private List<int> currentGear;

    /// <summary>
    /// Must run before SelectItemsType, which relies on maxEquips set here. It records the worn
    /// index for categories 0 to 3 and applies each texture to both preview and worn materials.
    /// </summary>
    public void SetMaterials()
    {
        currentGear = new List<int>();
        // The last child of content is always hidden, so maxEquips − 1 slots hold items.
        maxEquips = content.childCount;

        for (int gearIndex = 0; gearIndex < 4; gearIndex++)
        {
            currentGear.Add(GetUsingIndex(gearIndex));

            var tex = ResourceLoader.GetGearTexture(game, (GearType)gearIndex, currentGear[gearIndex]);
            if(gearIndex == 3)
            {
				if(_isWorldCup)
				{
					// Ball index 1 or 11 and up uses the sphere model and its materials; the rest
					// use the hex model.
					if(currentGear[gearIndex] == 1 || currentGear[gearIndex] >= 11)
					{
						usingEsf.mainTexture = tex;
						viewEsf.mainTexture = tex;

						sphereBall.SetActive(true);
						hexBall.SetActive(false);
					}
					else
					{
						usingHex.mainTexture = tex;
						viewHex.mainTexture = tex;

						sphereBall.SetActive(false);
						hexBall.SetActive(true);
					}
				}
				else
				{
					usingMats[gearIndex].mainTexture = tex;
					tempMats[gearIndex].mainTexture = tex;
				}

				// The trail texture shares the ball index.
				usingMats[4].mainTexture = ResourceLoader.GetGearTexture(game, GearType.TRAILS, currentGear[gearIndex]);
			}
			else
			{
				usingMats[gearIndex].mainTexture = tex;
				tempMats[gearIndex].mainTexture = tex;
			}
            // The socks texture follows the pants index.
            if (gearIndex == 1)
            {
                tex = ResourceLoader.GetGearTexture(game, GearType.SOCKS, currentGear[gearIndex]);
                usingSocks.mainTexture = tex;
                viewSocks.mainTexture = tex;
            }
        }

    }

    void Awake()
    {

		_isWorldCup = game == "WorldCup";

        unlockedColor = new Color(1, 1, 1);
        lockedColor = new Color(0.25f, 0.25f, 0.25f);
    }

    private void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // Opens on category 0.
        SelectItemsType(0);
    }

    public void SelectItemsType(int itemType)
    {
        selectedItemType = itemType;

        var sizeSkin = imagenes[selectedItemType].imagen.Length;

        // A slot shows only if the category has an icon for it and its state is not negative.
        // Items beyond maxEquips − 1 get no slot.
        for (int i = 0; i < maxEquips - 1; i++)
        {
            if(i< sizeSkin)
            {
                if(DataSaver.instance.equipments[itemType][i] >= 0)
                {
                    if (!content.GetChild(i).gameObject.activeInHierarchy)
                        content.GetChild(i).gameObject.SetActive(true);

                    content.GetChild(i).GetChild(0).GetComponent<Image>().sprite = imagenes[selectedItemType].imagen[i];

                    // Pants icons are drawn larger than those of other categories.
                    if (itemType == 1)
                        content.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(50f, 45f); 
                    else
                        content.GetChild(i).GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 37.5f);
                }
                else
                {
                    content.GetChild(i).gameObject.SetActive(false);
                }
            }
            else
            {
                content.GetChild(i).gameObject.SetActive(false);
            }
        }

		content.GetChild(maxEquips - 1).gameObject.SetActive(false);

		// Reselects the worn item, which also refreshes the materials and saves.
		SelectEquip(GetUsingIndex(itemType));

        // CheckLocks runs first because it clears the overlay on owned items; CheckSelected then
        // puts the check mark on the worn one.
        CheckLocks();
        CheckSelected();
    }

    public void SelectEquip(int number)
    {
        GetComponent<AudioSource>().Play();
        selectedItemNumber = number;
        int itemState = DataSaver.instance.equipments[selectedItemType][selectedItemNumber];
        var tex = ResourceLoader.GetGearTexture(game, (GearType)selectedItemType, selectedItemNumber);
		//Viewer
		if (itemState >= 2)
        {
            // An owned item goes on both preview and worn materials and becomes the worn item.
            if(selectedItemType == 3)
            {
				if(_isWorldCup)
				{
					if(number == 1 || number >= 11)
					{
						sphereBall.SetActive(true);
						hexBall.SetActive(false);

						usingEsf.mainTexture = tex;
						viewEsf.mainTexture = tex;
					}
					else
					{
						sphereBall.SetActive(false);
						hexBall.SetActive(true);

						usingHex.mainTexture = tex;
						viewHex.mainTexture = tex;
					}
				}
				else
				{
					tempMats[selectedItemType].mainTexture = tex;
					usingMats[selectedItemType].mainTexture = tex;
				}

				usingMats[4].mainTexture = ResourceLoader.GetGearTexture(game, GearType.TRAILS, selectedItemNumber);
            }
            else
            {
				tempMats[selectedItemType].mainTexture = tex;
				usingMats[selectedItemType].mainTexture = tex;
            }

            toDisable.SetActive(false);
            unlockWarning.SetActive(false);

            // Demotes the previously worn item to 2 and marks this one 3 before saving.
            SetUsingIndex(number);
            if (selectedItemType == 1)
            {
                tex = ResourceLoader.GetGearTexture(game, GearType.SOCKS, selectedItemNumber);
                viewSocks.mainTexture = tex;
                usingSocks.mainTexture = tex;
            }
            CheckSelected();
            DataSaver.instance.SaveData();
        }
        else
        {
			// An item that is not owned is only previewed; worn materials and saved data stay as
			// they are.
			if (selectedItemType == 3)
			{
				if(_isWorldCup)
				{
					if(number == 1 || number >= 11)
					{
						viewEsf.mainTexture = tex;
						sphereBall.SetActive(true);
						hexBall.SetActive(false);
					}
					else
					{
						viewHex.mainTexture = tex;
						sphereBall.SetActive(false);
						hexBall.SetActive(true);
					}
				}
				else
				{
					viewEsf.mainTexture = tex;
				}
			}
            else
			{
				tempMats[selectedItemType].mainTexture = tex;
                if(selectedItemType == 1)
                    viewSocks.mainTexture = ResourceLoader.GetGearTexture(game, GearType.SOCKS, selectedItemNumber);
            }

            // State 1 shows the price with the purchase panel. State 0 shows the unlock panel with
            // the category's unlock icon.
            if (itemState == 1)
            {
                priceText.text = imagenes[selectedItemType].precio[number].ToString();
                toDisable.SetActive(true);
                unlockWarning.SetActive(false);
            }
            else
            {
                unlockWarning.SetActive(true);
                toDisable.SetActive(false);

                unlockWarning.transform.GetChild(0).GetComponent<Image>().sprite = toUnlockIcons[selectedItemType];
            }
        }
    }

    /// <summary>
    /// Child 0 is the icon and child 1 the overlay. States below 2 get the lock, and states below 1
    /// are also dimmed.
    /// </summary>
    void CheckLocks()
    {
        for (int i = 0; i < imagenes[selectedItemType].imagen.Length; i++)
        {
            int equipState = DataSaver.instance.equipments[selectedItemType][i];
            if (equipState < 2)
            {
                content.GetChild(i).GetChild(1).GetComponent<Image>().sprite = lockedSprite;
                content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = true;

                if (equipState < 1)
                {
                    content.GetChild(i).GetChild(0).GetComponent<Image>().color = lockedColor;
                }
                else
                {
                    content.GetChild(i).GetChild(0).GetComponent<Image>().color = unlockedColor;
                }
            }
            else
                content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Only touches owned items: a worn item (3) shows the check sprite, an owned one (2) hides the
    /// overlay.
    /// </summary>
    void CheckSelected()
    {
        for (int i = 0; i < imagenes[selectedItemType].imagen.Length; i++)
        {
            if (DataSaver.instance.equipments[selectedItemType][i] >= 2)
            {
                if (DataSaver.instance.equipments[selectedItemType][i] >= 3)
                {
                    content.GetChild(i).GetChild(1).GetComponent<Image>().sprite = checkedSprite;
                    content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = true;
                }
                else
                    content.GetChild(i).GetChild(1).GetComponent<Image>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Buys the previewed item with coins and wears it at once.
    /// </summary>
    public void PurchaseSelected()
    {
        if (DataSaver.instance.coins >= imagenes[selectedItemType].precio[selectedItemNumber])
        {
            DataSaver.instance.coins -= imagenes[selectedItemType].precio[selectedItemNumber];
            // Set to 3 directly; SetUsingIndex below demotes the item worn before.
            DataSaver.instance.equipments[selectedItemType][selectedItemNumber] = 3;

            TopBarControl.UpdateTopBar();

            SetUsingIndex(selectedItemNumber);
            // Updating the record keeps SaveEquipment from counting the purchase as a change.
            currentGear[selectedItemType] = selectedItemNumber;
            // Redraws the list, which also reselects and saves the new item.
            SelectItemsType(selectedItemType);

            DataSaver.instance.SaveData();
            if (FacebookManager.Instance.IsUserLogged())
            {
                // Syncs user data and equipment to the online database when the user is logged in.
                DataBaseManager.Instance.UpdateUserData(false);
                DataBaseManager.Instance.UpdateUserEquipment();
            }
        }
        else
        {
            noCoinsWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Categories 4 and up map to 3, so trails share the ball's index. Returns the last index whose
    /// state is 3, or 0 when none is worn.
    /// </summary>
    int GetUsingIndex(int category)
    {
        if (category >= 4)
            category = 3;

        int index = 0;
        for (int i = 0; i < DataSaver.instance.equipments[category].Count; i++)
        {
            if (DataSaver.instance.equipments[category][i] == 3)
                index = i;
        }

        return index;
    }

    /// <summary>
    /// Works on selectedItemType. Every worn entry drops to 2 before itemNumber is set to 3, so
    /// exactly that one item stays worn.
    /// </summary>
    void SetUsingIndex(int itemNumber)
    {
        for (int i = 0; i < DataSaver.instance.equipments[selectedItemType].Count; i++)
        {
            if (DataSaver.instance.equipments[selectedItemType][i] == 3)
            {
                DataSaver.instance.equipments[selectedItemType][i] = 2;
            }
        }
        DataSaver.instance.equipments[selectedItemType][itemNumber] = 3;
    }

	/// <summary>
	/// Stops at the first category whose worn index differs from the record and updates that entry,
	/// then saves and syncs once.
	/// </summary>
	public void SaveEquipment()
	{
		bool _modified = false;
		for(int gearIndex = 0; gearIndex < 4 && !_modified; gearIndex++)
		{
			var newGear = GetUsingIndex(gearIndex);
			if(newGear != currentGear[gearIndex])
			{
				_modified = true;
				currentGear[gearIndex] = newGear;
			}
		}
		if(_modified)
		{
			DataSaver.instance.SaveData();

			if (FacebookManager.Instance.IsUserLogged())
				DataBaseManager.Instance.UpdateUserEquipment();
		}
	}

	/// <summary>
	/// Puts every worn item back on both preview and worn materials, replacing any preview of an
	/// item that is not owned.
	/// </summary>
	public void ViewCurrent()
	{

		for (int gearIndex = 0; gearIndex < 4; gearIndex++)
        {
            var usingIndex = GetUsingIndex(gearIndex);

            var tex = ResourceLoader.GetGearTexture(game, (GearType)gearIndex, usingIndex);
            if (gearIndex == 3)
            {
                if (_isWorldCup)
                {
                    if (usingIndex == 1 || usingIndex >= 11)
                    {
                        usingEsf.mainTexture = tex;
                        viewEsf.mainTexture = tex;

                        sphereBall.SetActive(true);
                        hexBall.SetActive(false);
                    }
                    else
                    {
                        usingHex.mainTexture = tex;
                        viewHex.mainTexture = tex;

                        sphereBall.SetActive(false);
                        hexBall.SetActive(true);
                    }
                }
                else
                {
                    usingMats[gearIndex].mainTexture = tex;
                    tempMats[gearIndex].mainTexture = tex;
                }

                usingMats[4].mainTexture = ResourceLoader.GetGearTexture(game, GearType.TRAILS, usingIndex);
            }
            else
            {
                usingMats[gearIndex].mainTexture = tex;
                tempMats[gearIndex].mainTexture = tex;
				if(gearIndex == 1)
				{
					tex = ResourceLoader.GetGearTexture(game, GearType.SOCKS, usingIndex);
					usingSocks.mainTexture = tex;
					viewSocks.mainTexture = tex;
				}
            }
        }
	}
}
