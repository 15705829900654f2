/*
 * Sets up three ad units (banner, icon and interstitial) when the object starts, by writing static
 * settings on each SDK class and then calling that unit's init method. The banner and icon are
 * placed by horizontal and vertical anchor strings. The interstitial is only initialized here and
 * is shown when another object calls ShowInterstital. On quit, each of the three units gets its
 * matching finish call.
 */
using UnityEngine;

public class AdManager : MonoBehaviour {

	private void Start()
	{
		// Each setup method writes all of its settings first and calls its init method last, so
		// the values are in place when init runs.
		SetADGBannar();
		SetADGIcon();
		SetADGInterstital();
	}

	//***バナー
	private void SetADGBannar()
	{
		// Optional
		ADGUnitySDKBannar.IOSLocationID = "IOS_BANNER_LOCATION_ID";
		ADGUnitySDKBannar.AndroidLocationID = "ANDROID_BANNER_LOCATION_ID";
		ADGUnitySDKBannar.AdType = "SP";
		ADGUnitySDKBannar.IsIOSEasyPosition = true;

		ADGUnitySDKBannar.Horizontal = "CENTER";
		ADGUnitySDKBannar.Vertical  = "BOTTOM";
		ADGUnitySDKBannar.MessageObjName = string.Empty;
		
		// Must
		ADGUnitySDKBannar.initADG();
	}

	//*** アイコン
	private void SetADGIcon()
	{
		// Optional
		ADGUnitySDKIcon.IOSLocationID = "IOS_ICON_LOCATION_ID"; // ios free
		ADGUnitySDKIcon.AndroidLocationID = "ANDROID_ICON_LOCATION_ID"; // Android free

		ADGUnitySDKIcon.AdType = "FREE";
		ADGUnitySDKIcon.Width = 130;
		ADGUnitySDKIcon.Height = 60;
		ADGUnitySDKIcon.X = 0;
		ADGUnitySDKIcon.Y = 0;
		
		ADGUnitySDKIcon.IsIOSEasyPosition = true;
		ADGUnitySDKIcon.Scale = 1.3;
		ADGUnitySDKIcon.Horizontal = "RIGHT";
		ADGUnitySDKIcon.Vertical  = "TOP";
		ADGUnitySDKIcon.Margin = new int[]{0, 20, 20, 0};
		ADGUnitySDKIcon.MessageObjName = string.Empty;

		// Must
		ADGUnitySDKIcon.initADG();
	}

	//*** インタースティシャル広告
	private void SetADGInterstital()
	{
		// Optional
		ADGUnitySDKInterstital.IOSInterLocationID = "IOS_INTERSTITIAL_LOCATION_ID";
		ADGUnitySDKInterstital.AndroidInterLocationID = "ANDROID_INTERSTITIAL_LOCATION_ID";
		ADGUnitySDKInterstital.CloseButtonType = 3;
		ADGUnitySDKInterstital.Span = 0;
		ADGUnitySDKInterstital.IsPercentage = false;
		ADGUnitySDKInterstital.IsPreventAccidentClick = false;

		// Must
		ADGUnitySDKInterstital.initInterADG(); 
	}

	/// <summary>
	/// This is the only public member. Callers rely on Start having already run the interstitial's
	/// init call.
	/// </summary>
	public void ShowInterstital()
	{
		ADGUnitySDKInterstital.showInterADG(); 
	}

	/// <summary>
	/// Unity calls this once before the application exits, so each unit configured in Start is
	/// finished here in the same order.
	/// </summary>
	private void OnApplicationQuit()
	{
		//Event Bannar
		ADGUnitySDKBannar.finishADG();
		//Event Icon
		ADGUnitySDKIcon.finishADG();
		//Event Interstital
		ADGUnitySDKInterstital.finishADG();
	}
}
