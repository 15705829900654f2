/*
 * Fills the couple catalogue buttons at Start, using GameData.itemUnlockFlgs to pick each button's
 * unlocked or locked sprite, and opens the COUPLE detail in ZukanManager when a button is tapped.
 */
using UnityEngine;

public class ScrollBaseCouple : MonoBehaviour {
	private GameData gameData;
	public UnityEngine.UI.Image[] imageButtons;

	void Awake()
	{
		this.gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
	}

	// Use this for initialization
	void Start () {
		this.gameObject.name = "baseCouple";
		MakeCoupleList ();
	}

	private void MakeCoupleList()
	{
		for(int i=0; i<this.imageButtons.Length; i++){
			// Couples read the item unlock flags, one per button in the same order; index i maps
			// to file number i+1, so i = 4 gives "05a" or "05b".
			if(gameData.itemUnlockFlgs[i]) {
				this.imageButtons[i].sprite = Resources.Load<Sprite>(Constant.ZUKAN_IMAGE_COUPLE + Constant.ZUKAN_IMAGE_COUPLE_FILE + (i+1).ToString("00") + "a");
			} else {
				this.imageButtons[i].sprite = Resources.Load<Sprite>(Constant.ZUKAN_IMAGE_COUPLE + Constant.ZUKAN_IMAGE_COUPLE_FILE + (i+1).ToString("00") + "b");
			}
		}
	}

	public void TapCouple(int no)
	{
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON,1.0f);
		ZukanManager zukanManager = GameObject.Find("ZukanSet").GetComponent<ZukanManager>();
		// ZukanSet is looked up on every tap, so that object must exist in the scene when a button
		// fires.
		zukanManager.TapDetail (ZukanManager.ZUKAN_TAB.COUPLE,no);
	}

	// Update is called once per frame
	void Update () {

	}
}
