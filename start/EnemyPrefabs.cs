// The enemies' part of the prefab list: the field enemies, the mid-boss and the boss with their inspector
// values and the animation events their clips send (after a cue: its delay, the message), their bullets, rockets and
// bombs, and their effects; and the run scene's enemy spawner.
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] Drops = { "Gold1", "Gold2", "HP", "PowerUp", "Shield", "Lucky", "Double", "Crazy" };
	static readonly float[] DropRates = { 40f, 10f, 4f, 3f, 3f, 3f, 3f, 4f };

	// a knock-down's clip: the fall, then the stand-up; the death's clip, which "death" leads into: the fall, then the death
	static readonly AnimationEventSpec[] Down =
	{
		new AnimationEventSpec("kickdown", 0.4f, "OnMonsterDown"),
		new AnimationEventSpec("kickdown", 1.2f, "OnStandUp"),
		new AnimationEventSpec("death", 0.4f, "OnMonsterDown"),
		new AnimationEventSpec("death", 0.8f, "OnDeath"),
	};

	static void EnemyPrefabs()
	{
		// the melee ones reach as far as the hero's sword (0.42) and their blow lands (0.1 s) before its swing does (0.15 s)
		Enemy<SoldierShortRange>("SoldierShortRange", 150f, 30f, 1f, 0.42f, 1.5f, 0.65f, Down,
			new AnimationEventSpec("attack", 0.1f, "OnAttack"), new AnimationEventSpec("attack", 0.6f, "OnAttackEnd"));
		Enemy<Hound>("Hound", 120f, 25f, 1f, 0.42f, 2f, 1.05f, Down,
			new AnimationEventSpec("attack", 0.1f, "OnAttack"), new AnimationEventSpec("attack", 0.6f, "OnAttackEnd"));
		Set(Enemy<SoldierShooter>("SoldierShooter", 150f, 8f, 1.5f, 2f, 3f, 0.65f, Down), "bulletName", "enemy_bullet");
		Set(Enemy<SoldierBoom>("SoldierBoom", 100f, 100f, 2f, 0.6f, 1.5f, 0.85f, new[] { Down[0] }),
			"m_AIKind", 2, "m_boomRange", 0.5f);
		Set(Enemy<Launcher>("Launcher", 150f, 20f, 1f, 3f, 3f, 0.65f, Down,
			new AnimationEventSpec("attack", 0.5f, "OnAttack"), new AnimationEventSpec("attack", 1f, "OnAttackEnd")),
			"bulletName", "rocket", "m_AttackMoveCurve", AnimationCurve.Linear(0f, 0f, 2f, 0f));
		Set(Enemy<Grenadier>("Grenadier", 150f, 15f, 2f, 2.5f, 3f, 0.65f, Down,
			new AnimationEventSpec("attackside=0", 0.3f, "OnAttack", 0), new AnimationEventSpec("attackside=0", 0.6f, "OnAttackEnd", 0),
			new AnimationEventSpec("attackside=1", 0.3f, "OnAttack", 1), new AnimationEventSpec("attackside=1", 0.6f, "OnAttackEnd", 1)),
			"bulletName", "grenade");
		Enemy<Soldier>("Soldier", 100f, 10f, 2f, 3f, 3f, 0.65f, Down);
		Enemy<HoundOld>("HoundOld", 100f, 25f, 1f, 0.3f, 1f, 1.05f, Down,
			new AnimationEventSpec("attack", 0.3f, "OnAttack"), new AnimationEventSpec("attack", 0.6f, "OnAttackEnd"));
		Set(Enemy<SoldierBoss>("SoldierBoss", 150f, 10f, 1.5f, 1.5f, 3f, 0.65f, Down), "bulletName", "enemy_bullet");

		Shooter shooter = Enemy<Shooter>("Shooter", 2000f, 40f, 1f, 0.47f, 3f, 0.85f, Down,
			new AnimationEventSpec("boomattack", 0.2f, "OnBoomSoliderAppear", 0), new AnimationEventSpec("boomattack", 0.5f, "OnBoomSoliderThrow", 0),
			new AnimationEventSpec("boomattack", 0.8f, "OnBoomSoliderEnd", 0), new AnimationEventSpec("shoot", 0.5f, "OnGunUpEnd"),
			new AnimationEventSpec("closeattack", 0.3f, "OnCloseAttack"), new AnimationEventSpec("closeattack", 0.6f, "OnCloseAttackEnd"));
		Set(shooter, "m_hpAdd", 500f, "m_attAdd", 10f, "m_score", 3000, "m_dropItemNames", new[] { "Gold3" }, "m_dropItemRates", new[] { 100f },
			"m_soldierBoomName", "boom_soldier", "m_fireAttackRate", 40f, "m_boomManAttackRate", 30f, "m_dashAttackRate", 30f,
			"m_fireAttackRange", 1.5f, "m_dashMoveSpeed", 3f);
		BoxCollider flame = shooter.m_fireAttackObject.AddComponent<BoxCollider>();
		flame.isTrigger = true;
		flame.size = new Vector3(0.4f, 0.4f, 1.5f);
		flame.center = new Vector3(0f, 0.2f, 0.75f);
		Inspector.AddComponent<FlameThrower>(shooter.m_fireAttackObject);

		IronSteel boss = RunPrefab<IronSteel>("IronSteel");
		Body(boss.gameObject, 0.35f, new[]
		{
			new AnimationEventSpec("attackready", 0.2f, "OnAngry"), new AnimationEventSpec("attackready", 1f, "OnAngryEnd"),
			new AnimationEventSpec("common", 1f, "OnComeOnEnd"),
			new AnimationEventSpec("attack", 0.1f, "OnAttackStart"), new AnimationEventSpec("attack", 0.4f, "OnAttack"),
			new AnimationEventSpec("attack", 0.6f, "OnAttackEffectEnd"), new AnimationEventSpec("attack", 0.8f, "OnAttackEnd"),
			new AnimationEventSpec("groundAttack", 0.5f, "OnGroundAttackSound"), new AnimationEventSpec("groundAttack", 0.5f, "OnGroundAttack"),
			new AnimationEventSpec("groundAttack", 1f, "OnGroundAttackEnd"),
			new AnimationEventSpec("gunAttack", 0.5f, "OnGunUp"),
			new AnimationEventSpec("death", 1.5f, "OnDownComplete"),
		});
		Set(boss, "m_HpBase", 5000f, "m_HpAdd", 2000f, "m_AttackBase", 60f, "m_AttackAdd", 15f,
			"m_bulletName", "boss_bullet", "m_attackMissileName", "boss_missile");
		Items<Transform>(boss, "m_wildMissileMuzzlePoints", 4);

		Shot<EnemyBullet>("enemy_bullet");
		Set(Shot<EnemyBullet>("boss_bullet"), "m_damage", 40f);
		Set(Shot<RocketMovement>("rocket"), "m_arcHeight", 0.8f);
		Set(Shot<RocketMovement>("grenade"), "m_speed", 2f, "m_arcHeight", 1f);
		Set(Shot<RocketMovement>("boss_missile"), "m_arcHeight", 1.5f, "m_damageRange", 0.5f, "m_damage", 100f);
		Set(Shot<BoomSoliderMovement>("boom_soldier"), "m_damageRange", 0.5f, "m_explosionName", "fx_bomb_smoke",
			"m_explosionSound", "effect_explosion_large_01");

		Set(RunPrefab<DeathEffect>("fx_mon_dead"), "m_itemNames", new[] { "Gold1" });
		RunPrefab<HitEffect>("fx_hit").gameObject.AddComponent<ParticleSystem>().Play();		// plays on awake
		foreach (string fx in new[] { "fx_smoke", "fx_bomb_smoke", "fx_boss_entrance", "crack" })
			RunPrefab<CFX_AutoDestructShuriken_war>(fx).OnlyDeactivate = true;
	}

	// The run scene's part: the spawner of the stage's enemies, and the boss the boss map brings.
	static void Enemies(GameManager game)
	{
		Add<EnemySpawner>("EnemySpawner");
		Field(game, "m_bossPrefabName").SetValue(game, "IronSteel");
	}

	// An enemy: its body (tag, capsule, rigidbody, animator with its clips' events) and its stats (hp, attack, attack delay,
	// attack range, view range, speed), a knock's throw, and what it drops.
	static T Enemy<T>(string name, float hp, float attack, float delay, float range, float view, float speed,
		AnimationEventSpec[] down, params AnimationEventSpec[] events) where T : EnemyBase
	{
		T enemy = RunPrefab<T>(name);
		Body(enemy.gameObject, 0.12f, down);
		enemy.GetComponent<Animator>().Events.AddRange(events);
		if (!(enemy is SoldierBoss)) Set(enemy, "m_throwSpeedXZ", 2f, "m_throwSpeedYConst", 1.5f, "m_gravity", 6f);
		return Set(enemy, "m_hpBase", hp, "m_hpAdd", hp / 5f, "m_attBase", attack, "m_attAdd", attack / 10f, "m_attackDelayTime", delay,
			"m_attackRange", range, "m_viewRange", view, "m_normalMoveSpeed", speed, "m_dropItemNames", Drops, "m_dropItemRates", DropRates);
	}

	static void Body(GameObject go, float radius, AnimationEventSpec[] events)
	{
		go.tag = "Enemy";
		CapsuleCollider body = go.AddComponent<CapsuleCollider>();
		body.radius = radius;
		body.height = radius * 4f;
		body.center = new Vector3(0f, radius * 2f, 0f);
		go.AddComponent<Rigidbody>();
		go.AddComponent<Animator>().Events.AddRange(events);
	}

	static T Shot<T>(string name) where T : Component
	{
		T shot = RunPrefab<T>(name);
		SphereCollider c = shot.gameObject.AddComponent<SphereCollider>();
		c.isTrigger = true;
		c.radius = 0.05f;
		shot.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		return shot;
	}

	// Inspector values (field, value, ...) of a component.
	static T Set<T>(T c, params object[] values) where T : Component
	{
		for (int i = 0; i < values.Length; i += 2) Field(c, (string)values[i]).SetValue(c, values[i + 1]);
		return c;
	}
}
