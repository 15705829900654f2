// Stand-ins for the ad SDK's three units (banner, icon, interstitial) and the share plug-in: they
// keep the settings the scripts give them and print what they are asked to do.
using System;

public static class ADGUnitySDKBannar
{
	public static string IOSLocationID, AndroidLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static bool IsIOSEasyPosition;

	public static void initADG() => Console.WriteLine($"ad: banner {AndroidLocationID} {AdType} {Horizontal} {Vertical}");
	public static void finishADG() => Console.WriteLine("ad: banner finished");
}

public static class ADGUnitySDKIcon
{
	public static string IOSLocationID, AndroidLocationID, AdType, Horizontal, Vertical, MessageObjName;
	public static int Width, Height, X, Y;
	public static int[] Margin;
	public static double Scale;
	public static bool IsIOSEasyPosition;

	public static void initADG() => Console.WriteLine($"ad: icon {AndroidLocationID} {AdType} {Width}x{Height} {Horizontal} {Vertical}");
	public static void finishADG() => Console.WriteLine("ad: icon finished");
}

public static class ADGUnitySDKInterstital
{
	public static string IOSInterLocationID, AndroidInterLocationID;
	public static int CloseButtonType, Span;
	public static bool IsPercentage, IsPreventAccidentClick;

	public static void initInterADG() => Console.WriteLine($"ad: interstitial {AndroidInterLocationID}");
	/// <summary>
	/// Only prints a line. Unlike the real SDK, no interstitial ad is loaded or displayed.
	/// </summary>
	public static void showInterADG() => Console.WriteLine("ad: interstitial shown");
	public static void finishADG() => Console.WriteLine("ad: interstitial finished");
}

public static class SocialConnector
{
	public static void Share(string text, string url, string imagePath) => Console.WriteLine($"share: {text} | {url} | {imagePath}");
}
