/*
 * Streams a ring of pooled map blocks toward the camera and tracks the run distance that triggers
 * drones, mid-bosses and the boss warning. Update moves blocks by Speed times deltaTime through
 * MoveMap. MoveMap despawns blocks whose end passes z -0.5 and refills empty slots through
 * getNextMapBlock, which spawns at the farthest block end. ShowStartMap or ShowNormalMap fills the
 * five slots before movement, because refilling reads a neighbour slot's name. Block type comes
 * from stage data by distance, and a connector block is inserted where the type changes.
 */
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Inspector settings for one boss stage: kill goal, map and boss transforms, and a fog toggle with
/// colour and start and end distances.
/// </summary>
[System.Serializable]
public class BossMapData
{
    public int goalKill = 0;
    public Transform bossMap = null;
    public Transform boss = null;
    public bool fog = false;
    public Color fogColor;
    public float fogStart = 0.0f;
    public float fogEnd = 0.0f;
}

[RequireComponent(typeof(PathologicalGames.SpawnPool))]
public class MapManager : MonoBehaviour
{
    #region unity inspector variable
    [SerializeField]
    GameObject[] normalMapDatas;

    [SerializeField]
    BossMapData[] bossMapData;

    #region dinamicblock
    [SerializeField]
    string[] cagoMapBlock;

    [SerializeField]
    string[] townMapBlock;

    [SerializeField]
    string[] desertMapBlock;

    [SerializeField]
    string connectMapBlock;

    #endregion

    #endregion

    #region static
    private static PathologicalGames.SpawnPool pool = null;
    private static MapManager instance = null;
    static Transform bossMap = null;
    private MapBlock[] m_currentMapBlock;
    private MapBlock m_lastMapBlock;

    #endregion

    /// <summary>
    /// Static base speed shared by all callers; the Speed getter may add the character's z to it.
    /// </summary>
    static float m_speed = 0.0f;

    private float m_distance = 0.0f;
    private float m_bossDistance = 0.0f;
    private float m_dronDistance = 0.0f;
    /// <summary>
    /// Counts mid-bosses spawned since the last Awake or Init, and each new mid-boss receives the
    /// count as its index.
    /// </summary>
    private int m_MidBossIndex = 0;  

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

		m_distance = 0;
		m_dronDistance = 0;
		m_bossDistance = 0;
        // Five slots hold the live blocks, and slot 0 takes its predecessor from the last slot, so
        // the array is treated as a ring.
        m_currentMapBlock = new MapBlock[5];
        m_lastMapBlock = null;

        pool = GetComponent<PathologicalGames.SpawnPool>();
        SetOriginSpeed();
        m_MidBossIndex = 0;
    }

    public void Init()
    {
        m_distance = 0;
        m_dronDistance = 0;
        m_bossDistance = 0;
        m_lastMapBlock = null;

        m_MidBossIndex = 0;

        SetOriginSpeed();
        
    }

    protected void OnDestroy()
    {
        // Only the registered instance despawns the pool and clears the static reference. A
        // duplicate destroyed in Awake leaves both untouched.
        if (instance != null && instance == this)
        {
            pool.DespawnAll();
            instance = null;
        }
    }

    public static MapManager Instance
    {
        get { return MapManager.instance; }
    }

    public float Distance
    {
        get { return m_distance; }
    }

    void Update()
    {
        // A speed of 0 freezes the map and all distance counters.
        if (Speed == 0.0f)
        {
            return;
        }

        float move = Time.deltaTime * Speed;
        MoveMap(move);
    }


    public PathologicalGames.SpawnPool Pool
    {
        get { return pool; }
    }

    public Vector3 MapZero
    {
        get { return Vector3.zero; }
    }

    public void MoveMap(float move)
    {
        // While a boss is active, blocks stop moving and no distance accumulates.
        if (GameManager.Instance.Boss) return;

        //Move to All MapBlock
		for(int count=0;count<m_currentMapBlock.Length;count++)
        {
			if(m_currentMapBlock[count] != null)
            {
				m_currentMapBlock[count].CurrentZ -= move;

				// A block is despawned once its end passes z -0.5, the same line the first block
				// starts from.
				if(m_currentMapBlock[count].GetLastPosZ() < -0.5f)
                {
					pool.Despawn(m_currentMapBlock[count].transform);
					m_currentMapBlock[count] = null;
				}

            }

        }

		//charge to null mapBlock
		for(int count=0;count<m_currentMapBlock.Length;count++)
        {
			if(m_currentMapBlock[count] == null)
            {

				// Slots are filled in ascending order, so slot count-1 has already been refilled
				// when slot count is reached. The neighbour's name is passed so the same prefab is
				// not picked twice in a row.
				if(count > 0)
					m_currentMapBlock[count] = getNextMapBlock(m_currentMapBlock[count-1].getName());
                else
					m_currentMapBlock[count] = getNextMapBlock(m_currentMapBlock[m_currentMapBlock.Length-1].getName());
				
				m_lastMapBlock = m_currentMapBlock[count];
			}
		}
        
	
        // Run distance excludes the Auto stage and the tutorial. Drone distance still counts in
        // Auto but pauses during Fever.
        if (GameManager.Instance.gameStage != GameState.Auto 
            &&TutorialManager.Instance.IsTutorial == false)
        {
            m_distance += move;
        }

        if (TutorialManager.Instance.IsTutorial == false
            && GameManager.m_Character.CharState != CharacterState.Fever)
        {
            m_dronDistance += move;
        }

        //층보스소환
        CheckBossDistance();

        CheckMidBossDistance();
        // A drone appears after each 50 units of drone distance, but not within 50 units of the
        // boss distance, during Fever, or at 80% fever gauge or more. For example, with the boss
        // at 1000, drones stop after distance 950.
        if (m_dronDistance > 50.0f 
            && m_distance < m_bossDistance - 50.0f
            && GameManager.m_Character.CharState != CharacterState.Fever
            && GameManager.m_Character.FeverGageRate < 0.8f)
        {
            m_dronDistance = 0.0f;
            GameManager.Instance.ShowDron();
        }
    }
    

    /// <summary>
    /// Every active enemy, item and bullet receives the same MoveZWithMapMove shift before the
    /// blocks move, so they keep their place relative to the ground.
    /// </summary>
    public void MoveMapWithMonsters(float move)
    {
        if (GameManager.Instance.Boss) return;

        for (int i = 0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform obj = GameManager.Instance.EnemyPool[i];
			if (obj.gameObject.activeInHierarchy)
			{
				obj.gameObject.SendMessage("MoveZWithMapMove", move);
			}
        }

        for (int i = 0; i < GameManager.Instance.ItemPool.Count; i++) 
        {
			Transform obj = GameManager.Instance.ItemPool[i];
			if (obj.gameObject.activeInHierarchy)
			{
				obj.gameObject.SendMessage("MoveZWithMapMove", move);
			}
		}
		
		for (int i = 0; i < GameManager.Instance.BulletPool.Count; i++)
		{
			Transform obj = GameManager.Instance.BulletPool[i];
			if (obj.gameObject.activeInHierarchy)
			{
				obj.gameObject.SendMessage("MoveZWithMapMove", move);
			}
		}

        MoveMap(move);
    }

    public static float Speed
    {
        get
        {
            // A base speed of 0 returns 0 without needing a character. Otherwise the character's z
            // is added, except in Fever and PBSkillMove. For example, base 0.8 with the character
            // at z 0.2 gives 1.0.
            if (m_speed == 0.0f)
            {
                return m_speed;
            }

            if (GameManager.m_Character == null)
            {
                return 0.0f;
            }

            if(GameManager.m_Character.CharState == CharacterState.Fever
                || GameManager.m_Character.CharState == CharacterState.PBSkillMove)
            {
                return m_speed;
            }

            float charZ = GameManager.m_Character.transform.position.z;
            float realSpeed = m_speed + charZ;
            return realSpeed;
        }
        set { MapManager.m_speed = value; }
    }


    #region private

    private MapBlock getNextMapBlock(string beforePrefapName=null)
    {
        // Starting at -0.5 places a block at the despawn line when the ring is empty. Otherwise
        // the new block starts at the farthest block end.
        float lastZ = -0.5f;
        for (int i = 0; i < m_currentMapBlock.Length; i++)
        {
            if (m_currentMapBlock[i] != null)
            {
                float z = m_currentMapBlock[i].GetLastPosZ();
                if (lastZ < z)
                {
                    lastZ = z;
                }
            }
        }

        // The type is looked up at the absolute distance of the new block's start, which is run
        // distance plus local z.
        NormalMapType nextMapType = GameData.Instance.getStageLevelData(GameData.stageLevel).GetNoramlMapTypeAtDistance(lastZ + m_distance);

        string newPrefapName = null;

        // When the type changes after a regular block, one connector is placed first. The caller
        // then records the connector as the last block, so the next call picks the new type.
        if (m_lastMapBlock != null
            && m_lastMapBlock.Type != NormalMapType.Connect
            && m_lastMapBlock.Type != NormalMapType.Start
            && m_lastMapBlock.Type != nextMapType)
        {
            newPrefapName = connectMapBlock;
        }
        else if (nextMapType == NormalMapType.Cago)
        {

			newPrefapName = GetBlockPrefapName(cagoMapBlock);
			// The loop redraws until the name differs from the neighbour's. With a single prefab
			// the loop is skipped and a repeat is allowed.
			while(beforePrefapName != null && cagoMapBlock.Length > 1 && string.Compare(newPrefapName,beforePrefapName) == 0)
			{
				newPrefapName = GetBlockPrefapName(cagoMapBlock);
			}


        }
        else if (nextMapType == NormalMapType.Town)
        {
			
			newPrefapName = GetBlockPrefapName(townMapBlock);
			while(beforePrefapName != null && townMapBlock.Length > 1 && string.Compare(newPrefapName,beforePrefapName) == 0)
			{
				newPrefapName = GetBlockPrefapName(townMapBlock);
			}
			
        }
        else if (nextMapType == NormalMapType.Desert)
        {
			
			newPrefapName = GetBlockPrefapName(desertMapBlock);
			while(beforePrefapName != null && desertMapBlock.Length > 1 && string.Compare(newPrefapName,beforePrefapName) == 0)
			{
				newPrefapName = GetBlockPrefapName(desertMapBlock);
			}
			
        }
        

        Vector3 newPosition = Vector3.zero;
        newPosition.z = lastZ;

        Transform newMapBlockTrans = pool.Spawn(newPrefapName, newPosition, Quaternion.identity);
        // The spawned block is told its prefab name through a SetName message.
        newMapBlockTrans.SendMessage("SetName", newPrefapName);
        MapBlock newMapBlock = newMapBlockTrans.GetComponent<MapBlock>();

        return newMapBlock;
    }

	private string GetBlockPrefapName(string[] mapBlock)
	{
		
		int blockCount = mapBlock.Length;
		
		// An empty list returns null. The int overload of Random.Range excludes its upper bound,
		// so it gives any index from 0 to count-1.
		if(blockCount == 0)
		{
			return null;
		}
		else if(blockCount == 1)
		{
			return mapBlock[0];
		}
		
		int rand = Random.Range(0,blockCount);
		return mapBlock[rand];
	}
    
    public float GetBossDistance(int stageLevel)
    {
        return GameData.Instance.getBossData(stageLevel).m_fAppearDistance;
    }

    public void ShowStartMap()
    {
        m_distance = 0.0f;
        m_dronDistance = 0.0f;
        // The boss distance comes from the current stage's boss data, and it is the denominator
        // for GetMapProgress.
        m_bossDistance = GameData.Instance.getBossData(GameData.stageLevel).m_fAppearDistance;
        // Despawning everything and then nulling every slot leaves no stale references before
        // refilling.
        pool.DespawnAll();

        m_lastMapBlock = null;
        for (int i = 0; i < m_currentMapBlock.Length; i++)
		{
            {
                m_currentMapBlock[i] = null;
            }
        }

        Vector3 newPosition = Vector3.zero;
        newPosition.z = -0.5f;

        // The start block is fixed in slot 0 at z -0.5, and the other four slots chain off it.
        Transform newMapBlockTrans = pool.Spawn("Start Block", newPosition, Quaternion.identity);
        newMapBlockTrans.SendMessage("SetName", "Start Block");
        m_lastMapBlock = m_currentMapBlock[0] = newMapBlockTrans.GetComponent<MapBlock>();

        for (int i = 1; i < m_currentMapBlock.Length; i++)
        {
			m_currentMapBlock[i] = getNextMapBlock(m_currentMapBlock[i-1].getName());
			m_lastMapBlock = m_currentMapBlock[i];
        }
        
        RenderSettings.fog = false;
    }

    public void ShowNormalMap()
    {
        m_distance = 0.0f;
        m_dronDistance = 0.0f;
        m_bossDistance = GameData.Instance.getBossData(GameData.stageLevel).m_fAppearDistance;

        pool.DespawnAll();

        m_lastMapBlock = null;
        for (int i = 0; i < m_currentMapBlock.Length; i++)
		{
            {
                m_currentMapBlock[i] = null;
            }
        }

        for (int i = 0; i < m_currentMapBlock.Length; i++)
        {
			// Slot 0 has no predecessor here, so any prefab of the chosen type may be picked.
			if(i == 0)
				m_currentMapBlock[i] = getNextMapBlock();
			else
				m_currentMapBlock[i] = getNextMapBlock(m_currentMapBlock[i-1].getName());

			m_lastMapBlock = m_currentMapBlock[i];

        }

        RenderSettings.fog = false;
    }

    #endregion

    public float GetMapProgress()
    {
        // The ratio is clamped to 0..1. For example, 300 of 1200 gives 0.25, and 1500 of 1200
        // gives 1.
        float progress = m_distance / m_bossDistance;
        if (progress < 0.0f)
        {
            progress = 0.0f;
        }

        if (progress > 1.0f)
        {
            progress = 1.0f;
        }

        return progress;
    }

    public static void ShowBossMap()
    {
        // This is static, so it uses the shared pool: it clears all blocks and spawns the sky
        // ground at the origin.
        pool.DespawnAll();
        bossMap = pool.Spawn("bossground_sky", Vector3.zero, Quaternion.identity);
    }

    private void CheckBossDistance()
    {
        //현재 맵 프로그레스를 그려준다.
        GUIManager.SetMapBar();

        // The warning is raised once, when progress reaches 1 and no boss or warning is already
        // active.
        if (GameManager.Instance.Boss == false && 
            GameManager.Instance.BossWarnning == false &&
            GetMapProgress() >= 1.0f)
        {
            GameManager.Instance.BossWarnning = true;
        }
    }

    private void CheckMidBossDistance()
    {
        if(GameManager.Instance.Boss)
            return;

        if(GameManager.Instance.BossWarnning)
            return;

        if(GameManager.m_Character.CharState == CharacterState.Fever)
            return;

        // A mid-boss spawns 5 units ahead, turned 180 degrees about y, only if its data is not yet
        // marked appeared. Setting m_appeared stops it spawning again at later distances.
        StageMidBossData.MidBossData midBossData = GameData.Instance.getMidBossDataAtDistance(GameData.stageLevel, m_distance);
        if(midBossData != null)
        {
            if(!midBossData.m_appeared)
            {
                Vector3 position = Vector3.zero;
                position.z += 5.0f;

                Transform newEnemy = GameManager.Instance.EnemyPool.Spawn(midBossData.m_prefapName,position,Quaternion.identity);
                m_MidBossIndex++;
                Shooter newMonsterShooter = newEnemy.gameObject.GetComponent<Shooter>();
                newMonsterShooter.initAppearValue(Quaternion.Euler(new Vector3(0,180,0)),position,midBossData.m_Level,m_MidBossIndex);
                midBossData.m_appeared = true;
                GameManager.Instance.MidBossCount = GameManager.Instance.MidBossCount + 1;
            }
        }

    }

    public static void SetOriginSpeed()
    {
        // 0.8 is the base speed that Awake and Init restore.
        Speed = 0.8f;
    }


    public float GetNormalMinX()
    {
        // Lateral bounds are fixed at -1 and 1 for normal maps.
        return -1.0f;
    }

    public float GetNormalMaxX()
    {
        return 1.0f;
    }

}
