/*
 * Drives one cell of the skin shop grid. Fill sets the picture, texts and cost, then shows exactly
 * one of four buttons (use, cancel, buy, locked) from the unlock strings in Items. A veteran skin
 * that is not unlocked shows locked, while a primitive one shows buy. CheckAfterIcloud redraws the
 * buttons after the unlock strings change, and also gives the selected skin its cancel button.
 * Button clicks hand this item to the skin manager.
 */
using UnityEngine;
using UnityEngine.UI;

public enum SkinType
{
    Veteran,
    Primative
}

public class SkingGridItem : MonoBehaviour {



	public Image skinImage;
	public Text nameText;
	public Text coinText;
	public Text levelText;

	public GameObject useBtn;
	public GameObject cancelBtn;
	public GameObject buyBtn;
	public GameObject lockedBtn;

	public int skinId;
	public SkinType skinType;

	public int cost;

	/// <summary>
	/// Fill never shows the cancel button, so the selected skin is marked only through
	/// CheckAfterIcloud or SetAsCancel.
	/// </summary>
	public void Fill(int ID, Sprite image, string skinName, string levelNumber, int _cost, SkinType skintype) {
		skinId = ID;
		skinType = skintype;
		skinImage.sprite = image;
		nameText.text = skinName;
		levelText.text = "Level " + levelNumber;
		useBtn.SetActive(false);
		cancelBtn.SetActive(false);
		buyBtn.SetActive(false);
		lockedBtn.SetActive(false);
		cost = _cost;
		coinText.text = cost.ToString();
		if (skinType == SkinType.Veteran) {
			// The test matches an id only with an underscore on each side, so id 1 does not match
			// inside "_12_".
			if (Items.unlockedExperienceSkins.Contains("_" + skinId.ToString() + "_")) {
				useBtn.SetActive(true);
			} else {
				lockedBtn.SetActive(true);
			}
		} else if (skinType == SkinType.Primative) {
			if (Items.unlockedPrimativeSkins.Contains("_" + skinId.ToString() + "_")) {
				useBtn.SetActive(true);
			} else {
				buyBtn.SetActive(true);
			}
		}
	}

	public void CheckAfterIcloud() {
		useBtn.SetActive(false);
		cancelBtn.SetActive(false);
		buyBtn.SetActive(false);
		lockedBtn.SetActive(false);
		if (skinType == SkinType.Veteran) {
			if (Items.unlockedExperienceSkins.Contains("_" + skinId.ToString() + "_")) {
                // Type index 1 is paired with veteran skins here and 0 with primitive ones below;
                // only the skin matching both type and id gets cancel.
                if (Items.lastSelectedSkinTypeIndex == 1 && Items.lastSelectedSkinID == skinId) {
					cancelBtn.SetActive(true);
                }
                else
                {
					useBtn.SetActive(true);
                }
			} else {
				lockedBtn.SetActive(true);
			}
		} else if (skinType == SkinType.Primative) {
			if (Items.unlockedPrimativeSkins.Contains("_" + skinId.ToString() + "_")) {
                if (Items.lastSelectedSkinTypeIndex == 0 && Items.lastSelectedSkinID == skinId)
                {
					cancelBtn.SetActive(true);
				} else {
					useBtn.SetActive(true);
				}
			} else {
				buyBtn.SetActive(true);
			}
		}
	}

	public void SetAsUse() {
		useBtn.SetActive(true);
		cancelBtn.SetActive(false);
		buyBtn.SetActive(false);
		lockedBtn.SetActive(false);
	}

	public void SetAsCancel() {
		useBtn.SetActive(false);
		cancelBtn.SetActive(true);
		buyBtn.SetActive(false);
		lockedBtn.SetActive(false);
	}


	public void Select() {
		GameManager.instance.skinManager.ChangeMySkin(this);
	}

	public void Cancel() {
		GameManager.instance.skinManager.CancelMySkin();
	}

	public void Buy() {
		GameManager.instance.skinManager.BuySkin(this);
	}

}
