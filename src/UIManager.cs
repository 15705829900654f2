/*
 * Drives the main screen's HUD and menus. Start caches GameManager and GameData, draws the level
 * and experience, hides the wall button, then reads a server file to decide whether to show it.
 * AddExp adds item experience and refreshes the bar; once the bar is full it opens the ending or
 * runs Proc_LvUp. Proc_LvUp is a timed coroutine that plays the level-up scene, raises the level
 * and unlocks the next Buuko entry. MainCanvas input is off while these scenes play, and iTween
 * calls the fade methods at the bottom by name.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class UIManager : MonoBehaviour
{
    private static AndroidJavaClass plugin;
    private GameManager game;
    private GameData gameData;

    public GameObject lvupPref;

    public GameObject puumi;
    public Text lvText;
    public Text expText;
    public Slider expSlider;

    public Image clover;

    public GameObject btnWall;
    /// <summary>
    /// Set by CheckServerFile; it becomes true only when the downloaded text matches IOS_VERSION.
    /// </summary>
    private bool flgCheckServer;

    public GameObject zukanSetPref;
    public GameObject optionSetPref;
    public GameObject feverSetPref;
    public GameObject endingSetPref;

    void Awake()
    {
    }

	void Start ()
    {
	    this.game = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        this.gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
        this.InitUI();
        // Hidden before the request starts, so a failed or slow download leaves the button off.
        this.btnWall.SetActive(false);
        StartCoroutine("CheckServerFile");
	}

    IEnumerator CheckServerFile()
    {
        this.flgCheckServer = false;

        WWW www = new WWW(Constant.URL_WALL_CHECK_FILE);

        yield return www;

        // Network errors and empty responses end the coroutine before SetActive runs, so the
        // button stays hidden.
        if (!string.IsNullOrEmpty (www.error)) {
            this.flgCheckServer = false;
            yield break;
        }

        if (www.text == null || www.text.Trim() == string.Empty) {
            yield break;
        }

        // The response is trimmed before comparison, so a trailing newline in the file still
        // matches.
        if (Constant.IOS_VERSION == www.text.Trim()) {
            this.flgCheckServer = true;
        }
        this.btnWall.SetActive(this.flgCheckServer);
    }

    public void InitUI()
    {
        // exp_table is indexed by the 0-based level, which the player sees as level+1; lv 0 uses
        // exp_table[0] and reads as level 1.
        this.expSlider.maxValue = ExperienceTable.exp_table[gameData.lv];
        this.lvText.text = Constant.LV_HEAD_TEXT + (this.gameData.lv + 1);
        this.expText.text = this.gameData.exp + "/" + this.expSlider.maxValue;
        this.expSlider.value = this.gameData.exp;

        CheckTodayFever ();
    }

    public void AddExp(bool rareFlg)
    {
        // The gain depends on the current round, with a separate table for rare items.
        if(rareFlg)
            this.gameData.exp += ExperienceTable.items_rare_exp[this.gameData.round];
        else
            this.gameData.exp += ExperienceTable.items_exp[this.gameData.round];

        this.lvText.text = Constant.LV_HEAD_TEXT + (this.gameData.lv + 1);
        this.expText.text = this.gameData.exp + "/" + this.expSlider.maxValue;
        this.expSlider.value = this.gameData.exp;

        // With a maximum of 100 and exp rising from 90 to 105, this branch fires; the level itself
        // only rises later inside Proc_LvUp.
        if (this.gameData.exp >= this.expSlider.maxValue)
        {
            // While a level-up scene exists, later gains return here and skip CountupStageCount
            // and Save below.
            if(GameObject.Find("LVUPSet"))
                return;
            
            if (gameData.lv >= Constant.ENDING_LV) {
                GameObject.Find("MainCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
                // Checked by name so that repeated gains during the ending do not create a second
                // EndingSet.
                if(!GameObject.Find("EndingSet")) {
                    GameObject endingSet = Instantiate(endingSetPref) as GameObject;
                    endingSet.GetComponent<Ending>().InitEnding(this.gameData.round);
                }

            } else {
                GameObject.Find("MainCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
                StartCoroutine("Proc_LvUp");
            }
        }

        this.game.CountupStageCount();
        this.gameData.Save();
    }

    IEnumerator Proc_LvUp()
    {
        // Raised for the whole scene and lowered only after items and characters have been sent
        // RESTART_LVUP.
        this.game.lvupTimingFlg = true;
        SoundManager.Instance.StopBGM();
        if (this.gameData.feverFlg) {
            // The fever end moves 15 seconds later; the waits in this scene add up to
            // FADE_OUT_TIME plus 13.1 seconds.
            this.gameData.feverEndTime = this.gameData.feverEndTime.AddSeconds(15);
        }

        GameObject lvUpSet = Instantiate(this.lvupPref) as GameObject;
        lvUpSet.name = "LVUPSet";

        lvUpSet.transform.SetParent(GameObject.Find("FrontCanvas").transform);
        lvUpSet.transform.localScale = Vector2.one;
        lvUpSet.transform.localPosition = Vector2.zero;

        // These are found right after instantiation while still active, because GameObject.Find
        // skips inactive objects; the stored references are what the later SetActive(true) calls
        // rely on.
        GameObject lvupPumi = GameObject.Find ("lvupPumi");
        lvupPumi.SetActive (false);
        GameObject lvupPumiMsg = GameObject.Find ("lvupPumiMsg");
        lvupPumiMsg.SetActive (false);
        GameObject lvupShot = GameObject.Find ("lvupShot");
        lvupShot.SetActive (false);

        GameObject lvupLight = GameObject.Find ("lvupLight");
        // Light and rose start fully transparent and are faded in later by FadeInLight and
        // FadeInRose.
        lvupLight.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);
        GameObject lvupRose = GameObject.Find ("lvupRose");
        lvupRose.GetComponent<SpriteRenderer> ().color = new Color (1f, 1f, 1f, 0f);

        //スクロール停止
        if (GameObject.Find ("lvupFilter")) {
            //画面が暗る
            Hashtable hash = new Hashtable();
            // Only when the prefab contains lvupFilter does the screen darken and each child of
            // ItemPlace and CharaPlace get STOP_LVUP, which is matched by RESTART_LVUP near the
            // end.
            hash.Add("from", 0.0f);
            hash.Add("to", 1.0f);
            hash.Add("time", Constant.FADE_OUT_TIME);
            hash.Add("onupdate", "FadeoutWithLVUP");
            iTween.ValueTo(gameObject,hash);

            //プーミー・レベルアップといっしょとまる
            foreach(Transform itemChara in GameObject.Find("ItemPlace").transform) {
                itemChara.gameObject.SendMessage ("STOP_LVUP");
            }
            foreach(Transform itemChara in GameObject.Find("CharaPlace").transform) {
                itemChara.gameObject.SendMessage ("STOP_LVUP");
            }
        }

        //少し待つ
        yield return new WaitForSeconds(Constant.FADE_OUT_TIME);

        //主人公とめる
        GameObject.Find ("chara").SendMessage ("STOP_LVUP");
        iTween.Stop (GameObject.Find ("chara"));
        // The hero is stopped, moved to a fixed spot and mirrored by the negative x scale;
        // sortingOrder 2000 draws it above the filter until it is reset to 700 at the end.
        GameObject.Find ("chara").transform.localPosition = new Vector2 (-120, 276f);
        GameObject.Find ("chara_img").transform.localScale = new Vector2 (-Constant.IMAGE_BUUKO_SIZE, Constant.IMAGE_BUUKO_SIZE);
        GameObject.Find ("chara_img").GetComponent<SpriteRenderer> ().sortingOrder = 2000;

        //少し待つ
        yield return new WaitForSeconds(1);

        //画面が少し明るい
        Hashtable inhash = new Hashtable();
        inhash.Add("from", 1.0f);
        inhash.Add("to", 0.7f);
        inhash.Add("time", Constant.FADE_OUT_TIME*0.7f);
        inhash.Add("onupdate", "FadeoutWithLVUP");
        iTween.ValueTo(gameObject, inhash);

        //プーミー出現
        this.puumi.SetActive (false);
        lvupPumi.SetActive (true);
        lvupPumiMsg.SetActive (true);
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.GET1,1.0f);

        //少し待つ
        yield return new WaitForSeconds(2);

        //吹き出し消える
        lvupPumiMsg.SetActive(false);
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.LVUP,1.0f);

        //きらきら
        Hashtable pumiScaleHash = new Hashtable();
        pumiScaleHash.Add("y", 130f);
        pumiScaleHash.Add("x", 130f);
        pumiScaleHash.Add("time", 3f);
        pumiScaleHash.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo (lvupPumi, pumiScaleHash);


        //プーミーとびあがる
        Hashtable pumiMoveHash = new Hashtable();
        // A path named PuumiPath must exist through iTweenPath; it runs alongside the 3-second
        // scale tween.
        pumiMoveHash.Add("path", iTweenPath.GetPath("PuumiPath"));
        pumiMoveHash.Add("time", 3f);
        pumiMoveHash.Add("easetype", iTween.EaseType.linear);
        iTween.MoveTo (lvupPumi, pumiMoveHash);

        //少し待つ
        yield return new WaitForSeconds(3);

        //プーミー魔法
        lvupPumi.GetComponent<Animator>().SetTrigger("Magic");
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.MAGIC,1.0f);

        //キャラがかわる
        yield return new WaitForSeconds(0.5f);
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.CHANGE,1.0f);

        //光がでてくる
        Hashtable lightHash = new Hashtable();
        lightHash.Add("from", 0.0f);
        lightHash.Add("to", 1.0f);
        lightHash.Add("time", 1.0f);
        lightHash.Add("onupdate", "FadeInLight");
        iTween.ValueTo(gameObject,lightHash);

        //薔薇がでてくる
        Hashtable roseHash = new Hashtable();
        roseHash.Add("from", 0.0f);
        roseHash.Add("to", 1.0f);
        roseHash.Add("time", 0.3f);
        roseHash.Add("onupdate", "FadeInRose");
        iTween.ValueTo(gameObject,roseHash);

        //少し待つ
        yield return new WaitForSeconds(1.5f);

        //最終フィルター
        GameObject.Find ("lvupFilterSprite").GetComponent<SpriteRenderer>().sortingOrder = 2500;
        Hashtable bgHash = new Hashtable();
        bgHash.Add("from", 0.0f);
        bgHash.Add("to", 1.0f);
        bgHash.Add("time", 1.0f);
        bgHash.Add("onupdate", "FadeOutWhiteWithLVUP");
        iTween.ValueTo(gameObject,bgHash);

        //少し待つ
        yield return new WaitForSeconds(1.0f);

        lvupShot.SetActive (true);
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.FANFARE,0.7f);
        lvupLight.SetActive (false);
        lvupRose.SetActive (false);
        this.puumi.SetActive (true);
        lvupPumi.SetActive (false);

        // The level rises only here, after the white-out; InitUI then reads the new exp_table
        // entry and shows the bar at 0.
        this.gameData.lv++;
        this.gameData.exp = 0;
        this.InitUI();
        GameObject.Find ("chara").SendMessage ("Proc_LVUP");

        //少し待つ
        yield return new WaitForSeconds(3.0f);
        lvupShot.SetActive (false);

        //少し待つ
        yield return new WaitForSeconds(0.5f);

        //もとに戻る
        bgHash = new Hashtable();
        bgHash.Add("from", 1.0f);
        bgHash.Add("to", 0.0f);
        bgHash.Add("time", 0.5f);
        bgHash.Add("onupdate", "FadeOutWhiteWithLVUP");
        iTween.ValueTo(gameObject,bgHash);

        //少し待つ
        yield return new WaitForSeconds(0.6f);

        //プーミー戻る
        foreach(Transform itemChara in GameObject.Find("ItemPlace").transform) {
            itemChara.gameObject.SendMessage ("RESTART_LVUP");
        }
        foreach(Transform itemChara in GameObject.Find("CharaPlace").transform) {
            itemChara.gameObject.SendMessage ("RESTART_LVUP");
        }
        // Uses the level after the increment, so going from lv 0 to 1 sets index 1, which
        // ScrollBaseBuuko shows as file "02a".
        gameData.buukoUnlockFlgs[gameData.lv] = true;
        gameData.stageUpCount = 0;

        this.game.lvupTimingFlg = false;

        if (this.gameData.feverFlg) {
            SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.FEVER_BGM,0.6f,true);
        } else {
            SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM,0.6f,true);
        }

        GameObject.Find ("chara_img").GetComponent<SpriteRenderer> ().sortingOrder = 700;
        Destroy (lvUpSet);

        // The new level, the reset experience and the unlock are written to storage only here,
        // after the whole scene.
        gameData.Save ();
        GameObject.Find("MainCanvas").GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
    }

    /// <summary>
    /// iTween callback that sets a black alpha on both the UI image and the sprite filter; both
    /// objects must be active under these names on every call.
    /// </summary>
    private void FadeoutWithLVUP(float value)
    {
        GameObject.Find("lvupFilter").GetComponent<Image>().color = new Color(0,0,0,value);
        GameObject.Find("lvupFilterSprite").GetComponent<SpriteRenderer>().color = new Color(0,0,0,value);
    }

    private void FadeOutWhiteWithLVUP(float value)
    {
        GameObject.Find("lvupFilter").GetComponent<Image>().color = new Color(1,1,1,value);
        GameObject.Find("lvupFilterSprite").GetComponent<SpriteRenderer>().color = new Color(1,1,1,value);
    }

    private void FadeInLight(float value)
    {
        GameObject.Find("lvupLight").GetComponent<SpriteRenderer>().color = new Color(1,1,1,value);
    }

    private void FadeInRose(float value)
    {
        GameObject.Find("lvupRose").GetComponent<SpriteRenderer>().color = new Color(1,1,1,value);
    }

    private void CheckTodayFever()
    {
        // DateTime.Today is local midnight, so the clover shows whenever lastFeverTime is before
        // today; a value of 23:00 yesterday leaves it on.
        if (gameData.lastFeverTime < DateTime.Today) {
            this.clover.enabled = true;
        } else {
            this.clover.enabled = false;
        }
    }

    public void TapZukanButton()
    {
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON,1.0f);
        // Any open window is asked to close before the requested one is checked for and created.
        this.DestroyAllWindow();

        if(!GameObject.Find("ZukanSet")) {
            GameObject zukan = Instantiate(zukanSetPref) as GameObject;
            zukan.GetComponent<ZukanManager>().ShowInterstitial();
        }
    }

    public void TapFeverButton()
    {
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON,1.0f);
        this.DestroyAllWindow();

        if(!GameObject.Find("FeverSet")) {
            Instantiate(feverSetPref);
        }
    }

    public void TapOptionButton()
    {
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON,1.0f);
        this.DestroyAllWindow();

        if(!GameObject.Find("OptionSet")) {
            GameObject option = Instantiate(optionSetPref) as GameObject;
            option.GetComponent<OptionManager>().ShowInterstitial();
        }
    }

    public void TapWallAd()
    {
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.BUTTON,1.0f);
        // A new Java class handle is created on each tap before its static method is called, which
        // works only on an Android runtime.
        UIManager.plugin = new AndroidJavaClass("net.adcrops.listing.AdcropsCustomizeDemoActivity");
        UIManager.plugin.CallStatic("adcrops");
    }

    private void DestroyAllWindow()
    {
        // Each window is found by its exact name and sent CloseWindow, which a script on that
        // window must handle.
        if (GameObject.Find ("ZukanSet")) {
            GameObject.Find ("ZukanSet").SendMessage ("CloseWindow");
        }
        if (GameObject.Find ("OptionSet")) {
            GameObject.Find ("OptionSet").SendMessage ("CloseWindow");
        }
        if (GameObject.Find ("FeverSet")) {
            GameObject.Find ("FeverSet").SendMessage ("CloseWindow");
        }
    }


}
