/*
 * Holds game-wide settings as static fields: resource path pieces, movement bounds, timings,
 * probabilities, PlayerPrefs keys and small enums. Other classes read them directly.
 * ItemCharaManager builds sprite paths from the directory and file pieces and takes its walk area,
 * speed and pause lengths from here, and SaveData seeds its item count from BASE_ITEMS_IN_STAGE.
 * Apart from the two const sizes, every field is a mutable public static, so a change made at
 * runtime is seen by every reader.
 */
using UnityEngine;

public class Constant
{
	//バージョン
	public static string IOS_VERSION = "1.0";
	//レビューURL
	public static string URL_REVIEW_ANDROID = "https://play.google.com/store/apps/details?id=com.example.game";
	public static string URL_REVIEW_IOS = "https://itunes.apple.com/us/app/example-game/id000000000?l=ja&ls=1&mt=8";
	//壁紙変更のフラグファイル
	public static string URL_WALL_CHECK_FILE = "http://www.studio.example/app/game/wallcheck.txt";
	//壁紙変更のURL
	public static string URL_WALL_CHANGE = "http://studio.example/ios/";

	//インタースティシャル
	public static int INTERSTITAL_START = 2;
	//図鑑詳細、オプション画面
	public static int INTERSTITAL_ZUKAN_OPTION = 3;

	//-------ゲーム内で作成しておくアイテムの上限--------
	public static int MAX_ITEMS_IN_GAME = 10;
	//最初に作っておく数
	public static int BASE_ITEMS_IN_STAGE = 7;
	
	//パスにつかうスラッシュ
	public static string SLASH = "/";

	public enum GAME_STATUS
	{
		NORMAL,
	}

	//画像のベースのディレクトリ
	
	//背景
	public static string GROUND_IMAGE_DIR= "BackGround/";
	/// <summary>
	/// Pieces that begin with a slash go after a number, so a directory, a number and a file piece
	/// join into one Resources path.
	/// </summary>
	public static string GROUND_IMAGE_FILE = "/bg";//レベルの後に接続
	
	//プレイヤー
	public static string CHARA_IMAGE_DIR	= "Chara/";
	public static string CHARA_IMAGE_TAIKI_0_FILE	= "/taiki1";
	public static string CHARA_IMAGE_TAIKI_1_FILE	= "/taiki2";
	public static string CHARA_IMAGE_WALK_0_FILE	= "/walk1";
	public static string CHARA_IMAGE_WALK_1_FILE	= "/walk2";
	public static string CHARA_IMAGE_ATTACK_FILE	= "/attack";
	
	//オブジェクト
	public static string ITEM_IMAGE_DIR		= "Item/";
	public static string ITEM_IMAGE_STAGE	= "stage";//レベルの後に接続
	/// <summary>
	/// ItemCharaManager joins ITEM_IMAGE_DIR, the item number and one of these pieces, so item 3
	/// loads "Item/3/taiki", "Item/3/walk1" and so on.
	/// </summary>
	public static string ITEM_IMAGE_TAIKI_FILE	= "/taiki";
	public static string ITEM_IMAGE_WALK_0_FILE	= "/walk1";
	public static string ITEM_IMAGE_WALK_1_FILE	= "/walk2";
	public static string ITEM_IMAGE_DMG_LEFT_FILE	= "/girl";
	public static string ITEM_IMAGE_DMG_RIGHT_FILE	= "/boy";
	
	//prefab
	public static string ITEM_PREF_DIR = "Item/";
	public static string ITEM_PREF_STAGE = "stage";//レベルの後に接続
	public static string ITEM_PREF = "pref";

	/// <summary>
	/// SaionjiManager appends these to SAIONJI_IMAGE_DIR and its type formatted with two digits, so
	/// type 2 walking loads "Saionji/02/walk1".
	/// </summary>
	public static string SAIONJI_IMAGE_WALK_0_FILE	= "/walk1";
	public static string SAIONJI_IMAGE_WALK_1_FILE	= "/walk2";
	public static string SAIONJI_IMAGE_TAIKI_FILE	= "/taiki";
	public static string SAIONJI_IMAGE_AKUSYU_FILE = "/akusyu";
	public static string SAIONJI_IMAGE_DIR = "Saionji/";

	//戯れのおける場所の範囲
	public static float[] MOVE_RANGE_HEIGHT = new float[]{143f , 1000f};
	/// <summary>
	/// Both ranges are {min, max} pairs passed to float Random.Range, which includes both ends, so
	/// spawn and walk targets fall in local x -445 to 445 and y 143 to 1000.
	/// </summary>
	public static float[] MOVE_RANGE_WIDTH = new float[]{-445f,445f};

	//キャラが徘徊する際の歩くスピード
	public static float SPEED_WALK = 50f;

	//戯れのアニメーション時間（アイテム）
	public static float TIMING_TAIKI = 0.8f;
	//歩きのアニメーション時間（アイテム）
	public static float TIMING_WALK = 0.6f;

	public const float IMAGE_BUUKO_SIZE = 130f;
	/// <summary>
	/// IMAGE_SIZE is the item sprite's scale on every axis; ItemCharaManager negates only x to
	/// mirror the sprite.
	/// </summary>
	public const float IMAGE_SIZE = 150f;
	//ステージで倒したアイテムの個数でレベルアップ
	public static int STAGE_UP_COUNT = 4;
	
	//アイテムの増加の時間
	public static float ITEM_POP_TIME = 10f;

	//キャラの行動割合(戯れの生成)
	public static int CHARA_MOVE_PROBABILITY = 50;

	//彼女の待機の継続時間
	public static float[] TIME_CHARA_STOP = new float[] {2f , 7f};

	//一度にポップする確率を個数にして配列
	public static float[] ITEM_POP_RANGE = new float[]{1f,2f,4f,8f,10f};

	//一度に出現する個数
	public static int ITEM_POP_AVG = 8;
	
	//画面フェードタイム
	public static float FADE_OUT_TIME = 2f;

	//レアアイテムが出る確率
	public static float RARE_PARCENT = 5f;

	//エンディングが見れる最小の彼女のレベル(1始まり)
	public static int ENDING_LV = 9;
	
	//フィーバーの最短のポップタイム
	public static float FEVER_POP_TIME = 1f;
	//フィーバーの継続時間
	public static float FEVER_TIME = 15f;

	//レアとアイテムの番号
	public enum RARE_ITEMNO
	{
		/// <summary>
		/// Item numbers 10 to 12 are the rare ones: InitItem sets rareFlg only for these three, and
		/// SaveData keeps 13 item flags, so indexes 0 to 12 all fit.
		/// </summary>
		RARE1 = 10,
		RARE2 = 11,
		RARE3 = 12,
	}
	
	//図鑑
	public static string ZUKAN_IMAGE_BUUKO		= "Zukan/buuko/";
	public static string ZUKAN_IMAGE_BUUKO_FILE		= "buuko";
	public static string ZUKAN_IMAGE_BUUMI			= "Zukan/buumi/";
	public static string ZUKAN_IMAGE_BUUMI_FILE	= "buumi";
	public static string ZUKAN_IMAGE_COUPLE		= "Zukan/couple/";
	public static string ZUKAN_IMAGE_COUPLE_FILE	= "couple";
	public static string ZUKAN_IMAGE_SAIONJI	= "Zukan/saionji/";
	public static string ZUKAN_IMAGE_SAIONJI_FILE	= "saionji";
	public static string ZUKAN_IMAGE_SAIONJI_FILE_B = "saionjib";
	public static string ZUKAN_DETAIL_IMAGE_DIR		= "Zukan/detail/";

	public static string ZUKAN_DETAIL_MESSAGE_DIR= "Zukan/message/";

	public enum TypeSNS
	{
		FACEBOOK,
		TWITTER,
		LINE,
	}

	/// <summary>
	/// Keys for PlayerPrefs entries; the save data itself is stored under a different key in
	/// FileController.
	/// </summary>
	public static string PLAYERPREFS_SOUND = "BuukoSound";
	public static string PLAYERPREFS_SE = "BuukoSE";

	public static string SPACE = " ";
	public static string LV_HEAD_TEXT = "LV";
	public static string LV_FOOT_TEXT = "/";
	
}
