/*
 * Shows a character whose sprites are chosen by a two-digit type number, setting the sprite each
 * frame from its status: a fixed sprite for STOP and AKUSYU, and a two-frame cycle for WALK.
 * Status changes only through InitSaionji and SetStatus.
 */
using UnityEngine;

public class SaionjiManager : MonoBehaviour {

	public enum STATUS
	{
		STOP,
		WALK,
		AKUSYU
	}

	private int saionjiType;
	public SpriteRenderer saionjiImg;
	public GameObject hartPref;
	public STATUS stats;
	private float timer = 0f;
	private int animationIndex = 0;

	public void InitSaionji(int type)
	{
		saionjiType = type;
		stats = STATUS.STOP;
	}
	
	public void SetStatus(STATUS stat)
	{
		stats = stat;
	}
	
	void Update ()
	{
		if(stats == STATUS.WALK)
		{
			WalkAction();
		}
		if(stats == STATUS.STOP)
		{
			StopAction();
		}
		if(stats == STATUS.AKUSYU)
		{
			AkusyuAction();
		}
	}
	
	void StopAction()
	{
		// Loads the sprite again every frame while in this state; type 2 gives "Saionji/02/taiki".
		saionjiImg.sprite = Resources.Load<Sprite>(Constant.SAIONJI_IMAGE_DIR + saionjiType.ToString("00") + Constant.SAIONJI_IMAGE_TAIKI_FILE);
	}
	
	void AkusyuAction()
	{
		saionjiImg.sprite = Resources.Load<Sprite>(Constant.SAIONJI_IMAGE_DIR + saionjiType.ToString("00") + Constant.SAIONJI_IMAGE_AKUSYU_FILE);
	}
	
	void WalkAction()
	{
		// As in ItemCharaManager, frames swap after more than 0.6 s; timer is not reset when the
		// status changes.
		timer += Time.deltaTime;
		if(timer > Constant.TIMING_WALK)
		{
			timer = 0f;
			if(animationIndex == 0)
			{
				saionjiImg.sprite = Resources.Load<Sprite>(Constant.SAIONJI_IMAGE_DIR + saionjiType.ToString("00") + Constant.SAIONJI_IMAGE_WALK_0_FILE);
				animationIndex = 1;
			}
			else
			{
				saionjiImg.sprite = Resources.Load<Sprite>(Constant.SAIONJI_IMAGE_DIR + saionjiType.ToString("00") + Constant.SAIONJI_IMAGE_WALK_1_FILE);
				animationIndex = 0;
			}
		}
	}
}
