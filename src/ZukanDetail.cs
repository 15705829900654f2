/*
 * Shows one collection entry in detail. If the entry's unlock flag in GameData is set, it shows
 * the picture and a message image; if not, it shows the "b" picture and a question object.
 * ZukanManager.TapDetail instantiates it and then calls InitDetail, which stores the tab and
 * index. The previous and next buttons step through that index, wrapping at the length of the
 * tab's flag array, and redraw by calling InitDetail again. Sharing captures a screenshot, builds
 * a text from MessageData that matches the same flags, and passes both to SocialConnector.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// Zukan detail.
/// </summary>
public class ZukanDetail : MonoBehaviour {

	private GameData gameData;
	/// <summary>
	/// Tab and index of the shown entry, set by InitDetail and read afterwards by the navigation
	/// buttons and the share coroutine.
	/// </summary>
	private ZukanManager.ZUKAN_TAB tabCode = new ZukanManager.ZUKAN_TAB();
	private int itemNo;

	public Image charaImg;
	public GameObject question;
	public GameObject message;

	// Use this for initialization
	void Awake () {
		// ZukanManager.TapTab looks this object up by this exact name to destroy it when the tab
		// changes.
		name = "ZukanDetail";
		// Awake runs during Instantiate, so parenting and the GameData lookup are done before
		// ZukanManager.TapDetail calls InitDetail.
		transform.SetParent (GameObject.Find ("detailPlace").transform);
		transform.localPosition = Vector2.zero;
		transform.localScale = Vector2.one;

		gameData = GameObject.FindGameObjectWithTag ("GameData").GetComponent<GameData> ();
	}
	
	/// <summary>
	/// Inits the detail.
	/// </summary>
	/// <param name="tabName">Tab name.</param>
	/// <param name="no">No.</param>
	public void InitDetail(ZukanManager.ZUKAN_TAB tabName, int no){
		// Both resource names are built by appending to these prefixes, with the index shown
		// one-based and zero-padded. For example, BUUKO with no 0 unlocked gives "p_buuko01a" and
		// "t_buuko01", and locked gives "p_buuko01b".
		bool isHide = false;
		string fileName = "p_";
		string msgFileName = "t_";

		tabCode = tabName;
		itemNo = no;
		switch(tabCode){
			case ZukanManager.ZUKAN_TAB.BUUKO:
				if (gameData.buukoUnlockFlgs [itemNo]) {
					fileName += "buuko" + (itemNo + 1).ToString ("00") + "a";
					msgFileName += "buuko" + (itemNo + 1).ToString ("00");
				} else {
					fileName += "buuko" + (itemNo + 1).ToString ("00") + "b";
					isHide = true;
				}

				break;
			case ZukanManager.ZUKAN_TAB.COUPLE:
				if (gameData.itemUnlockFlgs [itemNo]) {
					fileName += "couple" + (itemNo + 1).ToString ("00") + "a";
					msgFileName += "couple" + (itemNo + 1).ToString ("00");
				} else {
					fileName += "couple" + (itemNo + 1).ToString ("00") + "b";
					isHide = true;
				}
				break;
			case ZukanManager.ZUKAN_TAB.BUUMI:
				if (gameData.buumiUnlockFlg [itemNo]) {
					fileName += "buumi" + (itemNo + 1).ToString ("00") + "a";
					msgFileName += "buumi" + (itemNo + 1).ToString ("00");
				} else {
					fileName += "buumi" + (itemNo + 1).ToString ("00") + "b";
					isHide = true;
				}
				break;
			case ZukanManager.ZUKAN_TAB.SAIONJI:
				if (gameData.endingUnlockFlgs [itemNo]) {
					fileName += "saionji" + (itemNo + 1).ToString ("00") + "a";
					msgFileName += "saionji" + (itemNo + 1).ToString ("00");
				} else {
					// Locked entries on this tab all share one picture name with no number in it.
					fileName += "saionjib";
					isHide = true;
				}
				break;
		}

		// When hidden, msgFileName stays "t_" and nothing is loaded for it; the message object is
		// only switched off.
		if (isHide) {
			question.SetActive (true);
			message.SetActive (false);
		} else {
			question.SetActive (false);
			message.SetActive (true);
			message.GetComponent<Image> ().sprite =  Resources.Load<Sprite>(Constant.ZUKAN_DETAIL_MESSAGE_DIR + msgFileName);
		}

		charaImg.sprite = Resources.Load<Sprite> (Constant.ZUKAN_DETAIL_IMAGE_DIR + fileName);
	}

	/// <summary>
	/// Taps the back button.
	/// </summary>
	public void TapBackButton(){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Taps the befor button.
	/// </summary>
	public void TapBeforButton(){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);
		// endNo becomes the last valid index of the current tab's flag array, and stays 0 if no
		// case matches.
		int endNo = 0;
		switch(tabCode){
			case ZukanManager.ZUKAN_TAB.BUUKO:
				endNo = gameData.buukoUnlockFlgs.Length - 1;
				break;
			case ZukanManager.ZUKAN_TAB.COUPLE:
				endNo = gameData.itemUnlockFlgs.Length - 1;
				break;
			case ZukanManager.ZUKAN_TAB.BUUMI:
				endNo = gameData.buumiUnlockFlg.Length - 1;
				break;
			case ZukanManager.ZUKAN_TAB.SAIONJI:
				endNo = gameData.endingUnlockFlgs.Length - 1;
				break;
		}


		// Wraps from the first entry to the last, so with 5 flags index 0 goes to 4; otherwise it
		// steps back by one.
		if(itemNo <= 0){
			itemNo = endNo;
		}else{
			itemNo--;
		}
		InitDetail (tabCode, itemNo);
	}

	/// <summary>
	/// Taps the next button.
	/// </summary>
	public void TapNextButton(){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);
		int endNo = 0;
		switch(tabCode){
		case ZukanManager.ZUKAN_TAB.BUUKO:
			endNo = gameData.buukoUnlockFlgs.Length - 1;
			break;
		case ZukanManager.ZUKAN_TAB.COUPLE:
			endNo = gameData.itemUnlockFlgs.Length - 1;
			break;
		case ZukanManager.ZUKAN_TAB.BUUMI:
			endNo = gameData.buumiUnlockFlg.Length - 1;
			break;
		case ZukanManager.ZUKAN_TAB.SAIONJI:
			endNo = gameData.endingUnlockFlgs.Length - 1;
			break;
		}

		// Wraps from the last entry to the first, so with 5 flags index 4 goes to 0; otherwise it
		// steps forward by one.
		if(itemNo < endNo){
			itemNo++;
		}else{
			itemNo = 0;
		}
		InitDetail (tabCode, itemNo);
	}

	/// <summary>
	/// Taps the share.
	/// </summary>
	public void TapShare(){
		// The coroutine is started by its name as a string, so this must match the method name
		// below.
		StartCoroutine("SendMessageSNS");
	}

	/// <summary>
	/// Sends the message.
	/// </summary>
	private IEnumerator SendMessageSNS(){
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON, 1f);
		// The name carries a timestamp to the second, and the same name is combined with
		// persistentDataPath after the wait to give the shared file path.
		string ssfileName = "screenshot_" + System.DateTime.Now.ToString ("yyyyMMddHHmmss") + ".png";
		Application.CaptureScreenshot (ssfileName);

		// Unity writes the captured screenshot after this call returns, so the path is only built
		// after this delay.
		yield return new WaitForSeconds (0.5f);
		string path = Application.persistentDataPath + "/" + ssfileName;
		string snsMessage = MessageData.MSG_1_ZUKAN;
		switch(tabCode){
			case ZukanManager.ZUKAN_TAB.BUUKO:
				if (gameData.buukoUnlockFlgs [itemNo]) {
					snsMessage += MessageData.MSG_2_ZUKAN_BUUKO [itemNo];
				} else {
					snsMessage += MessageData.MSG_2_ZUKAN_BUUKO_BEFOR;
				}
				break;
			case ZukanManager.ZUKAN_TAB.COUPLE:
				if (gameData.itemUnlockFlgs [itemNo]) {
					snsMessage += MessageData.MSG_2_ZUKAN_COUPLE [itemNo];
				} else {
					snsMessage += MessageData.MSG_2_ZUKAN_COUPLE_BEFOR;
				}
				break;
			case ZukanManager.ZUKAN_TAB.SAIONJI:
				if (gameData.endingUnlockFlgs [itemNo]) {
					snsMessage += MessageData.MSG_2_ZUKAN_SAIONJI [itemNo];
				} else {
					// Unlike the other tabs, the locked text for this tab is picked per entry by
					// itemNo.
					snsMessage += MessageData.MSG_2_ZUKAN_SAIONJI_BEFOR[itemNo];
				}
				break;
			case ZukanManager.ZUKAN_TAB.BUUMI:
				if (gameData.buumiUnlockFlg [itemNo]) {
					snsMessage += MessageData.MSG_2_ZUKAN_BUUMI [itemNo];
				} else {
					snsMessage += MessageData.MSG_2_ZUKAN_BUUMI_BEFOR;
				}
				break;
		}

		snsMessage += MessageData.MSG_LAST_TAG;

		yield return new WaitForSeconds (0.5f);
		// Shares the composed text, MessageData.MSG_URL and the screenshot path after a second
		// delay.
		SocialConnector.Share (snsMessage, MessageData.MSG_URL, path);
	}

	// Update is called once per frame
	void Update () {
		
	}
}
