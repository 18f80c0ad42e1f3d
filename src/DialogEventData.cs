/*
 * Loads a dialog-event table from encrypted CSV and separately tracks which event ids have been
 * completed. Table loading decrypts, UTF-8 round-trips and parses with CsvParser2, skipping one
 * header line. Completed ids are saved and restored as a single comma-separated line through
 * MakeCvsFromData and LoadSavedData. The table and the completed list are independent: loading one
 * does not clear the other.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

/// <summary>
/// ダイアログ
/// </summary>
public class DialogEventData
{
	public struct DialogEvent
	{
		public readonly int id;
		public readonly DialogEventType type;
		public readonly int value1;
		public readonly int value2;
		public readonly int dialogNum;
		/// <summary>
		/// Stays false on default(DialogEvent), which lookups return on a miss.
		/// </summary>
		public readonly bool isLoaded;

		public DialogEvent(string[] csv)
		{
			id = int.Parse(csv[0]);
			type = (DialogEventType)(int.Parse(csv[1]));
			value1 = int.Parse(csv[2]);
			value2 = int.Parse(csv[3]);
			dialogNum = int.Parse(csv[4]);
			isLoaded = true;
		}
	}

	// ダイアログデータテーブル.
	private DialogEvent[] rowArray;
	private bool isLoaded = false;
	/// <summary>
	/// Holds boxed ints. ArrayList.Contains compares them with Equals, so it matches by value.
	/// </summary>
	private ArrayList completedEventIds;

	public DialogEventData () 
	{
		completedEventIds = new ArrayList();
		rowArray = null;
		isLoaded = false;
	}
	/// <summary>
	/// The asset text goes through Load(string), so it is decrypted like any other input.
	/// </summary>
	public DialogEventData (TextAsset csv)
	{
		completedEventIds = new ArrayList();
		Load(csv.text);
	}
	
	public DialogEventData (string csv)
	{
		completedEventIds = new ArrayList();
		Load(csv);
	}
	
	public bool IsLoaded {get{return isLoaded;}}
	public DialogEvent[] Array {get{return rowArray;}}
	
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
		rowArray = null;
		
		string[][] dataLines = CsvParser2.Parse(System.Text.Encoding.UTF8.GetString(csv));

		
		// Row生成.
		if (dataLines.Length - 1 > 0) {
			rowArray = new DialogEvent[dataLines.Length - 1];
			for (int i = 1; i < dataLines.Length; ++i) { 
				DialogEvent data = new DialogEvent(dataLines[i]);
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
	public DialogEvent this[int i] {
		get{
			if (isLoaded && rowArray.Length > i) {
				return rowArray[i];
			}
			return default(DialogEvent);
		}
	}
	
	public DialogEvent Find(Predicate<DialogEvent> mat)
	{
		if (isLoaded) {
			return System.Array.Find(rowArray, mat);					
		}
		return default(DialogEvent);
	}
	public DialogEvent[] FindAll(Predicate<DialogEvent> mat)
	{
		if (isLoaded) {
			return System.Array.FindAll(rowArray, mat);					
		}
		return null;
	}	
	public int FindIndex(Predicate<DialogEvent> mat)
	{
		if (isLoaded) {
			return System.Array.FindIndex(rowArray, mat);					
		}
		return -1;
	}

	public bool isCompleted(int id) {
		return completedEventIds.Contains(id);
	}
	
	/// <summary>
	/// There is no duplicate check. An id added twice is stored twice and also written twice by
	/// MakeCvsFromData.
	/// </summary>
	public void CompleteDialogEvent(int id) {
		completedEventIds.Add(id);
	}
	
	public void LoadSavedData(string text) {
		LoadSavedData(System.Text.Encoding.UTF8.GetBytes(text));
	}
	
	public void LoadSavedData(byte[] csv) {
		// The list is cleared before the null check, so null or empty input leaves no completed
		// ids. Only the first parsed line is read.
		completedEventIds.Clear();
		if (csv == null || csv.Length == 0){
			return;
		}
		
		string[][] dataLines = CsvParser2.Parse(System.Text.Encoding.UTF8.GetString(csv));
		
		if (dataLines.Length > 0) {
			string[] eventIds = dataLines[0];
			
			for (int i = 0; i < eventIds.Length; i++) {
				completedEventIds.Add(int.Parse(eventIds[i]));
			}
		}
	}
	
	public string MakeCvsFromData() {
		// Returns null, not an empty string, when nothing is completed. Ids 3 and 7 produce "3,7".
		if (completedEventIds.Count <= 0) {
			return null;
		}
		string retStr = string.Empty;
		bool isFirst = true;
		for (int i = 0; i < completedEventIds.Count; i++) {
			int eventId = (int)completedEventIds[i];
			if (!isFirst) {
				retStr += ",";
			}
			isFirst = false;
			retStr += eventId.ToString();
		}
		return retStr;
	}	
}
