/*
 * Whenever the Text content changes, LateUpdate resizes the RectTransform to the text's preferred
 * size and then positions it from target.
 */
using UnityEngine;
using UnityEngine.UI;

/**
 * テキストのOffsetを調整することでピクセル単位でデザインと一致させる
 */
[RequireComponent(typeof(UnityEngine.UI.Text))]
[RequireComponent(typeof(RectTransform))]
public class TextPixelPerfect : MonoBehaviour {
    public RectTransform target = null;
    private Text text;
    private RectTransform rect = null;
    private string tmpStr;

    private void Awake() {
        text = GetComponent<Text>();
        rect = text.rectTransform;
    }

    private void LateUpdate() {
        // テキストに変更があるなら位置を調整
        if (! string.Equals(tmpStr, text.text)) {
            tmpStr = text.text;
            Vector2 size = new Vector2(text.preferredWidth, text.preferredHeight);
            Vector2 curSize = rect.rect.size;

            // The size change is split by the pivot, so the pivot point stays fixed; for example,
            // width going from 100 to 140 with pivot x 0.5 gives offsetMin.x -20 and offsetMax.x
            // +20.
            Vector2 diff = size - curSize;

            rect.offsetMin -= new Vector2( diff.x * rect.pivot.x,  diff.y * rect.pivot.y );
            rect.offsetMax += new Vector2( diff.x * (1f - rect.pivot.x), diff.y * ( 1f - rect.pivot.y ) );

            // Target must be assigned; the text is placed at target's position shifted right by
            // half its preferred width.
            Vector2 pos = target.anchoredPosition;
            pos.x += text.preferredWidth * 0.5f;
            rect.anchoredPosition = pos;
        }
    }

    private void OnDestroy() {
        text = null;
        rect = null;
    }
}
