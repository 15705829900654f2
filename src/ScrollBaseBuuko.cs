/*
 * Shows one image button per Buuko entry, giving each an unlocked or locked sprite from the shared
 * GameData flags when the scene starts, and sends taps to ZukanManager's detail view under the
 * BUUKO tab.
 */
using UnityEngine;

public class ScrollBaseBuuko : MonoBehaviour {
	private GameData gameData;
	public UnityEngine.UI.Image[] imageButtons;

	void Awake()
	{
		// Cached in Awake so that MakeBuukoList, run from Start, can read the unlock flags.
		this.gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
	}

	// Use this for initialization
	void Start () {
		this.gameObject.name = "baseBuuko";
		MakeBuukoList ();
	}

	private void MakeBuukoList()
	{
		for(int i=0; i<this.imageButtons.Length; i++){
			if(gameData.buukoUnlockFlgs[i]) {
				// Button i reads flag i and uses a 1-based two-digit file number, so i = 2 loads
				// "03a" when unlocked and "03b" when locked.
				this.imageButtons[i].sprite = Resources.Load<Sprite>(Constant.ZUKAN_IMAGE_BUUKO + Constant.ZUKAN_IMAGE_BUUKO_FILE + (i+1).ToString("00") + "a");
			} else {
				this.imageButtons[i].sprite = Resources.Load<Sprite>(Constant.ZUKAN_IMAGE_BUUKO + Constant.ZUKAN_IMAGE_BUUKO_FILE + (i+1).ToString("00") + "b");
			}
		}
	}

	public void TapBuuko(int no)
	{
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON,1.0f);
		ZukanManager zukanManager = GameObject.Find("ZukanSet").GetComponent<ZukanManager>();
		zukanManager.TapDetail (ZukanManager.ZUKAN_TAB.BUUKO,no);
	}

	// Update is called once per frame
	void Update () {
	}
}
