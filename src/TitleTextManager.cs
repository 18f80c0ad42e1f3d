/*
 * Loads the Title scene's id and text table. Awake keeps the first instance (a later copy destroys
 * its own object), picks the Korean or English asset by system language, and Load decrypts and
 * parses it. Find returns an empty TextData (id 0, null text) when nothing matches or nothing is
 * loaded.
 */
using System.Text;
using UnityEngine;

// The Title scene's text table; read as TextManager reads its own.
public class TitleTextManager : MonoBehaviour {
    public struct TextData {
        public readonly int id;
        public readonly string text;
        public TextData(string[] csv) {
            id = int.Parse(csv[0]);
            text = csv[1];
        }
    }

    [SerializeField]
    private TextAsset m_TextCsv;
    [SerializeField]
    private TextAsset m_TextEnCsv;
    private static TitleTextManager instance = null;
    private TextData[] m_TextDatas;

    public static TitleTextManager Instance {
        get {
            return instance;
        }
    }

    private void OnDestroy() {
        // Only the registered instance clears the static, so a destroyed duplicate leaves it in
        // place.
        if (instance != null && instance == this) {
            instance = null;
        }
    }

    private void Awake() {
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        instance = this;

        if (Application.systemLanguage == SystemLanguage.Korean) {
            Load(m_TextCsv.text);
        }
        else {
            Load(m_TextEnCsv.text);
        }
    }

    void Load(string csv) {
        if (string.IsNullOrEmpty(csv)) {
            return;
        }
        string[][] parse = CsvParser2.Parse(GameData.Instance.AES_decrypt(csv));
        // Row 0 is a header, so row i fills slot i - 1: three parsed lines give two entries, and
        // an empty parse gives length 0.
        m_TextDatas = new TextData[System.Math.Max(parse.Length - 1, 0)];
        for (int i = 1; i < parse.Length; ++i) {
            m_TextDatas[i - 1] = new TextData(parse[i]);
        }
    }

    public TextData Find(System.Predicate<TextData> mat) {
        if (m_TextDatas != null) {
            return System.Array.Find(m_TextDatas, mat);
        }
        return default(TextData);
    }
}
