using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Fever window: starts the day's one fever.
/// </summary>
public class FeverManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// UIManager finds this window under this name.
		name = "FeverSet";
		transform.SetParent (GameObject.Find ("FrontWindowPlace").transform);
		transform.localScale = Vector2.one;
		transform.localPosition = Vector2.zero;

		GameObject.Find ("MainCanvas").GetComponent<GraphicRaycaster> ().enabled = false;
	}

	//フィーバー開始（1日1回）
	public void TapStartButton(){
		GameData gameData = GameObject.FindGameObjectWithTag ("GameData").GetComponent<GameData> ();

		if (gameData.lastFeverTime < DateTime.Today) {
			gameData.feverFlg = true;
			gameData.lastFeverTime = DateTime.Now;
			gameData.feverEndTime = DateTime.Now.AddSeconds (Constant.FEVER_TIME);
			SoundManager.Instance.PlayBGM (SoundManager.ENUM_BGM.FEVER_BGM, 0.6f, true);
			//クローバーを消す
			GameObject.FindGameObjectWithTag ("UI").GetComponent<UIManager> ().InitUI ();
			gameData.Save ();
		}

		CloseWindow ();
	}

	/// <summary>
	/// Closes the window.
	/// </summary>
	public void CloseWindow(){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);

		GameObject.Find ("MainCanvas").GetComponent<GraphicRaycaster> ().enabled = true;
		Destroy (this.gameObject);
	}
}
