using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Option window: music and effects on/off, kept in PlayerPrefs.
/// </summary>
public class OptionManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// UIManager finds this window under this name.
		name = "OptionSet";
		transform.SetParent (GameObject.Find ("FrontWindowPlace").transform);
		transform.localScale = Vector2.one;
		transform.localPosition = Vector2.zero;

		GameObject.Find ("MainCanvas").GetComponent<GraphicRaycaster> ().enabled = false;
	}

	/// <summary>
	/// Shows the interstitial on the counter shared with the picture book.
	/// </summary>
	public void ShowInterstitial(){
		GameManager gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager>();
		gameManager.zukanInterstitial++;

		if (gameManager.zukanInterstitial % Constant.INTERSTITAL_ZUKAN_OPTION == 0) {
			GameObject.FindGameObjectWithTag ("ADG").SendMessage ("ShowInterstital");
		}
	}

	//BGMのオンオフ
	public void TapSoundButton(){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);

		if (PlayerPrefs.GetInt (Constant.PLAYERPREFS_SOUND, 1) == 1) {
			PlayerPrefs.SetInt (Constant.PLAYERPREFS_SOUND, 0);
			SoundManager.Instance.StopBGM ();
		} else {
			PlayerPrefs.SetInt (Constant.PLAYERPREFS_SOUND, 1);
			if (GameObject.FindGameObjectWithTag ("GameData").GetComponent<GameData> ().feverFlg) {
				SoundManager.Instance.PlayBGM (SoundManager.ENUM_BGM.FEVER_BGM, 0.6f, true);
			} else {
				SoundManager.Instance.PlayBGM (SoundManager.ENUM_BGM.MAIN_BGM, 0.6f, true);
			}
		}
		PlayerPrefs.Save ();
	}

	//効果音のオンオフ
	public void TapSEButton(){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);

		if (PlayerPrefs.GetInt (Constant.PLAYERPREFS_SE, 1) == 1) {
			PlayerPrefs.SetInt (Constant.PLAYERPREFS_SE, 0);
		} else {
			PlayerPrefs.SetInt (Constant.PLAYERPREFS_SE, 1);
		}
		PlayerPrefs.Save ();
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
