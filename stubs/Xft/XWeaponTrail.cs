// Stand-in for Xft's XWeaponTrail (a sword's trail mesh), written from the game's calls: the trail object shows while
// activated. DestoryMesh is the project's own addition to its copy of Xft; there is no mesh here to destroy.
using UnityEngine;

namespace Xft
{
	public class XWeaponTrail : MonoBehaviour
	{
		public void Activate() { gameObject.SetActive(true); }
		public void Deactivate() { gameObject.SetActive(false); }
		public void DestoryMesh() { }
	}
}
