using UnityEngine;

// ナビの顔周りの制御

public class NaviFace : MonoBehaviour {
  [SerializeField]
  private SpriteRenderer _renderer_face; // 顔
	
  // ================================ //
  public Message _msg; // 保存してるメッセージ

  // ================================ //
  void Awake () {
  }
	
  // Use this for initialization
  void Start () {
  }
	
  // Update is called once per frame
  void Update () {
  }

  /// <summary>
  /// Both overloads replace the face sprite with whatever SpriteManager returns for the given path
  /// or paths.
  /// </summary>
  public void SetSprite(string a_path) {
    _renderer_face.sprite = SpriteManager.SetSprite(a_path);
  }

  public void SetSprite(string[] a_path) {
    _renderer_face.sprite = SpriteManager.SetSprite(a_path);
  }
}
