using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scroll base saionji.
/// </summary>
public class ScrollBaseSaionji : MonoBehaviour {
	private GameData gameData;

	public Image[] imageButtons;

	// Use this for initialization
	void Awake () {
		gameData = GameObject.FindGameObjectWithTag ("GameData").GetComponent<GameData> ();
	}

	// Use this for initialization
	void Start () {
		name = "baseSaionji";
		MakeSaionjiList ();
	}

	/// <summary>
	/// Makes the saionji list.
	/// </summary>
	private void MakeSaionjiList(){
		// Each button index is also read from gameData.endingUnlockFlgs, so that array needs at
		// least as many entries as there are buttons.
		for (int count = 0; count < imageButtons.Length; count++) {
			if (gameData.endingUnlockFlgs [count]) {
				// Unlocked entries load a numbered sprite: index 0 gives suffix "01a", index 11
				// gives "12a".
				imageButtons [count].sprite = Resources.Load<Sprite> (Constant.ZUKAN_IMAGE_SAIONJI + Constant.ZUKAN_IMAGE_SAIONJI_FILE + (count + 1).ToString ("00") + "a");
			} else {
				// All locked entries share one silhouette sprite.
				imageButtons [count].sprite = Resources.Load<Sprite> (Constant.ZUKAN_IMAGE_SAIONJI + Constant.ZUKAN_IMAGE_SAIONJI_FILE_B);
			}
		}
	}

	/// <summary>
	/// Taps the saionji.
	/// </summary>
	/// <param name="no">No.</param>
	public void TapSaionji(int no){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);
		// ZukanManager renames its object to "ZukanSet" in Start, and this lookup depends on that
		// name.
		ZukanManager zm = GameObject.Find ("ZukanSet").GetComponent<ZukanManager> ();
		zm.TapDetail (ZukanManager.ZUKAN_TAB.SAIONJI, no);
	}
}
