/*
 * Keeps the player's progress for the session and persists it. SaveData is the serialized form,
 * and its constructor supplies first-run defaults. GameData loads it in Awake, copies each field
 * into its own public fields for other scripts to use, and on Save copies them back and writes
 * them through the sibling FileController. Arrays are copied by reference both ways, so after Load
 * or Save the unlock arrays in GameData and saveData are the same objects. MessageData holds the
 * share texts.
 */
using UnityEngine;
using System;

/// <summary>
/// XmlSerializer builds this class through the parameterless constructor and then overwrites only
/// the fields found in the stored XML, so a field absent from the XML keeps the default set below.
/// </summary>
[System.Serializable]
public class SaveData
{
	public SaveData(){
		firstFlg = true;
		round = 0;
		lv = 0;
		stage = 0;
		exp = 0;
		stageUpCount = 0;
		// Array lengths fix the counts: 11 buuko flags and 2 buumi flags with the first unlocked,
		// 13 item flags covering rare numbers 10 to 12, and 3 ending flags, all false.
		unlockBuukos = new bool[]{true , false, false, false, false, false, false, false, false, false, false};
		unlockItems = new bool[]{false , false, false, false, false, false, false, false, false, false, false, false, false};
		unlockBuumis = new bool[]{true , false};
		unlockEndings = new bool[3];
		reviewed = false;
		countItemInGame = Constant.BASE_ITEMS_IN_STAGE;
		// A fixed past date rather than DateTime's default; lastCloverTime and lastSaveTime get no
		// value here and stay at DateTime's default.
		lastFeverTime = new System.DateTime(2015,1,1);
		feverEndTime = new System.DateTime(2015,1,1);
		lastPlayTime = DateTime.Now;
		feverFlg = false;
		firstGameFlg = true;
		startCount = 0;
	}

	//初回起動か
	public bool firstFlg;
	//周回数
	public int round;

	//レベル
	public int lv;

	//ステージ
	public int stage;

	//経験値
	public int exp;
	//ステージのレベルアップに使うスコア
	public int stageUpCount;
	//解放した彼女
	public bool[] unlockBuukos;
	//解放したアイテム
	public bool[] unlockItems;
	//解放したブーミ
	public bool[] unlockBuumis;
	//解放したエンディングアイテム
	public bool[] unlockEndings;
	//レビューしているフラグ（true = もうポップアップ出さない)
	public bool reviewed;
	//最後にクローバー取得を使った時間
	public DateTime lastCloverTime;
	//ゲーム内に出ているアイテム数
	public int countItemInGame;
	//最終セーブ時間
	public DateTime lastSaveTime;
	//フィーバーの終了時間
	public DateTime feverEndTime;
	//フィーバーになっているか
	public bool feverFlg;
	//はじめて遊んだ日
	public bool firstGameFlg;
	//最後にプレイした時間
	public DateTime lastPlayTime;
	//最後にフィーバーを起こした時間
	public DateTime lastFeverTime;
	//起動回数
	public int startCount;
}

public class GameData : MonoBehaviour 
{

	private FileController file;
	public SaveData saveData;

	private GameManager game;

	//周回数
	[HideInInspector]
	public int round;

	//レベル
	[HideInInspector]
	public int lv;

	//ステージ
	[HideInInspector]
	public int stage;

	//経験値
	[HideInInspector]
	public int exp;

	//フィールド上にあるアイテムの数
	[HideInInspector]
	public int itemCount;


	//ステージのレベルアップに使うスコア
	[HideInInspector]
	public int stageUpCount;

	//解放した彼女
	[HideInInspector]
	public bool[] buukoUnlockFlgs;

	//解放したアイテム
	[HideInInspector]
	public bool[] itemUnlockFlgs;

	//解放したブーミ
	[HideInInspector]
	public bool[] buumiUnlockFlg;

	//解放したエンディングアイテム
	[HideInInspector]
	public bool[] endingUnlockFlgs;

	//はじめて遊んだ日
	[HideInInspector]
	public bool firstGameFlg;

	//フィーバーの時間
	[HideInInspector]
	public DateTime lastFeverTime;

	//フィーバー終了のタイム
	[HideInInspector]
	public DateTime feverEndTime;

	//フィーバーフラグ
	[HideInInspector]
	public bool feverFlg;

	//最後にプレイした時間
	[HideInInspector]
	public DateTime lastPlayTime;

	//起動回数
	public int startCount;

	/// <summary>
	/// Load runs in Awake, so the fields are filled before any Start method. The FileController
	/// must sit on the same GameObject, and DontDestroyOnLoad keeps this object and its data across
	/// scene loads.
	/// </summary>
	void Awake()
	{
		this.name = "GameData";
		file = GetComponent<FileController>();
		DontDestroyOnLoad(this.gameObject);
		Load();
	}
	
	void Start () 
	{
	}

	//----------------------Save Load --------------------
	//保存
	public void Save()
	{
		game = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager> ();

		// Copies GameData's fields back; reviewed, firstFlg, lastCloverTime and lastSaveTime are
		// not mirrored and keep whatever Load read.
		saveData.countItemInGame = itemCount;
		saveData.round = round;
		saveData.exp = exp;
		saveData.lv = lv;
		saveData.stage = stage;
		saveData.stageUpCount = stageUpCount;
		saveData.unlockBuukos = buukoUnlockFlgs;
		saveData.unlockBuumis = buumiUnlockFlg;
		saveData.unlockItems = itemUnlockFlgs;
		saveData.unlockEndings = endingUnlockFlgs;
		saveData.lastFeverTime = lastFeverTime;
		saveData.feverEndTime = feverEndTime;
		saveData.feverFlg = feverFlg;
		// Stamped with the current time, not the lastPlayTime field, which keeps its loaded value.
		saveData.lastPlayTime = DateTime.Now;
		saveData.firstGameFlg = firstGameFlg;
		saveData.startCount = startCount;

		file.save(saveData);
	}

	//ロードし
	public void Load()
	{
		//データロード
		saveData = file.load();
		//もしデータが残っていなければ、初期化
		if(saveData == null)
		{
			// Reached when no save exists or Load caught a deserialization error; the new object's
			// defaults then flow into the fields below.
			saveData = new SaveData();
		}

		itemCount = saveData.countItemInGame;
		round = saveData.round;
		exp = saveData.exp;
		lv = saveData.lv;
		stage = saveData.stage;
		stageUpCount = saveData.stageUpCount;
		buukoUnlockFlgs = saveData.unlockBuukos;
		buumiUnlockFlg = saveData.unlockBuumis;
		itemUnlockFlgs = saveData.unlockItems;
		endingUnlockFlgs = saveData.unlockEndings;
		lastFeverTime = saveData.lastFeverTime;
		feverEndTime = saveData.feverEndTime;
		feverFlg = saveData.feverFlg;
		firstGameFlg = saveData.firstGameFlg;
		lastPlayTime = saveData.lastPlayTime;
		startCount = saveData.startCount;
	}

	//ステージに出現するアイテムのレアリティ配列
	public static int[][] ITEM_TABLE = new int[][]
	{
		new int[]{0},
		new int[]{0,1},
		new int[]{0,1,2},
		new int[]{0,3},
		new int[]{0,1,4},
		new int[]{5},
		new int[]{0,1,6},
		new int[]{4,6,7},
		new int[]{3,6,8},
		new int[]{0,8,9},
	};
}

/// <summary>
/// Text pieces for share messages. The lengths match the unlock arrays: 11 buuko texts, 13 couple
/// texts for the 13 item flags, and 2 buumi texts.
/// </summary>
public class MessageData{
	
	public static string MSG_1_OPTION = "リア充カップルを別れさせて願いを叶える？\n";
	public static string MSG_1_ZUKAN = "無料ゲーム【恋するブー子】で遊ぼう\n";

	public static string MSG_2_OPTION = "無料ゲーム【恋するブー子】\n";
	
	public static string[] MSG_2_ZUKAN_BUUKO = {
		"「LV1 OL制服」どうもブー子ですぅ\n",
		"「LV2 シブヤ系」えへへ\n",
		"「LV3 甘ロリ系」ふりふり\n",
		"「LV4 動物系」もふ\n",
		"「LV5 ナチュラル系」むふ\n",
		"「LV6 HIPHOP系」ドンッドンッ\n",
		"「LV7 海水浴」「・・・」\n",
		"「LV8 コンサバ系」ふんふん\n",
		"「LV9 夏まつり」らんらん\n",
		"「LV10 セレブ」ぶりぶり\n",
		"「LAST ゆるふわ」えへっ\n",
	};

	public static string MSG_2_ZUKAN_BUUKO_BEFOR = 
		"どんな姿になるのかな？\n";
	
	public static string[] MSG_2_ZUKAN_COUPLE = {
		"「LV1 シブヤ系カップル」からハートを奪いました。\n",
		"「LV2 高校生カップル」からハートを奪いました。\n",
		"「LV3 ゴリラ」からハートを奪いました。\n",
		"「LV4 ナチュラル系カップル」からハートを奪いました。\n",
		"「LV5 HIPHOP系カップル」からハートを奪いました。\n",
		"「LV6 海水浴カップル」からハートを奪いました。\n",
		"「LV7 コンサバ系カップル」からハートを奪いました。\n",
		"「LV8 夏まつりカップル」からハートを奪いました。\n",
		"「LV9 クリスマスカップル」からハートを奪いました。\n",
		"「LV10 初詣カップル」からハートを奪いました。\n",
		"「レア アキバ系カップル」からハートを奪いました。\n",
		"「レア 王様とお妃様」からハートを奪いました。\n",
		"「レア 殿様とお姫様」からハートを奪いました。\n"
	};

	public static string MSG_2_ZUKAN_COUPLE_BEFOR = "カップルからハートを奪って願いを叶えよう！\n";

	public static string[] MSG_2_ZUKAN_BUUMI = 
	{
		"「黒い天使　ブーミ」悪の誘いをうけました。\n",
		"「恋の天使　ブーミ」ちゃっかり元の姿に戻りました。\n",
	};
	
	public static string MSG_2_ZUKAN_BUUMI_BEFOR = 
		"「ブーミ」ブーミっていったい..\n";

	public static string[] MSG_2_ZUKAN_SAIONJI = 
	{
		"「憧れの彼　西園寺くん」あれ？なんか太ってない？\n",
		"「憧れの彼　西園寺くん」なんかささってる..\n",
		"「憧れの彼　西園寺くん」ハートを奪われました。\n",
	};
	/// <summary>
	/// Three entries, paired one to one with the three entries above.
	/// </summary>
	public static string[] MSG_2_ZUKAN_SAIONJI_BEFOR = 
	{
		"憧れの彼「西園寺くん」ってどんな人？\n",
		"憧れの彼「西園寺くん」ってどんな人？\n",
		"憧れの彼「西園寺くん」はどんな顔？\n",
	};

	public static string MSG_LAST_TAG = "#恋するブー子";
	public static string MSG_URL = " http://www.studio.example/app/game/";

}
