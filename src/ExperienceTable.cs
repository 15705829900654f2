/*
 * Static experience numbers: gains per item, gains for rare items, and a ten-entry threshold
 * table.
 */
using UnityEngine;

public class ExperienceTable
{
	//取得経験値
	public static int[] items_exp = new int[]{5,10,15};
	//取得経験値(レア)
	public static int[] items_rare_exp = new int[]{10,20,20};
	//テーブル経験値
	public static int[] exp_table = new int[]
	{
		80,
		100,
		130,
		180,
		230,
		230,
		230,
		230,
		230,
		230,
	};
}
