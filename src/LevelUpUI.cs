/*
 * Shows a level-up panel with the HP and attack gains as "+N" labels, plays its particle effect,
 * and hides itself once the effect has finished.
 */
using UnityEngine;

public class LevelUpUI : MonoBehaviour
{
	//自定义变量
	[SerializeField] private ParticleSystem m_LevelupEffect;
	[SerializeField] private UILabel m_HPUpLabel;
	[SerializeField] private UILabel m_AttUpLable;

	//构造函数
	public LevelUpUI ()
	{
	}

	//自定义函数
	#region Public - Function
	public void ShowLevelUp(int hpUp, int attUp)
	{
		m_HPUpLabel.text = string.Format("+{0}", hpUp);
		m_AttUpLable.text = string.Format("+{0}", attUp);
		gameObject.SetActive(true);
		m_LevelupEffect.Play();
	}

	public void HideLevelUp()
	{
		if(m_LevelupEffect.isPlaying)
		{
			m_LevelupEffect.Stop();
		}
		gameObject.SetActive(false);
	}
	#endregion

	void Update()
	{
		// Update runs only while the panel is active, so this polls until the effect has no live
		// particles left and then deactivates the panel.
		if(m_LevelupEffect.IsAlive() == false)
		{
			HideLevelUp();
		}
	}
}
