/*
 * Holds id/text rows in a single scene-wide instance, loaded once in Awake from one of two
 * serialized CSV assets: the first when the system language is Korean, the second otherwise. The
 * asset text is passed through GameData's AES_decrypt, turned into UTF-8 bytes and parsed by
 * CsvParser2. The first parsed row is skipped and each later row becomes a TextData. The Length,
 * indexer and Find methods all check m_isLoaded and return empty results until a load has
 * succeeded.
 */
using System.Text;
using UnityEngine;

public class TextManager : MonoBehaviour {
    public struct TextData {
        public readonly int id;
        public readonly string text;
        /// <summary>
        /// Column 0 must parse as an integer or int.Parse throws, and the row needs at least two
        /// columns; any further columns are ignored.
        /// </summary>
        public TextData(string[] csv) {
            id = int.Parse(csv[0]);
            text = csv[1];
        }
    }

    [SerializeField]
    private TextAsset m_TextCsv;
    [SerializeField]
    private TextAsset m_TextEnCsv;  // 海外用
    private static TextManager instance = null;
    private TextData[] m_TextDatas;

    private bool m_isLoaded = false;

    public static TextManager Instance {
        get {
            return instance;
        }
    }

    private void OnDestroy() {
        Debug.Log("TextManager OnDestroy");
        if (instance != null && instance == this) {
            instance = null;
        }
    }

    private void Awake() {
        // A later instance destroys its whole GameObject and returns before loading, so only the
        // first instance ever loads data.
        if (instance != null) {
            Destroy(gameObject);
            return;
        }
        instance = this;

        m_isLoaded = false;

        if (Application.systemLanguage == SystemLanguage.Korean) {
            Load(m_TextCsv.text);
        }
        else {
            Load(m_TextEnCsv.text);
        }
    }

    // Use this for initialization
    private void Start() {
    }

    void Load(string csv) {
        if (string.IsNullOrEmpty(csv)) {
            return;
        }
        // The decrypted string is encoded to UTF-8 here and decoded again by the byte overload
        // before parsing.
        csv = GameData.Instance.AES_decrypt(csv);
        Load(Encoding.UTF8.GetBytes(csv));
    }

    void Load(byte[] csv) {
        if (csv == null || csv.Length == 0) {
            return;
        }

        m_TextDatas = null;

        string[][] parse = CsvParser2.Parse(Encoding.UTF8.GetString(csv));
        // Row 0 is treated as a header, so 4 parsed rows give 3 TextData at indices 0 to 2; a
        // header-only result leaves m_TextDatas null and m_isLoaded false.
        if (parse.Length - 1 > 0) {
            m_TextDatas = new TextData[parse.Length - 1];
            for (int i = 1; i < parse.Length; ++i) {
                TextData data = new TextData(parse[i]);
                m_TextDatas[i - 1] = data;
            }
            m_isLoaded = true;
        }
        else {
            m_isLoaded = false;
        }
    }

    public int Length {
        get {
            return m_isLoaded ? m_TextDatas.Length : 0;
        }
    }
    public TextData this[int i] {
        get {
            // An index at or past Length returns default(TextData), with id 0 and text null.
            if (m_isLoaded && m_TextDatas.Length > i) {
                return m_TextDatas[i];
            }

            return default(TextData);
        }
    }
    public TextData Find(System.Predicate<TextData> mat) {
        if (m_isLoaded) {
            return System.Array.Find(m_TextDatas, mat);
        }

        return default(TextData);
    }
    public TextData[] FindAll(System.Predicate<TextData> mat) {
        if (m_isLoaded) {
            return System.Array.FindAll(m_TextDatas, mat);
        }

        // FindAll returns null rather than an empty array when nothing is loaded, so callers must
        // check for null.
        return null;
    }
    public int FindIndex(System.Predicate<TextData> mat) {
        if (m_isLoaded) {
            return System.Array.FindIndex(m_TextDatas, mat);
        }

        return -1;
    }
}
