/*
 * Keeps the field stocked with couples and tracks how many there are in GameData. Start counts the
 * launch and asks ADG for an interstitial every Constant.INTERSTITAL_START launches. It then opens
 * the first-of-the-day window, brings back the saved number of couples, picks the BGM and saves.
 * Update ends fever once its time has passed and pops a couple every pop interval.
 * gameData.itemCount must rise in PopItem and fall through DecleaseItemCount as couples come and
 * go, because both the cap and the restore rely on it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameManager : MonoBehaviour {

	private GameData gameData;

	public GameObject itemPref;
	public GameObject todayFirstPref;
	public GameObject stageChangePref;
	public Image ground;

	//レベルアップ・エンディング中（アイテムを出さない）
	[HideInInspector]
	public bool lvupTimingFlg;
	//図鑑・オプションのインタースティシャル回数
	[HideInInspector]
	public int zukanInterstitial;

	private float popTimer;

	void Start () {
		gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();

		//起動回数
		gameData.startCount++;
		if(gameData.startCount % Constant.INTERSTITAL_START == 0){
			GameObject.FindGameObjectWithTag("ADG").SendMessage("ShowInterstital");
		}

		//今日はじめての起動
		if(gameData.lastPlayTime < DateTime.Today){
			gameData.firstGameFlg = true;
		}
		if(gameData.firstGameFlg){
			Instantiate(todayFirstPref);
			gameData.firstGameFlg = false;
		}

		ChangeGround();

		//保存していた数だけアイテムを出す
		int count = gameData.itemCount;
		// The count is reset because each PopItem adds one back. For example, a saved count of 5
		// makes five pops and ends at 5 again.
		gameData.itemCount = 0;
		for(int i = 0; i < count; i++){
			PopItem();
		}

		if(gameData.feverFlg){
			SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.FEVER_BGM,0.6f,true);
		}else{
			SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM,0.6f,true);
		}

		gameData.Save();
	}

	void Update () {
		//フィーバー終了
		if(gameData.feverFlg && !lvupTimingFlg && gameData.feverEndTime < DateTime.Now){
			gameData.feverFlg = false;
			SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM,0.6f,true);
			gameData.Save();
		}

		//アイテムの増加
		popTimer += Time.deltaTime;
		float popTime = gameData.feverFlg ? Constant.FEVER_POP_TIME : Constant.ITEM_POP_TIME;
		if(popTimer >= popTime){
			// The timer restarts even when no couple is popped, so after a blocked pop the next
			// attempt waits a full interval.
			popTimer = 0;
			if(!lvupTimingFlg && gameData.itemCount < Constant.MAX_ITEMS_IN_GAME){
				PopItem();
			}
		}
	}

	//アイテム生成
	private void PopItem(){
		int no;
		if(UnityEngine.Random.Range(0f,100f) < Constant.RARE_PARCENT){
			// Random.Range with ints excludes its maximum, hence the + 1 so that RARE3 can be
			// chosen.
			no = UnityEngine.Random.Range((int)Constant.RARE_ITEMNO.RARE1,(int)Constant.RARE_ITEMNO.RARE3 + 1);
		}else{
			int[] table = GameData.ITEM_TABLE[gameData.stage];
			no = table[UnityEngine.Random.Range(0,table.Length)];
		}

		GameObject item = Instantiate(itemPref) as GameObject;
		item.transform.SetParent(GameObject.Find("ItemPlace").transform);
		item.GetComponent<ItemCharaManager>().InitItem(no);
		gameData.itemCount++;
	}

	//図鑑の開放
	public void UnlockItem(int no){
		gameData.itemUnlockFlgs[no] = true;
	}

	public void DecleaseItemCount(){
		gameData.itemCount--;
	}

	//ステージアップのカウント
	public void CountupStageCount(){
		gameData.stageUpCount++;
		// A stage change waits until the stage is below the level and no level-up is under way.
		// The count is cleared only when the change actually fires.
		if(gameData.stageUpCount >= Constant.STAGE_UP_COUNT && gameData.stage < gameData.lv && !lvupTimingFlg){
			gameData.stageUpCount = 0;
			Instantiate(stageChangePref);
		}
	}

	//背景変更
	public void ChangeGround(){
		ground.sprite = Resources.Load<Sprite>(Constant.GROUND_IMAGE_DIR + gameData.stage + Constant.GROUND_IMAGE_FILE);
	}

	//アイテムを入れ替える
	public void ChangeItems(){
		foreach(Transform item in GameObject.Find("ItemPlace").transform){
			Destroy(item.gameObject);
		}
		gameData.itemCount = 0;
		for(int i = 0; i < Constant.BASE_ITEMS_IN_STAGE; i++){
			PopItem();
		}
	}
}
