/*
 * Drives one spawned item character from spawn to removal. InitItem sets its number and loads its
 * sprites, Start places it at random inside the walk area, and each Update runs SubmitProc. From
 * READY the item either walks to a random point or holds still for a random time, and the iTween
 * completion callback ResetAction returns it to READY, forming a loop. TapItem freezes it and
 * sends the CharaManager to it. DamageItem plays a split-apart animation, unlocks its number, pops
 * a heart and then destroys it. The LVUP methods pause the loop and tint the sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemCharaManager : MonoBehaviour
{
	public enum STATUS
	{
		READY,
		STOP,
		DAMAGE,
		TAIKI,
		WALK,
		LVUP,
	}
	
	private GameManager game;

	public Image itemTap;
	public SpriteRenderer itemSprite;
	public GameObject itemImageObj;
	public GameObject dmgItemLeftObj;
	public GameObject dmgItemRightObj;

	//戯れ・LVUP
	
	private float timer = 0f;
	/// <summary>
	/// timer and animationIndex drive the two-frame walk cycle; Taiki resets both but Walk does
	/// not, so a new walk continues the previous frame phase.
	/// </summary>
	private int animationIndex = 0;
	private int itemCd;
	public bool rareFlg = false;
	public GameObject hartPref;
	public GameObject rareHartPref;

	private Sprite sprite_Taiki;
	private Sprite sprite_Walk1;
	private Sprite sprite_Walk2;
	private Sprite sprite_DmgLeft;
	private Sprite sprite_DmgRight;

	public STATUS status;

	void Awake()
	{
		this.name = "item";
		game = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
	}

	/// <summary>
	/// Sets the number that every sprite path and the rare check use; until this runs, the sprite
	/// fields are null.
	/// </summary>
	public void InitItem(int no)
	{
		itemCd = no;
		if(itemCd == (int)Constant.RARE_ITEMNO.RARE1
		   || itemCd == (int)Constant.RARE_ITEMNO.RARE2
		   || itemCd == (int)Constant.RARE_ITEMNO.RARE3)
		{
			rareFlg = true;
		}

		//sprite
		SetSpriteData();
		itemSprite.sprite = sprite_Taiki;
	}

	void SetSpriteData()
	{
		sprite_Taiki = Resources.Load<Sprite>(Constant.ITEM_IMAGE_DIR + itemCd + Constant.ITEM_IMAGE_TAIKI_FILE);
		sprite_Walk1 = Resources.Load<Sprite>(Constant.ITEM_IMAGE_DIR + itemCd  + Constant.ITEM_IMAGE_WALK_0_FILE);
		sprite_Walk2 = Resources.Load<Sprite>(Constant.ITEM_IMAGE_DIR + itemCd  + Constant.ITEM_IMAGE_WALK_1_FILE);
		sprite_DmgLeft = Resources.Load<Sprite>(Constant.ITEM_IMAGE_DIR + itemCd  + Constant.ITEM_IMAGE_DMG_LEFT_FILE);
		sprite_DmgRight = Resources.Load<Sprite>(Constant.ITEM_IMAGE_DIR + itemCd  + Constant.ITEM_IMAGE_DMG_RIGHT_FILE);
	}

	void Start ()
	{
		this.transform.localScale = Vector2.one;

		//出現位置のランダム
		float x = Random.Range(Constant.MOVE_RANGE_WIDTH[0] , Constant.MOVE_RANGE_WIDTH[1]);
		float y = Random.Range(Constant.MOVE_RANGE_HEIGHT[0] , Constant.MOVE_RANGE_HEIGHT[1]);
		// The sorting order set next depends on this position: it is 1000 minus the floored y of
		// the nearest RectTransform at or above the sprite, so an item at y 143.7 gets 857 and one
		// at 999 gets 1, drawing lower items in front.
		this.transform.localPosition = new Vector2(x, y);
		
		//キャラの前後を奥行き情報を
		itemSprite.sortingOrder =  1000 - Mathf.FloorToInt(
			itemSprite.gameObject.GetComponentInParent<RectTransform>().localPosition.y
			);

		//ステータスを初期化
		status = STATUS.READY;

	}
	
	public void TapItem()
	{
		// Acts only while the character is in WALK or TAIKI; stopping the tweens and setting STOP
		// keep SubmitProc from starting a new action, so the item stays put while the character
		// moves to it.
		CharaManager chara = GameObject.FindGameObjectWithTag("Charactor").GetComponent<CharaManager> ();
		if(chara.status == CharaManager.STATUS.WALK || chara.status == CharaManager.STATUS.TAIKI)
		{
			iTween.Stop(this.gameObject);
			status = STATUS.STOP;
			chara.MoveToAttack(this.gameObject);
		}
		
	}
	
	//-------戯れ-----------
	
	void Walk()
	{
		status = STATUS.WALK;
		float x = Random.Range(Constant.MOVE_RANGE_WIDTH[0] , Constant.MOVE_RANGE_WIDTH[1]);
		float y = Random.Range(Constant.MOVE_RANGE_HEIGHT[0] , Constant.MOVE_RANGE_HEIGHT[1]);

		// The sprite faces left by default, so a negative x scale mirrors it when moving
		// right.
		if(x > this.gameObject.transform.localPosition.x)
		{
			itemSprite.transform.localScale = new Vector3(-Constant.IMAGE_SIZE , Constant.IMAGE_SIZE , Constant.IMAGE_SIZE);
		}
		else
		{
			itemSprite.transform.localScale = new Vector3(Constant.IMAGE_SIZE , Constant.IMAGE_SIZE , Constant.IMAGE_SIZE);
		}
		
		// With speed, iTween derives the duration from the distance: a 500-unit walk at 50 units
		// per second lasts 10 seconds, and then ResetAction sets READY.
		Hashtable param = new Hashtable();
		param.Add("x", x);
		param.Add("y", y);
		param.Add("speed", Constant.SPEED_WALK);
		param.Add("oncompletetarget", this.gameObject);
		param.Add("oncomplete", "ResetAction");
		param.Add("easetype", iTween.EaseType.linear);
		param.Add("islocal" , true);
		iTween.MoveTo(this.gameObject , param);
	}
	
	void WalkAction()
	{
		timer += Time.deltaTime;
		// A frame swaps only after more than TIMING_WALK (0.6 s) has built up, so each walk frame
		// shows for about 0.6 s plus one frame.
		if(timer > Constant.TIMING_WALK)
		{
			timer = 0f;
			if(animationIndex == 0)
			{
				itemSprite.sprite = sprite_Walk1;
				animationIndex = 1;
			}
			else
			{
				itemSprite.sprite = sprite_Walk2;
				animationIndex = 0;
			}
		}
	}
	
	void Taiki()
	{
		//ステータスを待機に変更
		status = STATUS.TAIKI;
		//タイマー初期化
		timer = 0f;
		animationIndex = 0;
		//待機時間を決定
		float taikiTime = Random.Range(Constant.TIME_CHARA_STOP[0] , Constant.TIME_CHARA_STOP[1]);

		itemSprite.sprite = sprite_Taiki;

		//待機処理
		Hashtable param = new Hashtable();
		// A move to the current position for taikiTime seconds works as a timer: the item stays in
		// place and ResetAction fires after 2 to 7 seconds.
		param.Add("x", this.gameObject.transform.localPosition.x);
		param.Add("y", this.gameObject.transform.localPosition.y);
		param.Add("time", taikiTime);
		param.Add("oncompletetarget", this.gameObject);
		param.Add("oncomplete", "ResetAction");
		param.Add("islocal" , true);
		iTween.MoveTo(this.gameObject , param);
	}

	public void DamageItem()
	{
		// DAMAGE keeps SubmitProc from starting a new walk or pause while the split animation
		// runs.
		status = ItemCharaManager.STATUS.DAMAGE;

		itemImageObj.SetActive(false);
		itemSprite.enabled = false;
		dmgItemLeftObj.SetActive(true);
		dmgItemRightObj.SetActive(true);
		
		//声をだす
		PlayVoiceDamageItem();

		//落としたアイテムの開放
		game.UnlockItem(itemCd);

		dmgItemLeftObj.GetComponent<Image>().sprite = sprite_DmgLeft;
		dmgItemRightObj.GetComponent<Image>().sprite = sprite_DmgRight;
		// Each half rises 0.5 and moves 0.3 outward in 0.2 s; DamageLeft2 and DamageRight2 then
		// drop it 0.5 while moving another 0.3 out, so it ends at its start height, 0.6 to the
		// side.
		Hashtable param = new Hashtable();
		param.Add("y", 0.5f);
		param.Add("x", -0.3f);
		param.Add("time", 0.2f);
		param.Add("islocal" , true);
		param.Add("easetype", iTween.EaseType.easeInOutQuart);
		param.Add("oncompletetarget", this.gameObject);
		param.Add("oncomplete", "DamageLeft2");
		iTween.MoveAdd(dmgItemLeftObj, param);
		
		param = new Hashtable();
		param.Add("y", 0.5f);
		param.Add("x", 0.3f);
		param.Add("time", 0.2f);
		param.Add("islocal" , true);
		param.Add("easetype", iTween.EaseType.easeInOutQuart);
		param.Add("oncompletetarget", this.gameObject);
		param.Add("oncomplete", "DamageRight2");
		iTween.MoveAdd(dmgItemRightObj, param);

	}
	
	//削除位置に戻ったらハートを生成して削除
	void DamageLeft2()
	{
		Hashtable param = new Hashtable();
		param.Add("y", -0.5f);
		param.Add("x", -0.3f);
		param.Add("time", 0.2f);
		param.Add("easetype", iTween.EaseType.easeInOutQuart);
		param.Add("oncompletetarget", this.gameObject);
		param.Add("oncomplete", "DamageLeft3");
		param.Add("islocal" , true);
		iTween.MoveAdd(dmgItemLeftObj, param);
	}
	
	/// <summary>
	/// Only the left chain pops the heart and only the right chain destroys the item; both chains
	/// last 0.2 + 0.2 + 2 seconds.
	/// </summary>
	void DamageLeft3()
	{
		PopHart();
		
		//画面外に跳ねる
		Hashtable param = new Hashtable();
		param.Add("x", -80f);
		param.Add("time", 2f);
		param.Add("easetype", iTween.EaseType.easeInQuart);
		param.Add("islocal" , true);
		iTween.MoveAdd(dmgItemLeftObj, param);
	}

	void DamageRight2()
	{
		Hashtable param = new Hashtable();
		param.Add("y", -0.5f);
		param.Add("x", 0.3f);
		param.Add("time", 0.2f);
		param.Add("easetype", iTween.EaseType.easeInOutQuart);
		param.Add("oncompletetarget", this.gameObject);
		param.Add("oncomplete", "DamageRight3");
		param.Add("islocal" , true);
		iTween.MoveAdd(dmgItemRightObj, param);
		
	}
	
	void DamageRight3()
	{
		Hashtable param = new Hashtable();
		param.Add("x", 80f);
		param.Add("time", 2f);
		param.Add("easetype", iTween.EaseType.easeInQuart);
		param.Add("oncompletetarget", this.gameObject);
		param.Add("oncomplete", "DestroyItem");
		param.Add("islocal" , true);
		iTween.MoveAdd(dmgItemRightObj, param);
	}

	void PopHart()
	{
		// The heart is parented under the object named HartPlace and given this item's transform
		// and whether the item is rare.
		GameObject lmHeart = Instantiate (hartPref) as GameObject;
		lmHeart.transform.SetParent (GameObject.Find ("HartPlace").transform);
		lmHeart.GetComponent<HartManager>().InitHart(this.gameObject.transform , rareFlg);
	}
	
	void FadeOutDmgImg(float value)
	{
		dmgItemLeftObj.GetComponent<Image>().color = new Color(1f,1f,1f,value);
		dmgItemRightObj.GetComponent<Image>().color = new Color(1f,1f,1f,value);
	}
	
	/// <summary>
	/// Lowers GameManager's item count before destroying; in this class it is the only place an
	/// item leaves that count.
	/// </summary>
	void DestroyItem()
	{
		game.DecleaseItemCount();
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Completion callback of every walk and pause tween; READY makes the next Update pick a new
	/// action.
	/// </summary>
	void ResetAction()
	{
		status = STATUS.READY;
	}

	void SubmitProc()
	{
		// Random.Range(0, 101) returns 0 to 100, so with CHARA_MOVE_PROBABILITY 50 the item walks
		// for 50 of 101 values (about 49.5%) and pauses otherwise. States other than READY and
		// WALK do nothing here.
		if (status == STATUS.READY)
		{
			//キャラを待機するか歩くかを抽選で決める
			if(Random.Range(0, 101) < Constant.CHARA_MOVE_PROBABILITY)
			{
				Walk();
			}
			else
			{
				Taiki();
			}
		}
		
		//歩く状態だったら歩く
		if(status == STATUS.WALK)
		{

			// Depth is refreshed every frame while walking because y changes; during a pause it
			// stays as last set.
			WalkAction();

			//キャラの前後を奥行き情報を
			itemSprite.sortingOrder = 1000 - Mathf.FloorToInt(
				itemSprite.gameObject.GetComponentInParent<RectTransform>().localPosition.y
				);
		}
	}

	void PlayVoiceDamageItem()
	{
		// 99 matches no case below, so a side stays silent unless its draw wins. Each draw wins
		// for 10 of 101 values, about 9.9%, and both voices can play together.
		int man = 99;
		int woman = 99;

		//10%で男の声
		if(Random.Range(0, 101) < 10)
		{
			man = Random.Range(0, 4);
		}
		//10%で女の声
		if(Random.Range(0, 101) < 10)
		{
			woman = Random.Range(0, 4);
		}

		switch(man)
		{
			case 0:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.boy1 , 2f);
				break;
			case 1:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.boy2 , 2f);
				break;
			case 2:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.boy3 , 2f);
				break;
			case 3:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.boy4 , 2f);
				break;
		}

		switch(woman)
		{
			case 0:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.girl1 , 2f);
				break;
			case 1:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.girl2 , 2f);
				break;
			case 2:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.girl3 , 2f);
				break;
			case 3:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.girl4 , 2f);
				break;
		}
	}
	
	#region LV UP
	/// <summary>
	/// Stopping the tweens means ResetAction never fires, so the item stays in LVUP until
	/// RESTART_LVUP sets READY.
	/// </summary>
	public void STOP_LVUP()
	{
		iTween.Stop(this.gameObject);
		status = STATUS.LVUP;
	}
	
	//-----LV UP------
	
	public void RESTART_LVUP()
	{
		status = STATUS.READY;
	}
	
	public void FadeOutChara()
	{
		Hashtable param = new Hashtable();
		param.Add("from", 1f);
		param.Add("to" , 0f);
		param.Add("time" , Constant.FADE_OUT_TIME);
		param.Add("onupdate" , "FadeChara");
		iTween.ValueTo(this.gameObject , param);
	}

	public void HalfFadeInChara()
	{
		// Goes from black to 30% brightness over FADE_OUT_TIME × 0.7 = 1.4 s.
		Hashtable param = new Hashtable();
		param.Add("from", 0f);
		param.Add("to" , 0.3f);
		param.Add("time" , Constant.FADE_OUT_TIME * 0.7f);
		param.Add("onupdate" , "FadeChara");
		iTween.ValueTo(this.gameObject , param);
	}

	
	public void FadeInChara()
	{
		Hashtable param = new Hashtable();
		param.Add("from", 0f);
		param.Add("to" , 1f);
		param.Add("time" , Constant.FADE_OUT_TIME);
		param.Add("onupdate" , "FadeChara");
		iTween.ValueTo(this.gameObject , param);
	}
	
	/// <summary>
	/// Scales the color channels and keeps alpha at 1, so these fades darken the sprite toward
	/// black instead of making it transparent.
	/// </summary>
	void FadeChara(float value)
	{
		itemSprite.color = new Color(value,value,value,1f);
	}
	
	
	#endregion
	void Update ()
	{
		//更新処理
		SubmitProc();
	}
}
