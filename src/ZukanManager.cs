/*
 * Runs the collection window. On Start it places itself under FrontWindowPlace, turns off the main
 * canvas raycaster so the screen behind ignores taps, and shows the BUUKO list. A tab tap swaps
 * the tab sprites, closes any open ZukanDetail and replaces the scroll content with a new copy of
 * that tab's list prefab. List items call TapDetail, which spawns a detail view, and CloseWindow
 * turns the raycaster back on and destroys the window.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Zukan manager.
/// </summary>
public class ZukanManager : MonoBehaviour {
	/// <summary>
	/// The values 0 to 3 index scrollBases and match the tabNo numbers that TapTab receives.
	/// </summary>
	public enum ZUKAN_TAB{
		BUUKO,
		COUPLE,
		SAIONJI,
		BUUMI
	}


	public GameObject[] scrollBases;
	public GameObject scroll;
	public Sprite[] tabs_buuko;
	public Sprite[] tabs_couple;
	public Sprite[] tabs_saionji;
	public Sprite[] tabs_buumi;
	public Image[] tabs;
	public GameObject detailSetPref;


	private GameObject scrollBase;

	// Use this for initialization
	void Start () {
		name = "ZukanSet";
		transform.SetParent (GameObject.Find ("FrontWindowPlace").transform);
		transform.localScale = Vector2.one;
		transform.localPosition = Vector2.zero;

		// The raycaster is turned back on only in CloseWindow.
		GameObject.Find ("MainCanvas").GetComponent<GraphicRaycaster> ().enabled = false;

		SetZukanTab (ZUKAN_TAB.BUUKO);
	}

	/// <summary>
	/// Shows the interstitial.
	/// </summary>
	public void ShowInterstitial(){
		// The counter is kept on GameManager rather than here. Every
		// Constant.INTERSTITAL_ZUKAN_OPTION-th call sends ShowInterstital to the object tagged
		// ADG.
		GameManager gameManager = GameObject.FindGameObjectWithTag ("GameManager").GetComponent<GameManager>();
		gameManager.zukanInterstitial++;

		if (gameManager.zukanInterstitial % Constant.INTERSTITAL_ZUKAN_OPTION == 0) {
			GameObject.FindGameObjectWithTag ("ADG").SendMessage ("ShowInterstital");
		}
	}

	/// <summary>
	/// Taps the tab.
	/// </summary>
	/// <param name="tabNo">Tab no.</param>
	public void TapTab(int tabNo){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);

		SelectTab (tabNo);
		// This matches the name ZukanDetail gives itself in Awake, so an open detail view is
		// closed before the list changes.
		if (GameObject.Find ("ZukanDetail")) {
			Destroy (GameObject.Find ("ZukanDetail"));
		}
		SelectScroll (tabNo);
	}

	/// <summary>
	/// Selects the tab.
	/// </summary>
	/// <param name="tabNo">Tab no.</param>
	private void SelectTab(int tabNo){
		// Resets all four tabs to sprite 1 of their pair, then sets the chosen tab to sprite 0. An
		// index outside 0 to 3 leaves all four tabs at sprite 1.
		for(int count = 0; count < 4; count++){
			switch (count) {
				case 0:
					tabs [count].sprite = tabs_buuko [1];
					break;
				case 1:
					tabs [count].sprite = tabs_couple [1];
					break;
				case 2:
					tabs [count].sprite = tabs_saionji [1];
					break;
				case 3:
					tabs [count].sprite = tabs_buumi [1];
					break;
			}

		}

		switch (tabNo) {
			case 0:
				tabs [tabNo].sprite = tabs_buuko [0];
				break;
			case 1:
				tabs [tabNo].sprite = tabs_couple [0];
				break;
			case 2:
				tabs [tabNo].sprite = tabs_saionji [0];
				break;
			case 3:
				tabs [tabNo].sprite = tabs_buumi [0];
				break;
		}

	}

	/// <summary>
	/// Selects the scroll.
	/// </summary>
	/// <param name="tabNo">Tab no.</param>
	private void SelectScroll(int tabNo){
		switch (tabNo) {
			case 0:
				SetZukanTab (ZUKAN_TAB.BUUKO);
				break;
			case 1:
				SetZukanTab (ZUKAN_TAB.COUPLE);
				break;
			case 2:
				SetZukanTab (ZUKAN_TAB.SAIONJI);
				break;
			case 3:
				SetZukanTab (ZUKAN_TAB.BUUMI);
				break;
		}
	}

	/// <summary>
	/// Sets the zukan tab.
	/// </summary>
	/// <param name="tabName">Tab name.</param>
	private void SetZukanTab(ZUKAN_TAB tabName){
		// Only one list instance exists at a time, because the previous one is destroyed before
		// the new one is made.
		Destroy (scrollBase);

		scrollBase = (GameObject)Instantiate (scrollBases [(int)tabName]);
		scrollBase.transform.SetParent(scroll.transform);
		scrollBase.transform.localPosition = Vector2.zero;
		scrollBase.transform.localScale = Vector2.one;

		// The ScrollRect is pointed at the new instance, since its content would otherwise stay on
		// the destroyed one.
		scroll.GetComponent<ScrollRect> ().content = scrollBase.GetComponent<RectTransform> ();
	}

	/// <summary>
	/// Closes the window.
	/// </summary>
	public void CloseWindow(){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);

		GameObject.Find ("MainCanvas").GetComponent<GraphicRaycaster> ().enabled = true;
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Taps the detail.
	/// </summary>
	/// <param name="tabName">Tab name.</param>
	/// <param name="itemNo">Item no.</param>
	public void TapDetail(ZUKAN_TAB tabName, int itemNo){
		SoundManager.Instance.PlaySE (SoundManager.ENUM_SE.BUTTON, 1f);
		// ZukanDetail places itself under detailPlace in its own Awake, so only InitDetail needs
		// to be called here.
		GameObject detailset = (GameObject)Instantiate (detailSetPref);
		detailset.GetComponent<ZukanDetail> ().InitDetail (tabName, itemNo);
	}

	
	// Update is called once per frame
	void Update () {

	}
}
