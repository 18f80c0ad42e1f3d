/*
 * Shows the tutorial ruby reward with a sound, then fades the dialog's sprite from full to zero
 * alpha over m_DealyTime seconds and deactivates it.
 */
using UnityEngine;

public class TutorialRewardDialog : MonoBehaviour {
    public UILabel m_RubyLabel;


    public float m_DealyTime;

    public void ShowUI(int iRuby)
    {
		// Cancelling first stops an earlier fade from hiding a dialog that is shown again
		// mid-fade.
		LeanTween.cancel(this.gameObject);
        this.gameObject.SetActive(true);

        m_RubyLabel.text = iRuby.ToString();

        UISprite mySprite = this.GetComponent<UISprite>();

        mySprite.alpha = 1f;

		AudioManager.EffectAudioPlay("025470032 - Game Bonus Ascending Strum Effect", 0f);

        LeanTween.value(this.gameObject, (float a) => {
            mySprite.alpha = a;
        }, 1.0f, 0.0f, m_DealyTime).setOnComplete(() => {
            this.gameObject.SetActive(false);
        }).setIgnoreTimeScale(true);
    }
}
