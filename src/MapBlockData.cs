/*
 * Builds lookup tables of map blocks from CSV text. Each data row gives an id, a block type, a
 * distance and a prefab name. The row is stored as a BlockData keyed by id, and its id is added to
 * a ThemaData list kept per block type.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MapBlockData
{
	public class BlockData
	{
		public int m_id;
		public NormalMapType m_type;
		public float m_distance;
		public string m_prefapName;
	}

	public class ThemaData
	{
		public NormalMapType m_type;
		public List<int> m_blockList; 

		public ThemaData()
		{
			m_blockList = new List<int>();
		}
	}

	private Hashtable m_themaDataHash;
	private Hashtable m_blockDataHash;
	private bool m_loaded = false;

	public MapBlockData(string csv)
	{
		m_themaDataHash = new Hashtable();
		m_blockDataHash = new Hashtable();
		m_loaded = false;
		Load(csv);
	}
	
	public void Load(string csv)
	{
		if (string.IsNullOrEmpty(csv)){
			return;
		}
		
		string[][] dataLines = CsvParser2.Parse(csv);
		
		// Row生成.
		if (dataLines.Length - 1 > 0) 
		{
			for (int i = 1; i < dataLines.Length; ++i) 
			{ 
				int id			= int.Parse (dataLines[i][0]);
				int blockType	= int.Parse (dataLines[i][1]);
				// InvariantCulture reads '.' as the decimal point whatever the device locale is.
				float distance	= float.Parse (dataLines[i][2], System.Globalization.CultureInfo.InvariantCulture);
				string prefapName = dataLines[i][3];

				BlockData blockData = new BlockData();
				blockData.m_id = id;
				blockData.m_type = (NormalMapType)blockType;
				blockData.m_distance = distance;
				blockData.m_prefapName = prefapName;

				m_blockDataHash[id] = blockData;

				ThemaData thema = null;

				// Themes are keyed by the raw int type, not the enum, so lookups need int keys. A
				// repeated id replaces its BlockData but is added to the theme list again.
				if( m_themaDataHash.Contains(blockType) )
				{
					thema = m_themaDataHash[blockType] as ThemaData;
				}
				else
				{
					thema = new ThemaData();
					m_themaDataHash[blockType] = thema;
				}

				thema.m_blockList.Add(id);
			}

			m_loaded = true;
		} 
		else 
		{
			m_loaded = false; 
		}
	}
}
