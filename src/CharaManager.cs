/*
 * Runs the on-screen character as a per-frame state machine. From READY, SubmitProc picks either a
 * random walk or a random idle wait; each is an iTween MoveTo whose oncomplete calls ResetAction
 * to return to READY. Taps interrupt with a speech bubble and voice. MoveToAttack tweens to a
 * target, sends it DamageItem, then resets after a short delay. STOP_LVUP and RESTART_LVUP bracket
 * a level-up phase, during which Proc_LVUP reloads the sprites for gameData.lv. Two extra images
 * pulse in and out through FufuAnimation.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;

public class CharaManager : MonoBehaviour {
	/// <summary>
	/// READY lasts only one frame, because SubmitProc leaves it for WALK or TAIKI. ResetAction and
	/// EndTapBooko leave LVUP untouched, and RESTART_LVUP sets READY again.
	/// </summary>
	public enum STATUS{
		READY,
		TAIKI,
		WALK,
		ATTACK,
		TAP,
		LVUP,
	}

	private GameManager game;
	private GameData gameData;

	public Image tapSpace;
	public SpriteRenderer charaimg;
	/// <summary>
	/// timer accumulates seconds since the last frame swap. animationIndex picks which of two
	/// frames comes next; the walk and idle animations share both fields, and each animation resets
	/// them when it starts.
	/// </summary>
	private float timer;
	private int	animationIndex;
	public GameObject fu1;
	public GameObject fu2;
	public STATUS	status;
	public int			charaLv;

	public Sprite[]		fukidashiImgs;
	public Image 		fukidashi;

	private Sprite sprite_Taiki1;
	private Sprite sprite_Taiki2;
	private Sprite sprite_Walk1;
	private Sprite sprite_Walk2;
	private Sprite sprite_Attack;

	void Awake(){
		
		name = "chara";

		game = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();

		// The level selects which sprite set is loaded. Loading in Awake means the sprites exist
		// before Start assigns the first idle frame.
		charaLv = gameData.lv;

		SetSpriteData();
	}

	// Use this for initialization
	void Start () {
		gameObject.transform.localScale = Vector2.one;
		gameObject.transform.localPosition = new Vector2(0,529);	

		charaimg.sprite = sprite_Taiki1;	
		fukidashi.enabled = false;

		status = STATUS.READY;

		//Canvas描画順を設定
		charaimg.sortingOrder = Mathf.FloorToInt(gameObject.transform.localPosition.y);

		// A positive x scale is one facing. Walk and MoveToAttack negate x to mirror the sprite.
		charaimg.gameObject.transform.localScale = new Vector3(Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE);

		StartCoroutine ("FufuAnimation");
	}

	//レベルアップ
	public void Proc_LVUP(){
		game = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
		charaLv = gameData.lv;
		
		SetSpriteData();

		charaimg.sprite = sprite_Taiki1;	
	}

	//スプライトデータを取得
	private void SetSpriteData(){
		// Each path joins the directory, the level number and a file suffix, so level 3 gives
		// CHARA_IMAGE_DIR + "3" + suffix. Resources.Load returns null for a missing asset.
		sprite_Taiki1 = Resources.Load<Sprite> (Constant.CHARA_IMAGE_DIR + charaLv + Constant.CHARA_IMAGE_TAIKI_0_FILE);
		sprite_Taiki2 = Resources.Load<Sprite> (Constant.CHARA_IMAGE_DIR + charaLv + Constant.CHARA_IMAGE_TAIKI_1_FILE);
		sprite_Walk1 = Resources.Load<Sprite> (Constant.CHARA_IMAGE_DIR + charaLv + Constant.CHARA_IMAGE_WALK_0_FILE);
		sprite_Walk2 = Resources.Load<Sprite> (Constant.CHARA_IMAGE_DIR + charaLv + Constant.CHARA_IMAGE_WALK_1_FILE);
		sprite_Attack = Resources.Load<Sprite> (Constant.CHARA_IMAGE_DIR + charaLv + Constant.CHARA_IMAGE_ATTACK_FILE);
	}

	//歩き開始
	private void Walk(){
		// Status changes immediately, so the next frame's SubmitProc runs WalkAction instead of
		// choosing again.
		status = STATUS.WALK;
		timer = 0;
		animationIndex = 0;

		//どっちに歩いて行くか抽選
		float toX = UnityEngine.Random.Range(Constant.MOVE_RANGE_WIDTH[0],Constant.MOVE_RANGE_WIDTH[1]);
		float toY = UnityEngine.Random.Range(Constant.MOVE_RANGE_HEIGHT[0],Constant.MOVE_RANGE_HEIGHT[1]);
		
		// The sprite faces toward the destination. An equal x takes the mirrored facing.
		if(toX > gameObject.transform.localPosition.x){
			charaimg.gameObject.transform.localScale = new Vector3(Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE);
		}else{
			charaimg.gameObject.transform.localScale = new Vector3(-Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE);
		}
		
		Hashtable hash = new Hashtable();
		hash.Add("x",toX); 
		hash.Add("y",toY); 
		// Passing speed instead of time makes the duration grow with distance.
		hash.Add("speed", Constant.SPEED_WALK);
		hash.Add("oncompletetarget",gameObject);
		// iTween calls ResetAction on this object when the tween finishes, which returns the state
		// to READY and lets SubmitProc pick the next action.
		hash.Add("oncomplete","ResetAction");
		hash.Add("islocal",true);
		hash.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(gameObject,hash);
	}

	//歩きの処理
	private void WalkAction(){
		timer += Time.deltaTime;

		// Frames swap once timer exceeds the interval. Setting timer to 0 discards any leftover
		// fraction.
		if(timer > Constant.TIMING_WALK){
			timer = 0;
			if(animationIndex == 0){
				charaimg.sprite = sprite_Walk1;
				animationIndex = 1;
			}else{
				charaimg.sprite = sprite_Walk2;
				animationIndex = 0;
			}
		}
	}

	//停止開始
	private void Taiki(){
		status = STATUS.TAIKI;
		timer = 0;
		animationIndex = 0;

		//停止時間を決定
		float time = UnityEngine.Random.Range(Constant.TIME_CHARA_STOP[0],Constant.TIME_CHARA_STOP[1]);
		
		// The tween moves to the current position, so it acts purely as a wait of `time` seconds
		// before ResetAction fires.
		Hashtable hash = new Hashtable();
		hash.Add("x",gameObject.transform.localPosition.x); 
		hash.Add("y",gameObject.transform.localPosition.y); 
		hash.Add("time", time);
		hash.Add("oncompletetarget",gameObject);
		hash.Add("oncomplete","ResetAction");
		hash.Add("islocal",true);

		iTween.MoveTo(gameObject, hash);
	}

	//停止の処理
	private void TaikiAction(){
		timer += Time.deltaTime;
		
		if(timer > Constant.TIMING_TAIKI){
			timer = 0;

			if(animationIndex == 0){
				charaimg.sprite = sprite_Taiki1;
				animationIndex = 1;
			}else{
				charaimg.sprite = sprite_Taiki2;
				animationIndex = 0;
			}
		}
	}

	//攻撃開始
	public void MoveToAttack(GameObject targetObj){	
		// iTween.Stop removes every tween on this object. That prevents a pending ResetAction from
		// firing mid-attack, but it also kills the pulse tweens, which is why FufuAnimation is
		// restarted.
		iTween.Stop(gameObject);
		
		StartCoroutine ("FufuAnimation");

		status = STATUS.ATTACK;

		if(targetObj.transform.localPosition.x > gameObject.transform.localPosition.x){
			charaimg.gameObject.transform.localScale = new Vector3(Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE);
		}else{
			charaimg.gameObject.transform.localScale = new Vector3(-Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE);
		}

		Hashtable hash = new Hashtable();
		hash.Add("x",targetObj.transform.localPosition.x); 
		hash.Add("y",targetObj.transform.localPosition.y); 
		// The fixed 0.1 seconds makes the dash take the same time at any distance.
		hash.Add("time", 0.1f);
		hash.Add("easetype", iTween.EaseType.linear);
		hash.Add("oncompletetarget",gameObject);
		hash.Add("oncomplete","AttackItem");
		// oncompleteparams hands targetObj to AttackItem as its argument.
		hash.Add("oncompleteparams",targetObj);
		hash.Add("islocal",true);
		iTween.MoveTo(gameObject, hash);
	}

	//攻撃の処理
	private void AttackItem(GameObject targetObj){
		charaimg.sprite = sprite_Attack;

		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.ATTACK_STAGE1, 1.0f);

		//タッチした物のダメージ表示処理を呼び出す
		targetObj.SendMessage("DamageItem");

		//アニメーションのため少し遅らせて処理を終了する
		StartCoroutine ("EndAttack");
	}

	//攻撃終了処理（アニメーション用にワンテンポ間をあける）
	private IEnumerator EndAttack() {
		// Keeps the attack frame visible for 0.2 seconds before returning to idle.
		yield return new WaitForSeconds(0.2f);
		ResetAction();
	}

	//アクションをリセットして停止の絵にする
	private 	void ResetAction(){
		// Tween and coroutine callbacks that arrive during level-up would otherwise pull the
		// status back to READY.
		if(status == STATUS.LVUP){
			//レベルアップ時はリセットしない
			return;
		}

		status = STATUS.READY;
		charaimg.sprite = sprite_Taiki1;
	}

	//フレーム毎の処理
	private void SubmitProc(){
		//キャラ動かしてみる
		if(status == STATUS.READY){
			// Random.Range with ints excludes the upper bound, so the roll is 0..100; rolls below
			// CHARA_MOVE_PROBABILITY walk.
			if(UnityEngine.Random.Range(0,101) < Constant.CHARA_MOVE_PROBABILITY) {
				Walk();
			}else{
				Taiki();
			}
		}

		// LVUP reuses the idle frame animation.
		if(status == STATUS.TAIKI || status == STATUS.LVUP){
			TaikiAction();
		}

		if(status == STATUS.WALK){
			WalkAction();
			//キャラクターのオーダー（表示順）を調整
			charaimg.sortingOrder = 1000 - Mathf.FloorToInt(charaimg.gameObject.GetComponentInParent<RectTransform>().localPosition.y);
		}
	}

	/// <summary>
	/// Both tweens ping-pong alpha from 0 to 1 over 2 seconds and loop until iTween.Stop. The
	/// second starts 2 seconds later, so when fu1 peaks, fu2 starts from 0.
	/// </summary>
	private IEnumerator FufuAnimation() {
		Hashtable hash = new Hashtable();
		
		hash.Add ("from", 0f);
		hash.Add ("to", 1f);
		hash.Add ("time", 2f);
		hash.Add ("looptype", iTween.LoopType.pingPong);
		hash.Add ("onupdate", "AnimeFu1");
		hash.Add ("easetype", iTween.EaseType.easeInQuint);
		iTween.ValueTo (gameObject, hash);

		yield return new WaitForSeconds(2f);
		hash = new Hashtable();
		hash.Add ("from", 0f);
		hash.Add ("to", 1f);
		hash.Add ("time", 2f);
		hash.Add ("looptype", iTween.LoopType.pingPong);
		hash.Add ("onupdate", "AnimeFu2");
		hash.Add ("easetype", iTween.EaseType.easeInQuint);
		iTween.ValueTo (gameObject, hash);

	}

	/// <summary>
	/// Only alpha changes; the colour channels stay white.
	/// </summary>
	void AnimeFu1 (float value) {
		fu1.GetComponent<Image>().color = new Color(1,1,1,value);
	}

	void AnimeFu2 (float value) {
		fu2.GetComponent<Image>().color = new Color(1,1,1,value);
	}

	public void TapBuuko(){

		// Taps during TAP, ATTACK or LVUP are ignored.
		if(status == STATUS.READY || status == STATUS.TAIKI || status == STATUS.WALK){
			status = STATUS.TAP;
			fu1.GetComponent<Image>().color = new Color(1,1,1,0);
			fu2.GetComponent<Image>().color = new Color(1,1,1,0);
			// This stops a walk or idle tween in place without its ResetAction callback, and it
			// stops the pulse tweens that were just hidden.
			iTween.Stop(gameObject);

			//適当にしゃべらせる
			int random = UnityEngine.Random.Range(0,8);

			//セリフ表示
			fukidashi.enabled = true;
			fukidashi.sprite = fukidashiImgs[random];

			switch(random){
			case 0:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.fu, 2);
				break;
			case 1:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.ide, 2);
				break;
			case 2:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.mufu, 2);
				break;
			case 3:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.ehe, 2);
				break;
			case 4:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.ehehe, 2);
				break;
			case 5:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.iyan, 2);
				break;
			case 6:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.nn, 2);
				break;
			case 7:
				SoundManager.Instance.PlayVoice(SoundManager.ENUM_VOICE.fugo, 2);
				break;
			}

			StartCoroutine("EndTapBooko");
			
		}
	}

	private IEnumerator EndTapBooko() {
		yield return new WaitForSeconds(1f);
		fukidashi.enabled = false;
		//レベルアップ中はRESTART_LVUPで戻す
		if(status == STATUS.TAP){
			StartCoroutine ("FufuAnimation");
			status = STATUS.READY;
		}
	}

	//LVUPシーン開始
	public void STOP_LVUP(){
		// Stopping all tweens also ends the pulses, which RESTART_LVUP starts again.
		iTween.Stop(gameObject);
		status = STATUS.LVUP;
	}

	public void RESTART_LVUP(){
		status = STATUS.READY;
		StartCoroutine ("FufuAnimation");
	}
	
	//キャラのフェードアウトとフェードイン
	public void FadeOutChara(){
		Hashtable hash = new Hashtable();
		hash.Add ("from", 1f);
		hash.Add ("to", 0f);
		hash.Add ("time", Constant.FADE_OUT_TIME);
		hash.Add ("onupdate", "FadeChara");
		iTween.ValueTo (gameObject, hash);
	}

	public void FadeInChara(){
		Hashtable hash = new Hashtable();
		hash.Add ("from", 0f);
		hash.Add ("to", 1f);
		hash.Add ("time", Constant.FADE_OUT_TIME);
		hash.Add ("onupdate", "FadeChara");
		iTween.ValueTo (gameObject, hash);
	}

	void FadeChara (float value) {
		// The value drives the RGB channels with alpha fixed at 1, so fading darkens toward black
		// rather than becoming transparent.
		charaimg.color = new Color(value,value,value,1);
	}

	// Update is called once per frame
	void Update () {
		SubmitProc();
	}
}
