/*
 * Drives a Unity TextMesh and can add an outline by drawing four tinted copies of the text just
 * behind it. Start gathers up to four child TextMeshes as the outline copies, or creates four
 * hidden children if none exist. Update pushes the text and colour fields into the main mesh every
 * frame. When the edge flag is set, LateUpdate then copies the main mesh's settings into each copy
 * and places it. The SetText methods build the displayed string from wrapping, colour-marker and
 * digit-grouping rules.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(TextMesh))]
public class TextUnit : MonoBehaviour {
    [SerializeField] private int _sorting_order = 0;
    [SerializeField] private string _sorting_layer_name = "Default";
    [Multiline(4), SerializeField]
    public string _text = "";
    public bool _edge_flg = false;
    [SerializeField]
    private Color _color = Color.black;
    [SerializeField]
    private Color _color_edge = Color.white;

    public TransUnit2D _trans = null;
    private TextMesh _text_mesh = null;
    private TextMesh[] _text_mesh_edge = null;

    /// <summary>
    /// Outline offsets, one per copy, in units of 0.01 local space. For example, entry 0 becomes
    /// (-0.0075, -0.0075) in LateUpdate. Only as many copies as there are entries are ever used.
    /// </summary>
    static Vector3[] _font_positions = new Vector3[] {
      new Vector3(-0.75f, -0.75f, 0.0f),
      new Vector3(0.75f, -0.75f, 0.0f),
      new Vector3(0.75f, 0.75f, 0.0f),
      new Vector3(-0.75f, 0.75f, 0.0f),
    };

    /// <summary>
    /// Runs in the editor when inspector values change, so text, colour and sorting show up without
    /// entering play mode.
    /// </summary>
    void OnValidate()
    {
        var textmesh = this.GetComponent<TextMesh>();
        textmesh.text = this._text;
        textmesh.color = this._color;
        this.GetComponent<Renderer>().sortingLayerName = this._sorting_layer_name;
        this.GetComponent<Renderer>().sortingOrder = this._sorting_order;
    }

    // Use this for initialization
    void Start() {
        this.GetComponent<Renderer>().sortingLayerName = this._sorting_layer_name;
        this.GetComponent<Renderer>().sortingOrder = this._sorting_order;

        this._text_mesh = this.GetComponent<TextMesh>();
        this._text_mesh_edge = this.transform.GetComponentsInChildren<TextMesh>();
        // Takes only the first children, capped at the four offsets, and keeps those that carry a
        // TextMesh. The result replaces the array found just above.
        List<TextMesh> list = new List<TextMesh>();
        for (int idx = 0; (idx < transform.childCount) && (idx < _font_positions.Length); idx++) {
            var unit_mesh = transform.GetChild(idx).GetComponent<TextMesh>();
            if (unit_mesh != null) { list.Add(unit_mesh); }
        }
        this._text_mesh_edge = list.ToArray();

        if (_text_mesh_edge.Length == 0) {
            _text_mesh_edge = GenerateTextMeshes(this._text_mesh);
        }
        // _trans is assigned only when the component is added here. It starts at the current world
        // x/y, unit scale, no rotation and white.
        if (this.gameObject.GetComponent<TransUnit2D>() == null) {
            _trans = this.gameObject.AddComponent<TransUnit2D>();
            _trans.SetPos(this.transform.position.x, this.transform.position.y);
            _trans.SetScale(Vector2.one);
            _trans.SetRotate(Vector3.zero);
            _trans.SetColor(Color.white);
        }
        // Reading Renderer.material gives this renderer its own material instance, so the shader
        // change affects only this text.
        this.GetComponent<Renderer>().material.shader = Shader.Find("Custom/MyTextShader");

    }

    // Update is called once per frame
    void Update() {
        // Runs every frame, so writing the public _text field directly is enough to change what is
        // shown.
        this._text_mesh.text = this._text;
        this._text_mesh.color = this._color;
    }
    /// <summary>
    /// Runs after every Update, so the copies receive the text and font the main mesh got this
    /// frame.
    /// </summary>
    void LateUpdate() {

        if (!_edge_flg) {
            return; //エッジなし
        }


        for (int idx = 0; (idx < _font_positions.Length) && (idx < _text_mesh_edge.Length); idx++) {
            TextMesh unit_mesh = _text_mesh_edge[idx];
            // Each copy sorts one below the main text in the same layer, so it draws underneath.
            // Changes made through SetSortingLayer reach the copies here.
            unit_mesh.GetComponent<MeshRenderer>().sortingLayerName = this._sorting_layer_name;
            unit_mesh.GetComponent<MeshRenderer>().sortingOrder = this._sorting_order - 1;
            UpdateFont(_text_mesh, unit_mesh);
            unit_mesh.color = this._color_edge;
            // Example: offset (0.75, -0.75) becomes (0.0075, -0.0075). Then z is set to 0.001,
            // which places the copy slightly behind the main text.
            Vector3 pos = _font_positions[idx] * 0.01f;
            pos.z = 0.001f;
            unit_mesh.transform.localPosition = pos;
        }
    }



    //自身のレイヤーと指示されたテキストオブジェクトをセットで画面に出す
    public void SetSortingLayer(string name, int order) {
        this._sorting_layer_name = name;
        this._sorting_order = order;
        this.GetComponent<Renderer>().sortingLayerName = this._sorting_layer_name;
        this.GetComponent<Renderer>().sortingOrder = this._sorting_order;

    }
    public int GetSortingOrder() {
        return this._sorting_order;
    }
    //レイヤーオーダーを変更する
    public void SetSortingOrder(int order) {
        this._sorting_order = order;
        this.GetComponent<Renderer>().sortingOrder = this._sorting_order;

    }

    /// <summary>
    /// Sets only the main mesh. The outline copies pick up the font through UpdateFont while the
    /// edge flag is on.
    /// </summary>
    public void SetFont(Font a_font) {
        var text = this.GetComponent<TextMesh>();
        text.font = a_font;
    }

    public void SetColor(Color color) {
        var text = this.GetComponent<TextMesh>();
        this._color = color;
        text.color = _color;
    }
    //文字色と縁の色を指定する。


    public void SetColor(Color color, Color color_edge) {
        var text = this.GetComponent<TextMesh>();
        this._color = color;
        text.color = _color;
        this._color_edge = color_edge;
    }
    public void SetSize(int size) {
        var text = this.GetComponent<TextMesh>();
        text.fontSize = size;
    }
    /// <summary>
    /// With a_line &gt; 0, a newline goes before every a_line-th character. For example, "abcdefg"
    /// with 3 gives "abc\ndef\ng". Digit grouping runs after wrapping and applies only if the whole
    /// result parses as an int. For example, "1234567" becomes "1,234,567" when the culture's group
    /// separator is a comma.
    /// </summary>
    public void SetText(string a_text, int a_line = 0, bool a_digit = false) {
        string out_text = string.Empty;
        if (a_line > 0) {
            //文字列分割
            char[] text_chars = a_text.ToCharArray();
            for (int i = 0; i < text_chars.Length; i++) {
                if ((i != 0) && ((i % a_line) == 0)) {
                    //改行
                    out_text += "\n";
                }
                out_text += text_chars[i].ToString();
            }
        } else {
            //分割無し
            out_text = a_text;
        }
        //数値かどうか
        if (a_digit) {
            int value = 0;
            if (int.TryParse(out_text, out value)) {
                out_text = value.ToString("#,0");
            }
        }
        this._text = out_text;
        var text = this.GetComponent<TextMesh>();
        text.text = this._text;
    }


    /// <summary>
    /// Inline colour markers mapped to rich-text colour tags. "#COLOR#" is handled separately and
    /// closes a colour.
    /// </summary>
    static Dictionary<string, string> TEXT_COLOR = new Dictionary<string, string> {
     {"#RED#","<color=\"red\">"},
     {"#BLUE#","<color=\"blue\">"},
     {"#YELLOW#","<color=\"yellow\">"},
     {"#PINK#","<color=#ff73ae>"},
  };
    /// <summary>
    /// Null input becomes empty. If the text contains a full-width "＠", each one becomes a newline
    /// and a_line is ignored. Otherwise, with a_line &gt; 0, the parts from Message.SplitMessage
    /// are joined with a newline before every a_line-th part. Digit grouping then behaves as in
    /// SetText.
    /// </summary>
    public void SetText2(string a_text, int a_line = 0, bool a_digit = false) {
        string out_text = string.Empty;
        if (a_text != null) {
            foreach (KeyValuePair<string, string> d in TEXT_COLOR) {
                if (a_text.IndexOf(d.Key) != -1) {
                    a_text = a_text.Replace(d.Key, d.Value);
                }
            }
            if (a_text.IndexOf("#COLOR#") != -1) {
                a_text = a_text.Replace("#COLOR#", "</color>");
            }
        } else {
            a_text = string.Empty;
        }




        if (a_text.IndexOf("＠") == -1) {
            if (a_line > 0) {
                int count = a_line;
                string[] text_parts = Message.SplitMessage(a_text);
                out_text = string.Empty;
                for (int i = 0; i < text_parts.Length; i++) {
                    if ((i != 0) && ((i % count) == 0)) {
                        //改行
                        out_text += "\n";
                    }
                    out_text += text_parts[i];
                }
            } else {
                //分割無し
                out_text = a_text;
            }
        } else {
            out_text = a_text.Replace("＠", "\n");
        }


        //数値かどうか
        if (a_digit) {
            int value = 0;
            if (int.TryParse(out_text, out value)) {
                out_text = value.ToString("#,0");
            }
        }
        this._text = out_text;
        var text = this.GetComponent<TextMesh>();
        text.text = this._text;
    }

    public Color GetColor() {
        return _color;
    }
    public Color GetColorEdge() {
        return _color_edge;
    }



    /// <summary>
    /// Named "Ondestroy", so it runs from the component's "Destroy" context menu. It removes the
    /// outline objects and relies on Start having filled the array. DestroyImmediate lets it work
    /// in edit mode.
    /// </summary>
    [ContextMenu("Destroy")]
    void Ondestroy() {
        for (int idx = 0; idx < _text_mesh_edge.Length; idx++) {

            DestroyImmediate(_text_mesh_edge[idx].gameObject);
        }
    }
    /// <summary>
    /// Creates one child per offset under the base mesh, hidden from the hierarchy. Each child has
    /// unit scale, the base rotation and layer, a renderer sharing the base material, and the base
    /// font.
    /// </summary>
    protected static TextMesh[] GenerateTextMeshes(TextMesh baseTextMesh) {
        List<TextMesh> textMeshList = new List<TextMesh>();
        for (int p = 0; p < _font_positions.Length; p++) {

            GameObject tmPosObj = new GameObject(baseTextMesh.name + " copy font");
            tmPosObj.hideFlags = HideFlags.HideInHierarchy;
            tmPosObj.transform.parent = baseTextMesh.transform;
            tmPosObj.transform.localScale = new Vector3(1, 1, 1);
            tmPosObj.transform.localRotation = baseTextMesh.transform.localRotation;
            tmPosObj.transform.rotation = baseTextMesh.transform.rotation;
            tmPosObj.layer = baseTextMesh.gameObject.layer;

            MeshRenderer newRenderer = tmPosObj.AddComponent<MeshRenderer>();
            newRenderer.receiveShadows = false;

            TextMesh newText = tmPosObj.AddComponent<TextMesh>();
            newText.GetComponent<Renderer>().material = baseTextMesh.GetComponent<Renderer>().sharedMaterial;
            newText.font = baseTextMesh.font;
            textMeshList.Add(newText);
        }
        return textMeshList.ToArray();
    }

    /// <summary>
    /// Copies every layout-affecting setting, so each copy lines up exactly with the main text
    /// apart from the offset.
    /// </summary>
    protected static void UpdateFont(TextMesh baseTextMesh, TextMesh newTextMesh) {
        newTextMesh.font = baseTextMesh.font;
        newTextMesh.text = baseTextMesh.text;
        newTextMesh.text = baseTextMesh.text;
        newTextMesh.alignment = baseTextMesh.alignment;
        newTextMesh.anchor = baseTextMesh.anchor;
        newTextMesh.characterSize = baseTextMesh.characterSize;
        newTextMesh.font = baseTextMesh.font;
        newTextMesh.fontSize = baseTextMesh.fontSize;
        newTextMesh.fontStyle = baseTextMesh.fontStyle;
        newTextMesh.richText = baseTextMesh.richText;
        newTextMesh.tabSize = baseTextMesh.tabSize;
        newTextMesh.lineSpacing = baseTextMesh.lineSpacing;
        newTextMesh.offsetZ = baseTextMesh.offsetZ;
    }

    /// <summary>
    /// Fetches the TextMesh if it is still missing, so this works before Start has run.
    /// </summary>
    public void SetAlignment(TextAlignment a_alignment, TextAnchor a_anchor) {
        if (this._text_mesh == null) { this._text_mesh = this.GetComponent<TextMesh>(); }
        this._text_mesh.alignment = a_alignment;
        this._text_mesh.anchor = a_anchor;
    }
    /// <summary>
    /// Applies the layer name to every TextUnit found under the target and keeps each unit's own
    /// sorting order. By default GetComponentsInChildren skips inactive objects.
    /// </summary>
    public static void SetSortingLayer(GameObject a_obj_target, string a_layer_name) {
        //親以下の要素のTextUnit.SortingLayerを設定する。
        TextUnit[] array_text = a_obj_target.transform.GetComponentsInChildren<TextUnit>();
        foreach (TextUnit text_unit in array_text) {
            text_unit.SetSortingLayer(a_layer_name, text_unit.GetSortingOrder());
        }
    }

    public string GetSortingLayerName() {
        return this._sorting_layer_name;
    }
}
