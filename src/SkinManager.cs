/*
 * Builds the skin shop and tracks the chosen skin. Start fills two horizontal grids and then
 * restores the last choice saved in Items. The first grid holds 20 XP skins named from the
 * XpSkinNames resource; the second holds one premium skin per line of PrimativeSkins. Selecting,
 * buying or cancelling a skin updates selectedSkinPrefab, selectedSkinColor, the preview images
 * and the saved choice. Player splits instantiate selectedSkinPrefab, and GetRandomEnemySkin picks
 * skins for others. Skin IDs are 1-based, and 0 means the default skin.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class SkinManager : MonoBehaviour
{
    public GameObject defaultSkinPrefab;
    public Color defaultSkinColor;

    public GameObject skinGridItem;

    public List<Sprite> xpSkinSprites;
    public List<GameObject> xpSkinPrefabs;
    public List<Color> xpSkinColors;

    public List<SkingGridItem> xpSkinItems = new List<SkingGridItem>();

    public RectTransform xpSkinGrid;
    private TextAsset textAsset;

    private string[] xpSkinNames;

    public List<Sprite> prSkinSprites;
    public List<GameObject> prSkinPrefabs;
    public List<Color> prSkinPrebafsColors;

    public List<SkingGridItem> prSkinItems = new List<SkingGridItem>();
    private string[] premiumSkins;
    public RectTransform prSkinGrid;
    private List<string> premiumSkinNames;
    private List<string> premiumCoins;

    public GameObject selectedSkinPrefab;
    public Color selectedSkinColor;

    public SkingGridItem selectedSkingGridItem;


    public List<GameObject> skinPrefabs;
    public int selectedSkinIndex;
    public Image skinUIimage;

    void Start()
    {
        textAsset = Resources.Load("XpSkinNames") as TextAsset;
        // Splits on '\n' only, so a trailing newline gives an empty last entry, and Windows line
        // endings leave '\r' on each name.
        xpSkinNames = textAsset.text.Split(new char[] { '\n' });

        xpSkinGrid.sizeDelta = new Vector2(0, 808);
        // The count is fixed at 20, so xpSkinSprites and xpSkinNames need at least 20 entries.
        for (int i = 0; i < 20; i++)
        {
            GameObject go = Instantiate(skinGridItem);
            go.transform.SetParent(xpSkinGrid.transform);
            go.transform.localScale = Vector3.one;
            // Each item widens the grid by 475, so 20 items make it 9500 wide.
            xpSkinGrid.sizeDelta = xpSkinGrid.sizeDelta + new Vector2(475f, 0);
            // IDs are i + 1. The text argument is (i + 1) * 5, e.g. "15" for the third item, and
            // the cost is 0.
            go.GetComponent<SkingGridItem>().Fill((i + 1), xpSkinSprites[i], xpSkinNames[i], "" + ((i + 1) * 5), 0, SkinType.Veteran);
            xpSkinItems.Add(go.GetComponent<SkingGridItem>());
        }

        textAsset = Resources.Load("PrimativeSkins") as TextAsset;
        premiumSkins = textAsset.text.Split(new char[] { '\n' });

        prSkinGrid.sizeDelta = new Vector2(0, 808);

        for (int i = 0; i < premiumSkins.Length; i++)
        {
            GameObject go = Instantiate(skinGridItem);
            go.transform.SetParent(prSkinGrid.transform);
            go.transform.localScale = Vector3.one;
            prSkinGrid.sizeDelta = prSkinGrid.sizeDelta + new Vector2(475f, 0);
            // Each line must read name_cost with an integer cost: "Ruby_250" gives the name "Ruby"
            // and a cost of 250. A line without '_' makes the [1] index throw, and a non-integer
            // cost makes int.Parse throw.
            go.GetComponent<SkingGridItem>().Fill((i + 1), prSkinSprites[i], premiumSkins[i].Split(new char[] { '_' })[0], "" + ((i + 1) * 5), int.Parse(premiumSkins[i].Split(new char[] { '_' })[1]), SkinType.Primative);
            prSkinItems.Add(go.GetComponent<SkingGridItem>());
        }


        // ID 0 keeps the default prefab. Otherwise type index 1 reads the XP (Veteran) lists and 0
        // reads the premium lists, both at index ID - 1.
        if (Items.lastSelectedSkinID == 0)
        {
            selectedSkinPrefab = defaultSkinPrefab;
        }
        else
        {
            if (Items.lastSelectedSkinTypeIndex == 1)
            {
                selectedSkinPrefab = xpSkinPrefabs[Items.lastSelectedSkinID - 1];
                selectedSkingGridItem = xpSkinItems[Items.lastSelectedSkinID - 1];
                selectedSkinColor = xpSkinColors[Items.lastSelectedSkinID - 1];
                selectedSkingGridItem.SetAsCancel();
            }
            else if (Items.lastSelectedSkinTypeIndex == 0)
            {
                selectedSkinPrefab = prSkinPrefabs[Items.lastSelectedSkinID - 1];
                selectedSkingGridItem = prSkinItems[Items.lastSelectedSkinID - 1];
                selectedSkinColor = prSkinPrebafsColors[Items.lastSelectedSkinID - 1];
                selectedSkingGridItem.SetAsCancel();
            }
        }

        // The preview copies the sprite and tint from the chosen prefab's SpriteRenderer.
        skinUIimage.sprite = selectedSkinPrefab.GetComponent<SpriteRenderer>().sprite;
        skinUIimage.color = selectedSkinPrefab.GetComponent<SpriteRenderer>().color;

    }

    public void ChangeMySkin(SkingGridItem newSkinItem)
    {
        if (selectedSkingGridItem != null)
            selectedSkingGridItem.SetAsUse();
        selectedSkingGridItem = newSkinItem;
        selectedSkingGridItem.SetAsCancel();

        if (selectedSkingGridItem.skinType == SkinType.Veteran)
        {
            selectedSkinPrefab = xpSkinPrefabs[selectedSkingGridItem.skinId - 1];
            selectedSkinColor = xpSkinColors[selectedSkingGridItem.skinId - 1];
            // The choice is saved to Items as an ID plus a type index, the same pair Start reads
            // back.
            Items.lastSelectedSkinID = selectedSkingGridItem.skinId;
            Items.lastSelectedSkinTypeIndex = 1;
        }
        else
        {
            selectedSkinPrefab = prSkinPrefabs[selectedSkingGridItem.skinId - 1];
            selectedSkinColor = prSkinPrebafsColors[selectedSkingGridItem.skinId - 1];
            Items.lastSelectedSkinID = selectedSkingGridItem.skinId;
            Items.lastSelectedSkinTypeIndex = 0;
        }

        skinUIimage.sprite = selectedSkinPrefab.GetComponent<SpriteRenderer>().sprite;
        skinUIimage.color = selectedSkinPrefab.GetComponent<SpriteRenderer>().color;

        //Add To Coin Panel
        GameManager.instance.guiManager.earnedSkinImage.sprite = selectedSkinPrefab.GetComponent<SpriteRenderer>().sprite;
        GameManager.instance.guiManager.earnedSkinImage.color = selectedSkinPrefab.GetComponent<SpriteRenderer>().color;
    }

    public void CancelMySkin()
    {
        // Does nothing when nothing is selected. Otherwise it restores the default prefab and
        // color and saves ID 0, which Start treats as the default skin.
        if (selectedSkingGridItem != null)
        {
            selectedSkingGridItem.SetAsUse();
            selectedSkinPrefab = defaultSkinPrefab;
            skinUIimage.sprite = selectedSkinPrefab.GetComponent<SpriteRenderer>().sprite;
            skinUIimage.color = selectedSkinPrefab.GetComponent<SpriteRenderer>().color;
            selectedSkinColor = defaultSkinColor;
            Items.lastSelectedSkinID = 0;
        }
    }

    public void ChangeMySkinWithRecentUnlockedXpSkin(int id)
    {
        ChangeMySkin(xpSkinItems[id - 1]);
    }

    public void BuySkin(SkingGridItem newSkinItem)
    {
        // Coins are checked before anything changes; with too few coins, only the not-enough-coin
        // panel opens.
        if (Items.coinCountPlayerHas >= newSkinItem.cost)
        {
            Items.coinCountPlayerHas -= newSkinItem.cost;
            // Unlocks are stored as an underscore-terminated ID list; buying skin 3 appends "3_".
            Items.unlockedPrimativeSkins += newSkinItem.skinId + "_";

            ChangeMySkin(newSkinItem);
            AnalyticLogManager.UnlockPremiumSkin(newSkinItem.skinId);
        }
        else
        {
            GameManager.instance.guiManager.OpenCoinPanelNotEnoughCoin();
        }
    }

    public void ChangeSkin(int direction)
    {
        selectedSkinIndex += direction;
        // Wraps to the opposite end instead of taking a modulo: with 5 prefabs, index 4 plus 1
        // gives 0, and 0 minus 1 gives 4.
        if (selectedSkinIndex >= skinPrefabs.Count)
            selectedSkinIndex = 0;
        if (selectedSkinIndex < 0)
            selectedSkinIndex = skinPrefabs.Count - 1;
        Items.lastSelectedSkinIndex = selectedSkinIndex;
        skinUIimage.sprite = skinPrefabs[selectedSkinIndex].GetComponent<SpriteRenderer>().sprite;
        skinUIimage.color = skinPrefabs[selectedSkinIndex].GetComponent<SpriteRenderer>().color;
    }

    public Skin GetRandomEnemySkin()
    {
        Skin skin = new Skin();
        // Range(0, 100) returns 0 to 99. Values below 40 (40%) give the default skin, 40 to 74
        // (35%) a premium skin, and 75 to 99 (25%) an XP skin.
        int luck = UnityEngine.Random.Range(0, 100);
        
        if (luck < 40)
        {
            skin.go = defaultSkinPrefab;
            skin.color = defaultSkinColor;
            return skin;
        }

        if (luck < 75)
        {
            // One random index reads both the prefab list and the color list, so the two must stay
            // aligned.
            int id = UnityEngine.Random.Range(0, prSkinPrefabs.Count);
            skin.go = prSkinPrefabs[id];
            skin.color = prSkinPrebafsColors[id];
            return skin;
        }

        int index = UnityEngine.Random.Range(0, xpSkinPrefabs.Count);
        skin.go = xpSkinPrefabs[index];
        skin.color = xpSkinColors[index];
        return skin;
    }
}

/// <summary>
/// Pairs a skin prefab with its tint, as returned by GetRandomEnemySkin.
/// </summary>
public class Skin
{
    public GameObject go;
    public Color color;
}
