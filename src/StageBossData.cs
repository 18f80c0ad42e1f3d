/*
 * Turns an encrypted CSV table into boss records keyed by stage level and remembers the highest
 * level loaded. Lookups clamp any level past that one, so later stages reuse the last row.
 */
using System.Collections;

public class StageBossData
{
	public StageBossData(string csv)
	{
		m_lastLevel = 0;
		m_StageBossDataHash = new Hashtable();
		m_loaded = false;
		Load(csv);
	}
	
	public void Load(string csv)
    { 
		// Empty input returns early, so the constructor leaves the table empty and m_loaded false.
		if (string.IsNullOrEmpty(csv))
 		{
 			return;
 		}
 		
		csv = GameData.Instance.AES_decrypt(csv);
		string[][] lines = CsvParser2.Parse(csv);
		
        // Row 0 is skipped as a header, so a header-only table leaves m_loaded false.
        if (lines.Length - 1 > 0) {

            for (int i = 1; i < lines.Length; ++i) {
                int iLevel = int.Parse(lines[i][0]);
                int iBossLevel = int.Parse(lines[i][1]);
                float fDistance = float.Parse(lines[i][2], System.Globalization.CultureInfo.InvariantCulture);
                
                BossData kData = new BossData(iLevel, iBossLevel, fDistance);
                // A repeated stage level overwrites the earlier row.
                m_StageBossDataHash[iLevel] = kData;

                if (m_lastLevel < iLevel)
                {
                    m_lastLevel = iLevel;
                }
            }
            
            m_loaded = true;
        } else {
            m_loaded = false;
        }
    }

    /// <summary>
    /// With m_lastLevel 30, a request for 45 returns the level-30 record. A level missing from the
    /// table returns null.
    /// </summary>
    public BossData getBossDataData(int iLevel)
    {
        if (iLevel > m_lastLevel)
        {
            iLevel = m_lastLevel;
        }
        return ((BossData)m_StageBossDataHash[iLevel]);
    }

	public class BossData
	{
		public readonly int m_iStageLevel;										//ステージレベル
		public readonly int m_iBossLevel;
		public readonly float m_fAppearDistance;

		
		public BossData( int stagelevel, int bossLevel, float distance )
		{
			m_iStageLevel = stagelevel;
			m_iBossLevel = bossLevel;
			m_fAppearDistance = distance;
			
		}
		
	}

    private Hashtable m_StageBossDataHash;
    private bool m_loaded;
    private int m_lastLevel;

}
