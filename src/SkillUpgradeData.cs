using System;
using UnityEngine;
using System.Text;

public class SkillUpgradeData
{
    SkillUpgradeData.Row[] rowArray;
    bool isLoaded;

    public SkillUpgradeData() {
        rowArray = null;
        isLoaded = false; 
    }

    public SkillUpgradeData(TextAsset csv)
    {
        Load(csv.text);
    }
    public SkillUpgradeData(string csv)
    {
        Load(csv);
    }
	
	// <summary>
    /// ロード済みかどうか
    /// </summary>
    public bool IsLoaded
    {
        get { return isLoaded; }
    }

    // <summary>
    /// 行配列を取得
    /// </summary>
    public SkillUpgradeData.Row[] Array {
        get { return rowArray; }
    }
	
	// <summary>
    /// ロード
    /// </summary>
    public void Load(string csv)
    {
        // Empty input returns early and keeps any previously loaded rows and flags.
        if (string.IsNullOrEmpty(csv))
        {
            return;
        }
		
        // The text is decrypted first, then passed as UTF-8 bytes to the byte overload.
        csv = GameData.Instance.AES_decrypt(csv);
        Load(System.Text.Encoding.UTF8.GetBytes(csv));
    }
    public void Load(byte[] csv)
    {		
        if (csv == null || csv.Length == 0)
        {
            return;
        }
        // Old rows are cleared first, so a reload replaces rather than merges.
        rowArray = null;
		
        string[][] lines = CsvParser2.Parse(System.Text.Encoding.UTF8.GetString(csv));
		
        // The first two parsed lines are headers and become no rows, e.g. 5 lines give 3 rows; 2
        // or fewer leave rowArray null and isLoaded false.
        if (lines.Length - 2 > 0) {
            rowArray = new SkillUpgradeData.Row[lines.Length - 2];
            for (int i = 2; i < lines.Length; ++i) {
                SkillUpgradeData.Row row = new SkillUpgradeData.Row(lines[i]);
                rowArray[i - 2] = row;
            }
            isLoaded = true;
        } else {
            isLoaded = false;
        }
    }
	
	// <summary>
    /// 行の数を取得
    /// </summary>
    public int Length
    {
        get {
            if (isLoaded)
            {
                return rowArray.Length;
            }
            return 0;
        }
    }
    // <summary>
    /// index アクセッサ
    /// </summary>
    public SkillUpgradeData.Row this[int i]
    {
        get {
            if (isLoaded && rowArray.Length > i)
            {
                return rowArray[i];
            }
            // Indices at or past the end, and any access before loading, give a default Row whose
            // isLoaded is false.
            return new SkillUpgradeData.Row();
        }
    }
	
	 // <summary>
    /// 述語に前方から一致する要素を検出します
    /// </summary>
    /// <returns>一致した要素。見つからなかった場合、Row()を返す。</returns>
    /// <param name="mat">検出方法を定義した述語delegate</param>
    public SkillUpgradeData.Row Find(System.Predicate<SkillUpgradeData.Row> mat) {
        if (isLoaded) {
            return System.Array.Find(rowArray, mat);
        } else {
            return new SkillUpgradeData.Row();
        }
    }
	
	// 述語に一致する全ての要素を配列で返します
    /// </summary>
    /// <returns>>一致した要素の配列</returns>
    /// <param name="mat">検出方法を定義した述語delegate</param>
    public SkillUpgradeData.Row[] FindAll(System.Predicate<SkillUpgradeData.Row> mat) {
        if (isLoaded) {
            return System.Array.FindAll(rowArray, mat);
        } else {
            // Unlike Find, this returns null when nothing is loaded.
            return null;
        }
    }

    // <summary>
    /// 述語に一致する要素のインデックスを取得
    /// </summary>
    /// <returns>要素のインデックス。見つからなかった場合、-1を返す</returns>
    /// <param name="mat">検出方法を定義した述語delegate</param>
    public int FindIndex(System.Predicate<SkillUpgradeData.Row> mat) {
        if (isLoaded) {
            return System.Array.FindIndex(rowArray, mat);
        } else {
            return -1;
        }
    }

    public struct Row
    {
		public readonly int id;
		public readonly int level;
		public readonly int gold;
        public readonly bool isLoaded;
		
        /// <summary>
        /// Columns are read as id, level, gold; int.Parse throws on a non-integer cell.
        /// </summary>
        public Row(string[] csv)
        {
			id = int.Parse(csv[0]);
			level = int.Parse(csv[1]);
			gold = int.Parse(csv[2]);
            
			isLoaded = true;
        }
    }
}
