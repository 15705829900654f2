/*
 * Plays a scripted ending over the game screen and then hands control back to play. InitEnding
 * stores the round, finds GameData, GameManager and the in-game puumi, and starts the StartEnding
 * coroutine. That coroutine steps through fades, sounds, sprite swaps and iTween moves separated
 * by fixed waits, and it branches on gameRound (0, 1 or 2) and on arrowType, which is derived from
 * it. iTween ValueTo calls drive the Fade* and VanishAll callbacks by name. The sequence ends by
 * showing a continue or end message; TapEndingContinue or TapEndingEnd then runs a coroutine that
 * updates and saves GameData, rebuilds the scene behind lastFilter and destroys this object.
 */
using UnityEngine;
using System.Collections;

/* Ending.cs
 * エンディング画面関連のスクリプト
 */

public class Ending : MonoBehaviour {

	//進行状況取得用
	private GameData gameData;
	//ゲーム進行
	private GameManager game;

	/// <summary>
	/// Found by the name "chara" part-way through StartEnding, not in InitEnding. ContinueAction
	/// and EndAction reactivate it, so they rely on StartEnding having reached that point.
	/// </summary>
	private GameObject buuko = null;

	/// <summary>
	/// Enabled at the colour change, at the same moment the black filter is cleared.
	/// </summary>
	public UnityEngine.UI.Image pinkFilter = null;
	/// <summary>
	/// Full-screen overlay whose alpha FadeFilterBlack sets while iTween runs.
	/// </summary>
	public UnityEngine.UI.Image filter = null;
	/// <summary>
	/// Made transparent at the start, then faded in by FadeInLight and later disabled outright.
	/// </summary>
	public SpriteRenderer light = null;
	public SpriteRenderer rose = null;
	/// <summary>
	/// Any inspector value is replaced in InitEnding by the scene object named "puumi". It is
	/// hidden for the ending and shown again by both exit coroutines.
	/// </summary>
	public GameObject uiPuumi = null;

	/// <summary>
	/// The ending's own figure, separate from uiPuumi. It is scaled, moved, triggered, given
	/// EndingBuumiSprite and faded by VanishAll, so it needs both an Animator and a UI Image.
	/// </summary>
	public GameObject puumi = null;

	/// <summary>
	/// StartEnding indexes entries 0 to 2, so this needs at least three images.
	/// </summary>
	public UnityEngine.UI.Image[] msgs = null;

	/// <summary>
	/// Each sprite is shown in endMessage for 2s; the total length of this array sets how long that
	/// part runs.
	/// </summary>
	public Sprite[] msgs2 = null;

	/// <summary>
	/// Each heart's Image is enabled in turn. Depending on arrowType, one heart is moved up and
	/// then deactivated.
	/// </summary>
	public GameObject hart_buuko = null;
	public GameObject hart_buumi = null;
	public UnityEngine.UI.Image endMessage = null;
	public Sprite buumiEndSprite= null;

	public GameObject arrowSet = null;
	public UnityEngine.UI.Image arrow = null;


	/// <summary>
	/// Each set needs at least two frames: index 0 shows as the arrow appears and index 1 as it
	/// flies.
	/// </summary>
	public Sprite[] arrow_buuko = null;
	public Sprite[] arrow_buumi = null;

	/// <summary>
	/// Shown only while arrowType is 1, during the heart move.
	/// </summary>
	public UnityEngine.UI.Image imgA = null;

	/// <summary>
	/// tenten, bukkuri1, ase and gomen appear only in the round 1 branch, chu only in round 0, and
	/// hatena only on the arrowType 1 path.
	/// </summary>
	public UnityEngine.UI.Image tenten = null;

	public UnityEngine.UI.Image bukkuri1 = null;

	public UnityEngine.UI.Image ase = null;

	public UnityEngine.UI.Image gomen = null;

	public UnityEngine.UI.Image hatena = null;

	public UnityEngine.UI.Image chu = null;

	/// <summary>
	/// Appears after the round branch. It rises and is joined by bigHartHappy for arrowType 0, or
	/// fades out through VanishAll otherwise. Both exit coroutines deactivate it.
	/// </summary>
	public GameObject bigHart = null;
	public UnityEngine.UI.Image bigHartHappy = null;

	/// <summary>
	/// Each instance is told its position through an InitHart message right after Instantiate.
	/// </summary>
	public GameObject smallHartPref = null;

	/// <summary>
	/// Needs a SaionjiManager for InitSaionji/SetStatus and a SpriteRenderer for VanishAll.
	/// </summary>
	public GameObject saionji = null;

	/// <summary>
	/// Rounds 0 and 1 show the continue message and round 2 shows the end message.
	/// TapEndingContinue and TapEndingEnd hide them again.
	/// </summary>
	public GameObject endingContinueMsg = null;
	public GameObject endingEndMsg = null;

	/// <summary>
	/// Activated by the tap handlers and faded opaque and back by FadeLastFilter, so the scene
	/// reset happens out of sight.
	/// </summary>
	public GameObject lastFilter = null;

	/// <summary>
	/// Replaces puumi's Image sprite once its Animator is turned off.
	/// </summary>
	public Sprite EndingBuumiSprite = null;

	//エンディング値（ラウンド）
	private int gameRound;

	//矢印タイプ
	private int arrowType;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Start () {
		// Parenting under FrontCanvas with zero local position and unit scale lays the ending over
		// that canvas wherever it was created.
		this.name = "EndingSet";
		this.transform.SetParent(GameObject.Find("FrontCanvas").transform);
		this.transform.localPosition = Vector2.zero;
		this.transform.localScale = Vector2.one;
	}

	/// <summary>
	/// round picks the branch in StartEnding and the endingUnlockFlgs slot written on exit. A value
	/// other than 0, 1 or 2 runs no round branch and shows neither message.
	/// </summary>
	public void InitEnding(int round){
		gameRound = round;
		//セーブデータ情報取得
		this.gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
		//ゲーム進行情報
		this.game = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();

		// A by-name lookup lets the in-game puumi be hidden during the ending and restored
		// afterwards.
		uiPuumi = GameObject.Find("puumi");

		// StartCoroutine runs the coroutine up to its first yield immediately. The lookups above
		// must therefore come first, because those first steps already use game and uiPuumi.
		StartCoroutine("StartEnding");
	}

	/// <summary>
	/// エンディングを再生
	/// </summary>
	private IEnumerator StartEnding(){

		//ラウンド1のとき
		if(gameRound == 1){
			// Only round 1 takes the arrowType 1 path (imgA, buumi-side heart and arrow, fade-out
			// ending). Rounds 0 and 2 take arrowType 0.
			arrowType = 1;
		}else{
			arrowType = 0;
		}

		//アイテムを配置できないようにする
		game.lvupTimingFlg = true;

		//BGMを停止
		SoundManager.Instance.StopBGM();

		uiPuumi.SetActive(false);

		// Hidden until the screen is dark and shown again after chara is repositioned, so the
		// change never appears on screen.
		puumi.SetActive(false);

		//全フィルタとレンダーを見えなくする
		light.color = new Color(1,1,1,0);
		// Zero alpha gives FadeInLight and FadeInRose an invisible starting point.
		rose.color = new Color(1,1,1,0);

		//フィルターを徐々に暗くする
		Hashtable hash = new Hashtable();
		// iTween calls FadeFilterBlack on this object with values from 0 to 1, taking the filter
		// to opaque black over FADE_OUT_TIME.
		hash.Add("from", 0f);
		hash.Add("to", 1f);
		hash.Add("time", Constant.FADE_OUT_TIME);
		hash.Add("onupdate","FadeFilterBlack");
		iTween.ValueTo(gameObject,hash);

		// Freezes level-up animations on every ItemPlace and CharaPlace child. The exit coroutines
		// send RESTART_LVUP to the same children.
		foreach (Transform itemChara in GameObject.Find("ItemPlace").transform){
			//アイテムレベルアップアニメーション停止
			itemChara.gameObject.SendMessage("STOP_LVUP");
		}
		foreach (Transform itemChara in GameObject.Find("CharaPlace").transform){
			//キャラレベルアップアニメーション停止
			itemChara.gameObject.SendMessage("STOP_LVUP");
		}
		
		// Waiting exactly the fade time means the repositioning below happens behind a fully black
		// filter.
		yield return new WaitForSeconds(Constant.FADE_OUT_TIME);
		
		//カラーをブコに戻す
		buuko = GameObject.Find("chara");
		// iTween is stopped first so that a running tween on chara cannot overwrite the new
		// position. The negative x scale flips the image, and sorting order 2000 draws it above
		// other sprites; 700 is restored on exit.
		iTween.Stop(buuko);
		buuko.transform.localPosition = new Vector2(0f,360);
		GameObject.Find("chara_img").transform.localScale = new Vector2(-Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE);
		GameObject.Find("chara_img").GetComponent<SpriteRenderer>().sortingOrder = 2000;
		
		puumi.SetActive(true);
		
		yield return new WaitForSeconds(0.5f);
		
		//フィルターを徐々に明るくする
		Hashtable inhash = new Hashtable();
		// Lifts the filter only to 0.7 alpha, so the scene stays dimmed while the messages play.
		inhash.Add("from", 1f);
		inhash.Add("to", 0.7f);
		inhash.Add("time", Constant.FADE_OUT_TIME * 0.7f);
		inhash.Add("onupdate","FadeFilterBlack");
		iTween.ValueTo(gameObject,inhash);
		
		//ブコがプーミを作る
		for(int i = 0;i < 3;i++){
			// The three messages accumulate 2s apart, each with a sound (6s in total), and are
			// then hidden together.
			SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.GET1,1.0f);
			msgs[i].enabled = true;
			yield return new WaitForSeconds(2);
		}
		
		for(int i = 0;i < 3;i ++){
			msgs[i].enabled = false;
		}
		
		//プーミを大きくする
		Hashtable pumiScaleHash = new Hashtable();
		// Scale and move start together and both last 1s, growing puumi to 1.3 and bringing it to
		// local (0, 290). The following 1s wait lets both finish.
		pumiScaleHash.Add("y", 1.3f);
		pumiScaleHash.Add("x", 1.3f);
		pumiScaleHash.Add("time", 1f);
		pumiScaleHash.Add("easetype", iTween.EaseType.linear);
		iTween.ScaleTo(puumi,pumiScaleHash);
		
		//プーミを移動
		Hashtable pumiMoveHash = new Hashtable();
		pumiMoveHash.Add("x", 0f);
		pumiMoveHash.Add("y", 290f);
		pumiMoveHash.Add("time", 1f);
		pumiMoveHash.Add("islocal", true);
		pumiMoveHash.Add("easetype", iTween.EaseType.linear);
		iTween.MoveTo(puumi,pumiMoveHash);
		
		yield return new WaitForSeconds(1f);
		
		//キラキラ
		puumi.GetComponent<Animator>().SetTrigger("Magic");
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.KIRAKIRA,1.0f);
		yield return new WaitForSeconds(0.5f);
		
		//キャラ変身
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.CHANGE,1.0f);
		
		//光を徐々に明るくする
		Hashtable lightHash = new Hashtable();
		// Light fades in over 1s and rose over 0.3s, starting together. The 1.5s wait below
		// outlasts both.
		lightHash.Add("from", 0f);
		lightHash.Add("to", 1f);
		lightHash.Add("time", 1f);
		lightHash.Add("onupdate","FadeInLight");
		iTween.ValueTo(gameObject,lightHash);
		
		//薔薇が徐々に見えてくる
		Hashtable roseHash = new Hashtable();
		roseHash.Add("from", 0f);
		roseHash.Add("to", 1f);
		roseHash.Add("time", 0.3f);
		roseHash.Add("onupdate","FadeInRose");
		iTween.ValueTo(gameObject,roseHash);
		
		yield return new WaitForSeconds(1.5f);
		
		//背景のフィルターを徐々に暗くする
		Hashtable bgHash = new Hashtable();
		// FadeFilterRendere looks up endingFilterRenderer by name on every callback. This pass
		// takes it to opaque over 1s before the swap below.
		bgHash.Add("from", 0f);
		bgHash.Add("to", 1f);
		bgHash.Add("time", 1f);
		bgHash.Add("onupdate","FadeFilterRendere");
		iTween.ValueTo(gameObject,bgHash);
		
		yield return new WaitForSeconds(1f);
		
		//光をなくす
		this.light.enabled = false;
		// While the background filter is opaque, light and rose are disabled outright rather than
		// faded back out.
		this.rose.enabled = false;
		
		//レベルを最大にする
		gameData.lv = 10;
		gameData.exp = 0;
		GameObject.Find("chara").SendMessage("Proc_LVUP");
		foreach (Transform itemChara in GameObject.Find("CharaPlace").transform){
			// Sent again after the level-up, so CharaPlace children stay frozen.
			itemChara.gameObject.SendMessage("STOP_LVUP");
		}
		
		//カラーをブコに戻す
		iTween.Stop(buuko);
		// Reapplied after Proc_LVUP so chara stays at (0, 360), flipped and at sorting order 2000.
		buuko.transform.localPosition = new Vector2(0f,360);
		GameObject.Find("chara_img").transform.localScale = new Vector2(-Constant.IMAGE_BUUKO_SIZE,Constant.IMAGE_BUUKO_SIZE);
		GameObject.Find("chara_img").GetComponent<SpriteRenderer>().sortingOrder = 2000;
		
		//プーミをブーミに変える
		puumi.GetComponent<Animator>().enabled = false;
		// The Animator is turned off first, so it no longer drives this Image and the new sprite
		// is kept.
		puumi.GetComponent<UnityEngine.UI.Image>().sprite = EndingBuumiSprite;
		
		yield return new WaitForSeconds(1f);
		
		//フィルタをもとに戻して新たにピンク色フィルタを付与
		pinkFilter.enabled = true;
		// Clears the black filter left at 0.7 alpha; the pink filter now tints the scene instead.
		filter.color = new Color(0,0,0,0);
		
		//エンディングメッセージを表示
		endMessage.enabled = true;
		endMessage.transform.localPosition = new Vector2(0f,233f);
		
		//背景のフィルターを徐々に明るくする
		bgHash = new Hashtable();
		// The background filter fades from 1 back to 0 over 0.5s, and the 0.6s wait covers it.
		bgHash.Add("from", 1f);
		bgHash.Add("to", 0f);
		bgHash.Add("time", 0.5f);
		bgHash.Add("onupdate","FadeFilterRendere");
		iTween.ValueTo(gameObject,bgHash);
		
		yield return new WaitForSeconds(0.6f);
		
		//エンディングBGMを再生
		SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.ENDING_BGM, 0.6f, true);
		
		//4コマエンディングを表示
		for(int i = 0;i < msgs2.Length;i ++){
			
			//エンディング座標をずらす
			if(i == 0 || i == 1){
				// Indices 0 and 1 sit high at y 233; every later index drops to y 57. With four
				// sprites, 2 and 3 show low and the loop lasts 8s.
				endMessage.transform.localPosition = new Vector2(0f,233f);
			}else{
				endMessage.transform.localPosition = new Vector2(0f,57);
			}
			
			endMessage.sprite = msgs2[i];
			SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.FUKIDASI,1.0f);
			yield return new WaitForSeconds (2f);
		}

		//プーミを表示する
		hart_buumi.GetComponent<UnityEngine.UI.Image>().enabled = true;

		yield return new WaitForSeconds (1f);
		
		//ブコを表示する
		hart_buuko.GetComponent<UnityEngine.UI.Image>().enabled = true;
		
		yield return new WaitForSeconds (1f);

		//矢印を表示する
		arrowSet.SetActive( true );

		//矢印タイプ1のときは、imgAを表示する
		if(arrowType == 1){
			// imgA is shown only for the heart move below and hidden once it ends.
			imgA.enabled = true;
		}
		
		//ハートを動かす
		Hashtable hartHash = new Hashtable();
		// Moves one heart to local (0, 334) over 1s: hart_buuko for arrowType 0, hart_buumi for 1.
		hartHash.Add("x", 0f);
		hartHash.Add("y", 334f);
		hartHash.Add("time", 1f);
		hartHash.Add("islocal", true);
		hartHash.Add("easetype", iTween.EaseType.linear);

		//ビュースコア視点サイドに行くとき
		if(arrowType == 0){
			iTween.MoveTo(hart_buuko,hartHash);
		}
		//ビューミー視点サイドに行くとき
		else{
			iTween.MoveTo(hart_buumi,hartHash);
		}

		yield return new WaitForSeconds (1f);
		
		//矢印タイプ1のときは、非表示にする
		if(arrowType == 1){
			imgA.enabled = false;
		}
		
		if(arrowType == 0){
			// Frame 0 of the chosen side's arrow appears as the moved heart is deactivated; frame
			// 1 follows after 0.5s.
			arrow.sprite = arrow_buuko[0];
		}else{
			arrow.sprite = arrow_buumi[0];
		}
		
		arrow.enabled = true;
		
		//小さいハートを消す
		if(arrowType == 0){
			hart_buuko.SetActive(false);
		}else{
			hart_buumi.SetActive(false);
		}
		
		yield return new WaitForSeconds (0.5f);
		
		//アニメを変更
		if(arrowType == 0){
			arrow.sprite = arrow_buuko[1];
		}else{
			arrow.sprite = arrow_buumi[1];
		}
		
		//矢印を動かす
		Hashtable arrowHash = new Hashtable();
		// easeInBack pulls the arrow back before it flies to local (-215, 150) over 1s. ARROW1
		// plays at launch and ARROW2 1s later.
		arrowHash.Add("x",-215f);
		arrowHash.Add("y", 150f);
		arrowHash.Add("time", 1f);
		arrowHash.Add("islocal", true);
		arrowHash.Add("easetype", iTween.EaseType.easeInBack);
		iTween.MoveTo(arrow.gameObject,arrowHash);
		
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.ARROW1,1.0f);
		
		yield return new WaitForSeconds (1f);
		
		//ぱしゅっ
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.ARROW2,1.0f);
		
		yield return new WaitForSeconds (2f);

		// Clears the arrow, message and any heart still shown. The enabled checks only skip
		// assignments that would change nothing.
		arrowSet.SetActive( false );
		
		//エンディングメッセージを非表示にする
		endMessage.enabled = false;
		
		if(hart_buuko.GetComponent<UnityEngine.UI.Image>().enabled){
			hart_buuko.GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
		
		if(hart_buumi.GetComponent<UnityEngine.UI.Image>().enabled){
			hart_buumi.GetComponent<UnityEngine.UI.Image>().enabled = false;
		}
		
		yield return new WaitForSeconds (1.5f);
		
		//ぽん
		SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.ARROW3,1.0f);
		//才能寺を表示
		saionji.SetActive(true);
		
		
		//ビュースコア視点サイドに行くとき
		if(gameRound == 0){

			// Round 0: saionji (to x -65) and buuko (to x 85) move over the same 4s, so the 4s
			// wait ends as both arrive and saionji is stopped.
			saionji.GetComponent<SaionjiManager>().InitSaionji(gameRound);
			
			//才能寺がブコの元に来る（ブコ編）
			saionji.GetComponent<SaionjiManager>().SetStatus(SaionjiManager.STATUS.WALK);
			
			//才能寺が移動
			Hashtable saionjiHash = new Hashtable();
			saionjiHash.Add("x", -65f);
			saionjiHash.Add("time", 4f);
			saionjiHash.Add("easetype", iTween.EaseType.linear);
			saionjiHash.Add("islocal", true);
			iTween.MoveTo(saionji,saionjiHash);
			
			//ビューコ立ち絵を移動
			Hashtable buukoHash = new Hashtable();
			buukoHash.Add("x", 85f);
			buukoHash.Add("time", 4f);
			buukoHash.Add("easetype", iTween.EaseType.linear);
			buukoHash.Add("islocal", true);
			iTween.MoveTo(buuko,buukoHash);
			
			yield return new WaitForSeconds (4f);
			
			//才能寺が止まる
			saionji.GetComponent<SaionjiManager>().SetStatus(SaionjiManager.STATUS.STOP);
			yield return new WaitForSeconds (0.5f);
			
			//ビュースコア立ち絵を前に押し出す
			Hashtable buukoHash2 = new Hashtable();
			// buuko is pushed to x 10 and then pulled back to x 40, with chu shown from the push
			// until 1s after the pull starts.
			buukoHash2.Add("x", 10f);
			buukoHash2.Add("time", 0.5f);
			buukoHash2.Add("easetype", iTween.EaseType.linear);
			buukoHash2.Add("islocal", true);
			iTween.MoveTo(buuko,buukoHash2);
			
			yield return new WaitForSeconds (0.7f);
			
			chu.enabled = true;
			//ビュースコア立ち絵を引く
			Hashtable buukoHash3 = new Hashtable();
			buukoHash3.Add("x", 40f);
			buukoHash3.Add("time", 0.5f);
			buukoHash3.Add("easetype", iTween.EaseType.linear);
			buukoHash3.Add("islocal", true);
			iTween.MoveTo(buuko,buukoHash3);
			
			yield return new WaitForSeconds (1f);

			chu.enabled = false;
		}
		
		
		//ビューミー視点サイドに行くとき
		if(gameRound == 1){
			
			//テンテン
			tenten.enabled = true;

			//才能寺の位置を設定
			saionji.transform.localPosition = new Vector2(-743,308);

			yield return new WaitForSeconds (1f);
			
			//テンテンを非表示
			tenten.enabled = false;
			
			// Round 1: saionji starts at (-743, 308), set before the tenten pause, and walks to x
			// -65 over 4s. The four 1s waits below add up to 4s, so STOP comes as the move ends.
			saionji.GetComponent<SaionjiManager>().InitSaionji(gameRound);
			
			//才能寺がブコに近づいてくる
			saionji.GetComponent<SaionjiManager>().SetStatus(SaionjiManager.STATUS.WALK);
			
			//才能寺が移動
			Hashtable saionjiHash = new Hashtable();
			saionjiHash.Add("x", -65f);
			saionjiHash.Add("time", 4f);
			saionjiHash.Add("easetype", iTween.EaseType.linear);
			saionjiHash.Add("islocal", true);
			iTween.MoveTo(saionji,saionjiHash);
			
			yield return new WaitForSeconds (1f);
			
			bukkuri1.enabled = true;
			
			yield return new WaitForSeconds (1f);
			
			bukkuri1.enabled = false;
			
			ase.enabled = true;
			
			yield return new WaitForSeconds (1f);
			
			ase.enabled = false;
			
			//ブーミが退く
			Hashtable buumiMoveHash = new Hashtable();
			buumiMoveHash.Add("x", 85f);
			buumiMoveHash.Add("time", 1f);
			buumiMoveHash.Add("easetype", iTween.EaseType.linear);
			buumiMoveHash.Add("islocal", true);
			// puumi steps aside to x 85 over 1s while saionji is still walking.
			iTween.MoveTo(puumi,buumiMoveHash);
			
			yield return new WaitForSeconds (1f);
			
			//才能寺が止まる
			saionji.GetComponent<SaionjiManager>().SetStatus(SaionjiManager.STATUS.STOP);
			yield return new WaitForSeconds (0.5f);
			
			//ごめん
			GameObject smallHart = Instantiate(smallHartPref) as GameObject;
			// Placed 180 above saionji's local position. Saionji stops at (-65, 308), so the heart
			// goes to (-65, 488).
			smallHart.SendMessage("InitHart",new Vector2(saionji.transform.localPosition.x,saionji.transform.localPosition.y + 180f));
			
			yield return new WaitForSeconds (1f);
			
			gomen.enabled = true;
			
			yield return new WaitForSeconds (2f);
			
			gomen.enabled = false;

			yield return new WaitForSeconds (0.5f);
		}
		
		//エンディング視点サイドに行くとき
		//---------------------
		if(gameRound == 2){
			
			//才能寺がブコの元に来る
			saionji.GetComponent<SaionjiManager>().InitSaionji(gameRound);
			//才能寺がブコの元に来る
			saionji.GetComponent<SaionjiManager>().SetStatus(SaionjiManager.STATUS.WALK);

			//才能寺が移動
			Hashtable saionjiHash = new Hashtable();
			// Round 2: saionji moves to (-72.6, -202.6) and buuko to x 59, both over 4s, before
			// STOP and AKUSYU.
			saionjiHash.Add("x", -72.6f);
			saionjiHash.Add("y", -202.6f);
			saionjiHash.Add("time", 4f);
			saionjiHash.Add("easetype", iTween.EaseType.linear);
			saionjiHash.Add("islocal", true);
			iTween.MoveTo(saionji,saionjiHash);
			//ビューコ立ち絵を移動
			Hashtable buukoHash = new Hashtable();
			buukoHash.Add("x", 59f);
			buukoHash.Add("time", 4f);
			buukoHash.Add("easetype", iTween.EaseType.linear);
			buukoHash.Add("islocal", true);
			iTween.MoveTo(buuko,buukoHash);
			
			yield return new WaitForSeconds (4f);
			
			//才能寺が止まる
			saionji.GetComponent<SaionjiManager>().SetStatus(SaionjiManager.STATUS.STOP);
			yield return new WaitForSeconds (0.5f);
			
			//才能寺が浄化
			saionji.GetComponent<SaionjiManager>().SetStatus(SaionjiManager.STATUS.AKUSYU);
			
			yield return new WaitForSeconds (0.5f);
			
			//ごめん
			GameObject smallHart = Instantiate(smallHartPref) as GameObject;
			// buuko kept y 360 from the reset and moved only in x, so the heart's y is 360 + 180 -
			// 554 = -14, at x 59.
			smallHart.SendMessage("InitHart",new Vector2(buuko.transform.localPosition.x,buuko.transform.localPosition.y + 180f - 554));
			
			yield return new WaitForSeconds (1f);
			
			yield return new WaitForSeconds (1f);		
			
		}
		//---------------------
		
		//ビュースコア視点サイドに行くとき
		if(arrowType == 0){
			// arrowType 0: ScaleFrom with x and y at 0 grows bigHart from nothing to its set scale
			// over 1s.
			bigHart.GetComponent<UnityEngine.UI.Image>().enabled = true;
			
			Hashtable bigHartSizeHash = new Hashtable();
			bigHartSizeHash.Add("x", 0f);
			bigHartSizeHash.Add("y", 0f);
			bigHartSizeHash.Add("time", 1f);
			bigHartSizeHash.Add("easetype", iTween.EaseType.linear);
			iTween.ScaleFrom(bigHart,bigHartSizeHash);
			
			yield return new WaitForSeconds (1.5f);
			
			// bigHart rises to y 299, buuko to y 838 and saionji to y 289, all over the same 3s.
			Hashtable hartMoveHash = new Hashtable();
			hartMoveHash.Add("y", 299f);
			hartMoveHash.Add("time", 3f);
			hartMoveHash.Add("easetype", iTween.EaseType.linear);
			hartMoveHash.Add("islocal", true);
			iTween.MoveTo(bigHart,hartMoveHash);
			
			Hashtable buukoMoveHash = new Hashtable();
			buukoMoveHash.Add("y", 838f);
			buukoMoveHash.Add("time", 3f);
			buukoMoveHash.Add("easetype", iTween.EaseType.linear);
			buukoMoveHash.Add("islocal", true);
			iTween.MoveTo(buuko,buukoMoveHash);
			
			Hashtable saionjiMoveHash = new Hashtable();
			saionjiMoveHash.Add("y", 289f);
			saionjiMoveHash.Add("time", 3f);
			saionjiMoveHash.Add("easetype", iTween.EaseType.linear);
			saionjiMoveHash.Add("islocal", true);
			iTween.MoveTo(saionji,saionjiMoveHash);

			// puumi follows a three-point local path over 3s to (726, -304), then slides to x 816
			// in 1s.
			Vector3[] buumiPath = new Vector3[3];
			buumiPath[0] = new Vector3(383,690,0);
			buumiPath[1] = new Vector3(155,-304,0);
			buumiPath[2] = new Vector3(726,-304,0);

			Hashtable buumiMoveHash = new Hashtable();
			buumiMoveHash.Add("path", buumiPath);
			buumiMoveHash.Add("time", 3f);
			buumiMoveHash.Add("easetype", iTween.EaseType.linear);
			buumiMoveHash.Add("islocal", true);
			iTween.MoveTo(puumi,buumiMoveHash);
			
			
			yield return new WaitForSeconds (3f);
			
			Hashtable buumiMoveHash2 = new Hashtable();
			buumiMoveHash2.Add("x", 816f);
			buumiMoveHash2.Add("time", 1f);
			buumiMoveHash2.Add("easetype", iTween.EaseType.linear);
			buumiMoveHash2.Add("islocal", true);
			iTween.MoveTo(puumi,buumiMoveHash2);
			
			// saionji and buuko are deactivated during puumi's last move. The exit coroutines
			// reactivate buuko.
			saionji.SetActive(false);
			buuko.SetActive(false);
			
			yield return new WaitForSeconds (1f);

			// bigHartHappy fades in over 2s; the 3s wait after the branch outlasts it.
			Hashtable happyHash = new Hashtable();
			happyHash.Add("from", 0f);
			happyHash.Add("to", 1f);
			happyHash.Add("time", 2f);
			happyHash.Add("onupdate","FadeHappy");
			iTween.ValueTo(gameObject,happyHash);
			
		}else{
			
			// arrowType 1: bigHart is placed at (0, 289) before it grows, since this path never
			// moved it.
			bigHart.transform.localPosition = new Vector2(0,289);
			
			bigHart.GetComponent<UnityEngine.UI.Image>().enabled = true;
			
			Hashtable bigHartSizeHash = new Hashtable();
			bigHartSizeHash.Add("x", 0f);
			bigHartSizeHash.Add("y", 0f);
			bigHartSizeHash.Add("time", 1f);
			bigHartSizeHash.Add("easetype", iTween.EaseType.linear);
			iTween.ScaleFrom(bigHart,bigHartSizeHash);
			
			yield return new WaitForSeconds (1.5f);
			
			// bigHart, puumi and saionji rise over the same 3s that VanishAll fades them out.
			Hashtable hartMoveHash = new Hashtable();
			hartMoveHash.Add("y", 450f);
			hartMoveHash.Add("time", 3f);
			hartMoveHash.Add("easetype", iTween.EaseType.linear);
			hartMoveHash.Add("islocal", true);
			iTween.MoveTo(bigHart,hartMoveHash);
			
			Hashtable buumiMoveHash = new Hashtable();
			buumiMoveHash.Add("y", 467f);
			buumiMoveHash.Add("time", 3f);
			buumiMoveHash.Add("easetype", iTween.EaseType.linear);
			buumiMoveHash.Add("islocal", true);
			iTween.MoveTo(puumi,buumiMoveHash);
			
			Hashtable saionjiMoveHash = new Hashtable();
			saionjiMoveHash.Add("y", 481f);
			saionjiMoveHash.Add("time", 3f);
			saionjiMoveHash.Add("easetype", iTween.EaseType.linear);
			saionjiMoveHash.Add("islocal", true);
			iTween.MoveTo(saionji,saionjiMoveHash);
			
			//全て消える
			Hashtable fadeHash = new Hashtable();
			fadeHash.Add("from", 1f);
			fadeHash.Add("to", 0f);
			fadeHash.Add("time", 3f);
			fadeHash.Add("easetype", iTween.EaseType.linear);
			fadeHash.Add("onupdate","VanishAll");
			iTween.ValueTo(gameObject,fadeHash);
			

			yield return new WaitForSeconds (3f);
			
			// Shown once the fade has finished and the three figures are invisible.
			hatena.enabled = true;


		}

		//3秒間待つ
		yield return new WaitForSeconds (3f);
		
		//コンティニューが表示されるとき
		if(gameRound == 0){
			// Rounds 0 and 1 show the continue message at y -116 or y 410, and round 2 shows the
			// end message at y -116.
			endingContinueMsg.SetActive(true);
			endingContinueMsg.transform.localPosition = new Vector2(0,-116);
		}else if(gameRound == 1){
			endingContinueMsg.SetActive(true);
			endingContinueMsg.transform.localPosition = new Vector2(0,410);
		}else if(gameRound == 2){
			//終了が表示されるとき
			endingEndMsg.SetActive(true);
			endingEndMsg.transform.localPosition = new Vector2(0,-116);
		}
	}

	//画面全体の暗さ調整
	private void FadeFilterBlack(float value){
		//フィルターを徐々に暗くする
		filter.color = new Color(0,0,0,value);
	}
		
	//画面全体の明るさ調整
	private void FadeFilterWhite(float value){
		//フィルターを徐々に明るくする
		filter.color = new Color(1,1,1,value);
	}
	
	//背景の暗さ調整
	private void FadeFilterRendere(float value){
		//フィルターの透明度を変える
		GameObject.Find("endingFilterRenderer").GetComponent<SpriteRenderer>().color = new Color(1,1,1,value);
	}
	
	//光を出現
	private void FadeInLight(float value){
		// Called by iTween with values from 0 to 1. Only alpha changes, and white keeps the
		// sprite's own colours.
		this.light.color = new Color(1,1,1,value);
	}
	
	//薔薇を出現
	private void FadeInRose(float value){
		this.rose.color = new Color(1,1,1,value);
	}
	
	//ハッピーを出現
	private void FadeHappy(float value){
		bigHartHappy.color = new Color(1,1,1,value);
	}
	
	//最後のフィルターだけを徐々に暗く・明るくする
	private void FadeLastFilter(float value){
		// GetComponent runs on every callback. Going 0 to 1 hides the reset in the exit
		// coroutines, and 1 to 0 reveals it.
		lastFilter.GetComponent<UnityEngine.UI.Image>().color  = new Color(1,1,1,value);
	}
	
	//色フェードアウト
	private void VanishAll(float value){
		// One shared white colour lets all three fade in step with only their alpha falling.
		Color changeColor = new Color(1,1,1,value);
		saionji.GetComponent<SpriteRenderer>().color = changeColor;
		puumi.GetComponent<UnityEngine.UI.Image>().color = changeColor;
		bigHart.GetComponent<UnityEngine.UI.Image>().color = changeColor;
	}

	/// <summary>
	/// Handler for the continue message. lastFilter is activated before ContinueAction fades it in
	/// from alpha 0.
	/// </summary>
	public void TapEndingContinue(){

		//最後のフィルターを表示
		lastFilter.SetActive(true);
		endingContinueMsg.SetActive(false);

		StartCoroutine("ContinueAction");
	}

	/// <summary>
	/// After a 2s fade to opaque, this advances gameData.round, resets exp, lv and stage, and sets
	/// endingUnlockFlgs[gameRound], buukoUnlockFlgs[10] and buumiUnlockFlg[1] before saving. For
	/// example, finishing round 0 sets endingUnlockFlgs[0] and round goes from 0 to 1. The scene is
	/// rebuilt behind the filter and faded back over 1s, then taps are restored and this object is
	/// destroyed.
	/// </summary>
	private IEnumerator ContinueAction(){

		//最後のフィルターを徐々に暗くする
		Hashtable hash1 = new Hashtable();
		hash1.Add("from", 0f);
		hash1.Add("to", 1f);
		hash1.Add("time", 2f);
		hash1.Add("onupdate","FadeLastFilter");
		iTween.ValueTo(gameObject,hash1);

		yield return new WaitForSeconds(2f);

		//ラウンドを進める
		gameData.round ++;
		//レベルをリセット
		gameData.exp = 0;
		gameData.lv = 0;
		//ステージをリセット
		gameData.stage = 0;
		//エンディングを解除
		gameData.endingUnlockFlgs[gameRound] = true;
		//ブコを解除
		gameData.buukoUnlockFlgs[10] = true;
		//ブーミを解除
		gameData.buumiUnlockFlg[1] = true;

		//ブコ表示
		buuko.SetActive(true);
		// Start reruns buuko's setup after reactivation, then Proc_LVUP applies the level now
		// reset to 0.
		buuko.SendMessage("Start");
		buuko.SendMessage("Proc_LVUP");
		//UIを表示
		GameObject.FindGameObjectWithTag("UI").SendMessage("InitUI");
		//背景を初期化
		game.ChangeGround();
		//アイテムを初期化
		game.ChangeItems();

		//ゲームセーブ
		this.gameData.Save();

		//ゲームBGMを再生
		SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM, 0.6f, true);

		//アイテムを設置可能にする
		game.lvupTimingFlg = false;

		//UIプーミを表示
		uiPuumi.SetActive(true);

		//キャラの表示順を戻す
		GameObject.Find("chara_img").GetComponent<SpriteRenderer>().sortingOrder = 700;

		// RESTART_LVUP undoes the STOP_LVUP sent when the ending began.
		foreach (Transform itemChara in GameObject.Find("ItemPlace").transform){
			//アイテムレベルアップアニメーション再開
			itemChara.gameObject.SendMessage("RESTART_LVUP");
		}
		foreach (Transform itemChara in GameObject.Find("CharaPlace").transform){
			//キャラレベルアップアニメーション再開
			itemChara.gameObject.SendMessage("RESTART_LVUP");
		}

		//ハートを消す
		bigHart.SetActive(false);

		//最後のフィルターを徐々に明るくする
		Hashtable hash2 = new Hashtable();
		hash2.Add("from", 1f);
		hash2.Add("to", 0f);
		hash2.Add("time", 1f);
		hash2.Add("onupdate","FadeLastFilter");
		iTween.ValueTo(gameObject,hash2);


		// Matches the 1s fade, so taps return and the object is destroyed only once the filter is
		// clear.
		yield return new WaitForSeconds(1f);

		//タップ可能にする
		GameObject.Find("MainCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;

		//エンディングを削除
		Destroy(gameObject);
	}

	public void TapEndingEnd(){
		
		//最後のフィルターを表示
		lastFilter.SetActive(true);
		endingEndMsg.SetActive(false);

		StartCoroutine("EndAction");
	}

	/// <summary>
	/// Performs the same restore as ContinueAction, except that gameData.round is not advanced and
	/// endingUnlockFlgs[gameRound] is the only unlock flag set.
	/// </summary>
	private IEnumerator EndAction(){

		//最後のフィルターを徐々に暗くする
		Hashtable hash1 = new Hashtable();
		hash1.Add("from", 0f);
		hash1.Add("to", 1f);
		hash1.Add("time", 2f);
		hash1.Add("onupdate","FadeLastFilter");
		iTween.ValueTo(gameObject,hash1);
		
		yield return new WaitForSeconds(2f);
		
		//レベルをリセット
		gameData.exp = 0;
		gameData.lv = 0;
		//ステージをリセット
		gameData.stage = 0;
		//エンディングを解除
		gameData.endingUnlockFlgs[gameRound] = true;

		//ブコ表示
		buuko.SetActive(true);
		// Start reruns buuko's setup after reactivation, then Proc_LVUP applies the level now
		// reset to 0.
		buuko.SendMessage("Start");
		buuko.SendMessage("Proc_LVUP");
		//UIを表示
		GameObject.FindGameObjectWithTag("UI").SendMessage("InitUI");
		//背景を初期化
		game.ChangeGround();
		//アイテムを初期化
		game.ChangeItems();

		//ゲームセーブ
		this.gameData.Save();
		
		//ゲームBGMを再生
		SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM, 0.6f, true);
		
		//アイテムを設置可能にする
		game.lvupTimingFlg = false;
		
		//UIプーミを表示
		uiPuumi.SetActive(true);
		
		//キャラの表示順を戻す
		GameObject.Find("chara_img").GetComponent<SpriteRenderer>().sortingOrder = 700;
		
		// RESTART_LVUP undoes the STOP_LVUP sent when the ending began.
		foreach (Transform itemChara in GameObject.Find("ItemPlace").transform){
			//アイテムレベルアップアニメーション再開
			itemChara.gameObject.SendMessage("RESTART_LVUP");
		}
		foreach (Transform itemChara in GameObject.Find("CharaPlace").transform){
			//キャラレベルアップアニメーション再開
			itemChara.gameObject.SendMessage("RESTART_LVUP");
		}
		
		//ハートを消す
		bigHart.SetActive(false);
		
		//最後のフィルターを徐々に明るくする
		Hashtable hash2 = new Hashtable();
		hash2.Add("from", 1f);
		hash2.Add("to", 0f);
		hash2.Add("time", 1f);
		hash2.Add("onupdate","FadeLastFilter");
		iTween.ValueTo(gameObject,hash2);
		
		// Matches the 1s fade, so taps return and the object is destroyed only once the filter is
		// clear.
		yield return new WaitForSeconds(1f);
		
		//タップ可能にする
		GameObject.Find("MainCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
		
		//エンディングを削除
		Destroy(gameObject);
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update () {
	}
}
