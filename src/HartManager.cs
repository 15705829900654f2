/*
 * A collectible heart. It plays a sound when created and is placed either at a given transform,
 * using the gold sprite when rare, or under EndingSet at a given position. When the pointer enters
 * it with the left button held, it plays the sound, passes its rarity to UIManager.AddExp and
 * destroys itself.
 */
using UnityEngine;

public class HartManager : MonoBehaviour {

	private UIManager ui;

	public bool rareFlg;
	public SpriteRenderer hartImage;
	public Sprite goldHartSprite;

	void Awake(){
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.HART, 1.0f);
		
		ui = GameObject.FindGameObjectWithTag("UI").GetComponent<UIManager>();
	}

	public void InitHart(Transform trans, bool rare){
		rareFlg = rare;

		transform.localPosition = trans.localPosition;
		transform.localScale = Vector2.one;

		if(rareFlg){
			hartImage.sprite = goldHartSprite;
		}
	}

	//エンディングの小さいハート
	public void InitHart(Vector2 pos){
		// The parent is set before the position, so pos is relative to EndingSet.
		transform.SetParent(GameObject.Find("EndingSet").transform);
		transform.localPosition = pos;
		transform.localScale = Vector2.one;
	}

	public void PointerEnter(){
		// Hovering without button 0 held collects nothing.
		if(Input.GetMouseButton(0)){
			SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.HART, 1.0f);
			
			ui.AddExp(rareFlg);
			
			Destroy(this.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
