/*
 * Plays the stage-advance cutscene once when instantiated. It attaches itself to FrontCanvas,
 * raises and saves the stage number, fades in a black filter and shows the change message. While
 * the screen is fully dark, GameManager swaps the ground and items, and then the filter fades out.
 * Finally the music matching the fever state restarts and the object destroys itself.
 */
using UnityEngine;
using System.Collections;

public class StageChangeUp : MonoBehaviour
{
    private GameData gameData;
    public SpriteRenderer filter;
    public SpriteRenderer changeMessage;
    public Sprite changeMessages;

    void Start()
    {
        this.gameData = GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();

        this.transform.SetParent(GameObject.Find("FrontCanvas").transform);
        this.transform.localScale = Vector2.one;
        this.transform.localPosition = Vector2.zero;

        StartCoroutine("ChangeUpStage");
    }

    IEnumerator ChangeUpStage()
    {
        //BGM止める
        SoundManager.Instance.StopBGM();
        
        //ステージUP
        this.gameData.stage++;
        // Saved before any animation, so the new stage is stored even if the object goes away
        // partway through.
        this.gameData.Save();

        Hashtable filterHash = new Hashtable();
        filterHash.Add("from", 0.0f);
        filterHash.Add("to", 0.8f);
        filterHash.Add("time", 1.0f);
        // iTween calls FadeFilter by name on this object with each value, so renaming that method
        // stops the fade.
        filterHash.Add("onupdate", "FadeFilter");
        iTween.ValueTo(gameObject,filterHash);

        //少し待つ
        yield return new WaitForSeconds(1);
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.GET2,1.0f);
        this.changeMessage.sprite = changeMessages;

        //少し待つ
        yield return new WaitForSeconds(2);
        filterHash = new Hashtable();
        filterHash.Add("from", 0.8f);
        filterHash.Add("to", 1.0f);
        filterHash.Add("time", 1.0f);
        filterHash.Add("onupdate", "FadeFilter");
        // Timeline: fade to 0.8 over the first second, message at 1 s, fade to full black from 3 s
        // to 4 s, scene sound at 4 s.
        iTween.ValueTo(gameObject,filterHash);

        //少し待つ
        yield return new WaitForSeconds(1);
        SoundManager.Instance.PlaySE(SoundManager.ENUM_SE.SCENE,1.0f);

        //かえる
        yield return new WaitForSeconds(1);
        this.changeMessage.enabled = false;
        var game = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManager>();
        // Called at about 5 s while the filter is opaque, which hides the swap.
        game.ChangeGround();
        game.ChangeItems();

        //フェードフィルター
        filterHash = new Hashtable();
        filterHash.Add("from", 1.0f);
        filterHash.Add("to", 0.0f);
        filterHash.Add("time", 1.0f);
        filterHash.Add("onupdate", "FadeFilter");
        iTween.ValueTo(gameObject,filterHash);

        //少し待つ
        yield return new WaitForSeconds(1);

        //BGM再スタート
        if (this.gameData.feverFlg) {
            SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.FEVER_BGM,0.6f,true);
        } else {
            SoundManager.Instance.PlayBGM(SoundManager.ENUM_BGM.MAIN_BGM,0.6f,true);
        }

        Destroy(this.gameObject);
    }

    private void FadeFilter(float value)
    {
        this.filter.color = new Color(0, 0, 0, value);
    }

}
