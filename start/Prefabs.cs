// The run's prefab list, as the pools' lists in the Unity inspector: the character with the animation events its clips
// send (AnimationEventSpec: cue, delay, message), the map blocks of the block table, the pickups, the effects, the
// character's bullets, the HUD's damage number and mission row.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static void RunPrefabs()
	{
		// Tarantula is registered first, so if it exists the list was built and a second call does
		// nothing.
		if (Host.Prefab("Tarantula") != null) return;
		TarantulaPrefab();
		foreach (string[] b in MapBlocks())
		{
			MapBlock block = RunPrefab<MapBlock>(b[3]);
			// The block table's columns: b[1] theme, b[2] length, b[3] prefab name.
			Field(block, "m_type").SetValue(block, (NormalMapType)int.Parse(b[1]));
			Field(block, "m_distance").SetValue(block, float.Parse(b[2], CultureInfo.InvariantCulture));
			Inspector.AddComponent<MeshRenderer>(Object(block, "m_renderObject"));
		}
		RunPrefab<Transform>("bossground_sky");
		Pickup<GoldOnField>("Gold1", "coinType", GoldOnField.CoinType.SmallCoin, "addGold", 10);
		Pickup<GoldOnField>("Gold2", "coinType", GoldOnField.CoinType.MediumCoin, "addGold", 50);
		Pickup<GoldOnField>("Gold3", "coinType", GoldOnField.CoinType.LargeCoin, "addGold", 100);
		Pickup<HPOnField>("HP", "m_hp", 200);
		Pickup<PowerUpOnField>("PowerUp");
		Pickup<ShieldOnField>("Shield");
		Pickup<LuckyOnField>("Lucky");
		Pickup<DoubleOnField>("Double");
		Pickup<CrazyOnField>("Crazy");
		foreach (string fx in new[] { "shield", "fx_soul_get", "fx_skill_high", "fx_skill_start2", "fx_double_groundburst2", "Critical",
			"heart brek_wound", "heart brek_slash_end_1", "heart brek_slash_star 1", "Ground_ring", "explosion_bullet" })
			RunPrefab<CFX_AutoDestructShuriken_war>(fx).OnlyDeactivate = true;
		ShotPrefab<Bullet>("ta_bullet_grandfinal_first");
		ShotPrefab<Bullet>("ta_bullet_grandfinal");
		ShotPrefab<BulletBoom>("ta_bullet_grandfinal_boom");
		Inspector.AddComponent<UILabel>(RunPrefab<DamageNumber>("DamageNumber").gameObject);
		RunPrefab<GameMissionItem>("GameMissionItem");
		EnemyPrefabs();
	}

	// The block table (Resources/MapBlockData): id, theme (NormalMapType), length, prefab name.
	static string[][] MapBlocks()
	{
		return CsvParser2.Parse(Resources.Load<TextAsset>("MapBlockData").text).Skip(1).ToArray();
	}

	static void TarantulaPrefab()
	{
		GameObject go = RunPrefab<Tarantula>("Tarantula").gameObject;
		go.tag = "Player";
		go.AddComponent<SphereCollider>().isTrigger = true;		// the attack's reach
		CapsuleCollider body = go.AddComponent<CapsuleCollider>();
		body.radius = 0.1f;
		body.height = 0.4f;
		body.center = new Vector3(0f, 0.2f, 0f);
		// Kinematic, so triggers fire without physics moving the character.
		go.AddComponent<Rigidbody>().isKinematic = true;
		Animator animator = go.AddComponent<Animator>();
		animator.Events.AddRange(new[]
		{
			new AnimationEventSpec("attack", 0.05f, "OnSwordTarilEffect", 0),
			new AnimationEventSpec("attack", 0.15f, "OnAttackNormal"),
			new AnimationEventSpec("attack", 0.35f, "OnAttackNormalEnd"),
			new AnimationEventSpec("pbskill", 0.1f, "OnSwordTarilEffect", 2),
			new AnimationEventSpec("pbskill", 0.3f, "OnPBSkillStartAttack"),
			new AnimationEventSpec("pbskill", 0.5f, "OnPBSkillStartAttackEnd"),
			// the run (PBSkillMove) takes 1.5 s, then the end attack's clip
			new AnimationEventSpec("pbrun", 1.6f, "OnPBSkillEndAttack"),
			new AnimationEventSpec("pbrun", 1.9f, "OnPBSkillEndAttackEnd"),
			new AnimationEventSpec("pbskillattack", 0.3f, "OnPBSkillRunAttackEnd"),
			new AnimationEventSpec("active_skill_kind=0", 0.2f, "OnActiveSkillFlyStart"),
			new AnimationEventSpec("active_skill_act", 0.1f, "OnActiveSkillImpact"),
			new AnimationEventSpec("active_skill_act", 0.5f, "OnActiveSkillEnd"),
			new AnimationEventSpec("active_skill_kind=1", 0.1f, "OnActiveSkillSwordRandomEffects", 0),
			new AnimationEventSpec("active_skill_kind=1", 1.4f, "OnActiveSkillSwordRandomEffects", 1),
			new AnimationEventSpec("active_skill_kind=1", 1.5f, "OnActiveSkillEnd"),
			new AnimationEventSpec("active_skill_kind=3", 3f, "OnActiveSkillEnd"),
		});
		// Seven hits from 0.35 s (i = 1) to 1.25 s (i = 7), before the effects event at 1.4 s.
		for (int i = 1; i <= 7; i++) animator.Events.Add(new AnimationEventSpec("active_skill_kind=1", 0.2f + 0.15f * i, "OnActiveSkillSevenAttack", i));
	}

	// A prefab of the list: registered (inactive) first, so its components wake only in its copies.
	static T RunPrefab<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		Host.RegisterPrefab(name, go);
		return Inspector.AddComponent<T>(go);
	}

	// A pickup with its trigger, and its inspector values (field, value, ...).
	static void Pickup<T>(string name, params object[] values) where T : ItemBaseOnField
	{
		T item = RunPrefab<T>(name);
		SphereCollider c = item.gameObject.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 0.1f;
		item.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		// The values come in pairs: a field name, then its value.
		for (int i = 0; i < values.Length; i += 2) Field(item, (string)values[i]).SetValue(item, values[i + 1]);
	}

	static void ShotPrefab<T>(string name) where T : Component
	{
		// The shot's component has to come with a BoxCollider.
		BoxCollider c = RunPrefab<T>(name).GetComponent<BoxCollider>();
		c.isTrigger = true;
		c.size = Vector3.one * 0.05f;
		c.gameObject.AddComponent<Rigidbody>().isKinematic = true;
	}
}
