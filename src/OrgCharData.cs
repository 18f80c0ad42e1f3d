/*
 * Holds base and growth values for HP and power per character id, read from encrypted CSV with one
 * header line skipped. Load(string) decrypts the text, then passes UTF-8 bytes to Load(byte[]),
 * which rebuilds the row array from CsvParser2 output. Lookups return a default Row, null or -1
 * until a load has produced rows.
 */
using UnityEngine;
using System;
using System.Text;

public class OrgCharData
{
	public struct Row
	{
		public readonly int id;		// キャラID
		public readonly int hp_base;		// HP初期値
		public readonly int hp_add;		// HP成長値
		public readonly int att_base;		// Power初期値
		public readonly int att_add;	// Power成長値
		/// <summary>
		/// A default(Row) has this false, together with id 0.
		/// </summary>
		public readonly bool isLoaded;

		public Row(string[] csv)
		{
			id = int.Parse(csv[0]);
			hp_base = int.Parse(csv[1]);
			hp_add = int.Parse(csv[2]);
			att_base = int.Parse(csv[3]);
			att_add = int.Parse(csv[4]);
			isLoaded = true;
		}
	}
	
	// キャラリストテーブル.
	private Row[] rowArray;
	private bool isLoaded = false;
	
	public OrgCharData () {}
	public OrgCharData (TextAsset csv)
	{
		Load(csv.text);
	}
	
	public OrgCharData (string csv)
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
		// Cleared before parsing, so a reload with only a header leaves no rows. Empty input
		// returns earlier and keeps the old table.
		rowArray = null;
		
		string[][] dataLines = CsvParser2.Parse(System.Text.Encoding.UTF8.GetString(csv));

		
		// Row生成.
		if (dataLines.Length - 1 > 0) {
			rowArray = new Row[dataLines.Length - 1];
			for (int i = 1; i < dataLines.Length; ++i) { 
				Row data = new Row(dataLines[i]);
				rowArray[i - 1] = data;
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
	/// Indexes by position, not by id. An index past the end yields a default Row.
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
