// Stand-in for PathologicalGames' PoolManager SpawnPool, written from the game's calls: it spawns the prefabs of the
// start program's prefab list by name under itself (an instance is named as its prefab), keeps despawned instances
// (inactive) for the next spawn of their prefab, and sends OnSpawned as the pool does. The list (Count, indexer) is what
// is spawned now.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
	public sealed class SpawnPool : MonoBehaviour
	{
		readonly List<Transform> spawned = new List<Transform>();
		readonly List<Transform> despawned = new List<Transform>();

		public int Count { get { return spawned.Count; } }
		public Transform this[int index] { get { return spawned[index]; } }

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			Transform inst = Spawn(prefabName, pos, rot);
			if (inst != null) inst.SetParent(parent);
			return inst;
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			Transform inst = despawned.FirstOrDefault(t => t != null && t.name == prefabName);
			if (inst != null)
			{
				despawned.Remove(inst);
				inst.position = pos;
				inst.rotation = rot;
				inst.gameObject.SetActive(true);
			}
			else
			{
				GameObject prefab = Host.Prefab(prefabName);
				if (prefab == null) { Debug.LogError("SpawnPool " + name + ": no prefab named '" + prefabName + "'"); return null; }
				inst = Instantiate(prefab, pos, rot).transform;
				inst.name = prefabName;
				inst.SetParent(transform);
			}
			spawned.Add(inst);
			inst.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform inst)
		{
			if (!spawned.Remove(inst)) { Debug.LogWarning("SpawnPool " + name + ": " + inst.name + " was not spawned by this pool"); return; }
			despawned.Add(inst);
			inst.gameObject.SetActive(false);
		}

		public void DespawnAll()
		{
			foreach (Transform t in spawned.ToList()) Despawn(t);
		}
	}
}
