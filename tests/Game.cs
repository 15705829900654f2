using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One engine runs one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game started by the host on a fresh data folder, with what it prints.
public class Game
{
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	Host host;

	public Game(string wallCheck = "http://127.0.0.1:1/wallcheck.txt")
	{
		Constant.URL_WALL_CHECK_FILE = wallCheck;
		Console.SetOut(output);
		host = new Host(Folder);
	}

	public string Output => output.ToString();

	// Runs typed commands and gives what they printed.
	public string Run(params string[] lines)
	{
		int start = output.GetStringBuilder().Length;
		foreach (var line in lines)
			host.Run(line);
		return output.ToString().Substring(start);
	}

	public string Restart()
	{
		host.Run("quit");
		int start = output.GetStringBuilder().Length;
		host = new Host(Folder);
		return output.ToString().Substring(start);
	}

	public GameData Data => GameObject.FindGameObjectWithTag("GameData").GetComponent<GameData>();
	public UIManager UI => GameObject.FindGameObjectWithTag("UI").GetComponent<UIManager>();
	public CharaManager Chara => GameObject.FindGameObjectWithTag("Charactor").GetComponent<CharaManager>();

	public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
	public static int Count(string place) => GameObject.Find(place).transform.childCount;
	public static string Sprite(string name) => (Get<Image>(name)?.sprite ?? Get<SpriteRenderer>(name).sprite)?.name;

	public static int[] Couples() => GameObject.Find("ItemPlace").transform.Cast<Transform>()
		.Select(t => int.Parse(t.GetComponent<ItemCharaManager>().itemSprite.sprite.name.Split('/')[1])).ToArray();

	// Closes the daily notice, taps a couple and waits until its heart lies on the field.
	public string TapCouple()
	{
		Run("click TodayFirstWindow(Clone) CloseWindow");
		return Run("click item TapItem", "wait 3");
	}
}
