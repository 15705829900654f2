/*
 * Fills the Buumi catalogue buttons at Start, taking each button's unlocked or locked sprite from
 * GameData.buumiUnlockFlg, and opens the BUUMI detail in ZukanManager when a button is tapped.
 */
using UnityEngine;

public class ScrollBaseBuumi : MonoBehaviour {
	private GameData gameData;
	public UnityEngine.UI.Image[] imageButtons;

	void Awake()
	{
		this.gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
	}

	// Use this for initialization
	void Start () {
		this.gameObject.name = "baseBuumi";
		MakeBuumiList ();
	}

	private void MakeBuumiList()
	{
		// The flag array is indexed by button position, so it needs at least as many entries as
		// imageButtons.
		for(int i=0; i<this.imageButtons.Length; i++){
			if(gameData.buumiUnlockFlg[i]) {
				// The "a" suffix marks the unlocked image and "b" the locked one; index 0 maps to
				// file "01".
				this.imageButtons[i].sprite = Resources.Load<Sprite>(Constant.ZUKAN_IMAGE_BUUMI + Constant.ZUKAN_IMAGE_BUUMI_FILE + (i+1).ToString("00") + "a");
			} else {
				this.imageButtons[i].sprite = Resources.Load<Sprite>(Constant.ZUKAN_IMAGE_BUUMI + Constant.ZUKAN_IMAGE_BUUMI_FILE + (i+1).ToString("00") + "b");
			}
		}
	}

	public void TapBuumi(int no)
	{
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON,1.0f);
		ZukanManager zukanManager = GameObject.Find("ZukanSet").GetComponent<ZukanManager>();
		zukanManager.TapDetail (ZukanManager.ZUKAN_TAB.BUUMI,no);
	}
}
