/*
 * Holds a table of integer rows (level, power, shield, lucky, doubleVal, crazy) read from
 * encrypted CSV text. Load(string) decrypts with GameData.Instance.AES_decrypt, re-encodes the
 * result as UTF-8 and passes it to Load(byte[]), which parses it with CsvParser2 and skips the
 * first two lines. Until a load has produced at least one row, the lookups return a default Row,
 * null or -1.
 */
using UnityEngine;
using System;
using System.Text;

public class AttributeData
{
	public struct Row
	{
		public readonly int level;
		public readonly int power;
		public readonly int shield;
		public readonly int lucky;
		public readonly int doubleVal;
		public readonly int crazy;
		/// <summary>
		/// A default(Row), as returned on a miss, has this false, so callers can tell a real row
		/// from a failed lookup.
		/// </summary>
		public readonly bool isLoaded;

		public Row(string[] csv)
		{
			level = int.Parse(csv[0]);
			power = int.Parse(csv[1]);
			shield = int.Parse(csv[2]);
			lucky = int.Parse(csv[3]);
			doubleVal = int.Parse(csv[4]);
			crazy = int.Parse(csv[5]);
			isLoaded = true;
		}
	}
	
	private Row[] rowArray;
	private bool isLoaded = false;
	
	public AttributeData () {}
	public AttributeData (string csv)
	{
		Load(csv);
	}
	
	public bool IsLoaded {get{return isLoaded;}}
	public Row[] Array {get{return rowArray;}}
	
	public void Load(string csv)
	{
		// Empty input returns before rowArray is touched, so any previously loaded table stays in
		// place.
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
		// The table is cleared before parsing, so a reload with only header lines leaves no rows
		// and IsLoaded false.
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
