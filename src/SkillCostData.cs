/*
 * Holds a level-indexed cost table with a pb column and four skill columns, loaded from encrypted
 * CSV. Load(string) decrypts and UTF-8 encodes the text for Load(byte[]), which parses it with
 * CsvParser2 and skips the first two lines as headers. Lookups fall back to a default Row, null or
 * -1 while nothing is loaded.
 */
using UnityEngine;
using System;
using System.Text;

/// <summary>
/// スキル強化コストテーブル
/// 例：
/// バカ息子
/// lv1・・・1000
/// lv2・・・2000
/// lv3・・・4000
/// とかを計算するテーブル
/// </summary>
public class SkillCostData
{
	public struct Row
	{
		public readonly int level;
		public readonly int pb;
		public readonly int skill1;
		public readonly int skill2;
		public readonly int skill3;
		public readonly int skill4;
		/// <summary>
		/// False on a default(Row), which is what a miss returns.
		/// </summary>
		public readonly bool isLoaded;

		public Row(string[] csv)
		{
			level = int.Parse(csv[0]);
			pb = int.Parse(csv[1]);
			skill1 = int.Parse(csv[2]);
			skill2 = int.Parse(csv[3]);
			skill3 = int.Parse(csv[4]);
			skill4 = int.Parse(csv[5]);
			isLoaded = true;
		}
	}
	
	// スキルコストリストテーブル.
	private Row[] rowArray;
	private bool isLoaded = false;
	
	public SkillCostData () {}
	public SkillCostData (TextAsset csv)
	{
		Load(csv.text);
	}
	
	public SkillCostData (string csv)
	{
		Load(csv);
	}
	
	public bool IsLoaded {get{return isLoaded;}}
	public Row[] Array {get{return rowArray;}}
	
	public void Load(string csv)
	{
		if (string.IsNullOrEmpty(csv)){
			return;
		}
		csv = GameData.Instance.AES_decrypt(csv);

		Load (System.Text.Encoding.UTF8.GetBytes(csv));
	}
	
	public void Load(byte[] csv)
	{
		if (csv == null || csv.Length == 0){
			return;
		}
		// Cleared first, so a reload with two or fewer lines leaves IsLoaded false and no rows.
		rowArray = null;
		
		string[][] dataLines = CsvParser2.Parse(System.Text.Encoding.UTF8.GetString(csv));

		
		// Row生成.
		if (dataLines.Length - 2 > 0) {
			rowArray = new Row[dataLines.Length - 2];
			for (int i = 2; i < dataLines.Length; ++i) { 
				Row data = new Row(dataLines[i]);
				rowArray[i - 2] = data;
			}
			isLoaded = true;
		} else {
			isLoaded = false; 
		}
	}
	
	public int Length{
		get{
			if (isLoaded) {
				return rowArray.Length;
			}
			return 0;
		}
	}
	/// <summary>
	/// Indexes by array position, not by the level column. Use Find to match a level.
	/// </summary>
	public Row this[int i] {
		get{
			if (isLoaded && rowArray.Length > i) {
				return rowArray[i];
			}
			return default(Row);
		}
	}
	
	public Row Find(Predicate<Row> mat)
	{
		// System.Array.Find returns the first match, or a default Row when none matches.
		if (isLoaded) {
			return System.Array.Find(rowArray, mat);					
		}
		return default(Row);
	}
	public Row[] FindAll(Predicate<Row> mat)
	{
		if (isLoaded) {
			return System.Array.FindAll(rowArray, mat);					
		}
		return null;
	}	
	public int FindIndex(Predicate<Row> mat)
	{
		if (isLoaded) {
			return System.Array.FindIndex(rowArray, mat);					
		}
		return -1;
	}
}
