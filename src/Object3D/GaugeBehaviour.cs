/*
 * Draws a bar gauge from a sprite by building a textured unit quad at runtime and rescaling it.
 * Start sizes the quad from the sprite's pixel rect, while SetVal and SetMax raise a flag that
 * makes Update call setGage. setGage shrinks the quad from the left, keeping its right edge fixed
 * as the value rises.
 */
using UnityEngine;

namespace Object3D {
  public class GaugeBehaviour : MonoBehaviour {
    // ゲージのテクスチャ
    [SerializeField]
    private Sprite _bar;
    
    // 平面オブジェクトを保持する
    private GameObject _3dPlane;
    
    // バーの長さ
    private float _gageW;
    
    // バーの高さ
    private float _gageH;

    // 値がセットされているかどうか
    private bool _isUpdate;

    // 現在の値.
    private int _val = 10;

    // 最大値.
    private int _maxVal = 10;
    
    // Use this for initialization
    void Start() {
      var texture = _bar.texture;
      Rect rect = _bar.rect;

      CreatePlane();

      // バーのスケールを求める
      _gageW = rect.width / 100.0f;
      // Pixel size over 100 gives the quad's size, e.g. a 200 by 20 rect gives 2 by 0.2.
      _gageH = rect.height / 100.0f;
      
      _3dPlane.transform.localScale = new Vector3(_gageW, _gageH, 1.0f);

      MeshRenderer render = _3dPlane.GetComponent<MeshRenderer>();

      render.material.mainTexture = texture;

      // データのセット
      _isUpdate = true;
    }

    // 現在地のセット.
    public void SetVal(int val) {
      _val = val;
      _isUpdate = true;
    }

    // 最大値のセット.
    public void SetMax(int maxVal) {
      _maxVal = maxVal;
      _isUpdate = true;
    }
    
    private void setGage () {

      // With width 2, val 3 and max 10, per is 0.3, width 1.4 and x 0.3, so the quad spans -0.4 to
      // 1.0; a max of 0 makes per infinite or NaN.
      float per = _val / (float)_maxVal;

      Vector3 pos = _3dPlane.transform.localPosition;
      pos.x = _gageW / 2.0f - _gageW*(1.0f - per) / 2;
      _3dPlane.transform.localPosition = pos;
 
      _3dPlane.transform.localScale = new Vector3(_gageW * (1.0f - per), _gageH, 1.0f);

    }
    
    // 平面オブジェクトを生成する
    private void CreatePlane () {
      _3dPlane = new GameObject("plane");

      _3dPlane.transform.SetParent(this.gameObject.transform, false);
      
      // レンダラの追加
      MeshRenderer render = _3dPlane.AddComponent<MeshRenderer>();
      render.material = new Material(Shader.Find("Custom/ZWriteOnly"));
      
      // メッシュフィルタの追加
      MeshFilter filter = _3dPlane.AddComponent<MeshFilter>();
      filter.mesh = new Mesh();
      
      Mesh mesh = filter.sharedMesh;
      // A unit square centered on the origin, so localScale equals its size and localPosition is
      // its center.
      mesh.vertices = new Vector3[] {
          new Vector3(-0.5f, 0.5f, 0.0f),
          new Vector3( 0.5f, 0.5f, 0.0f),
          new Vector3( 0.5f,-0.5f, 0.0f),
          new Vector3(-0.5f,-0.5f, 0.0f)
      };
      mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0 };
      mesh.uv = new Vector2[] {
          new Vector2 (0, 1),
          new Vector2 (1, 1),
          new Vector2 (1, 0),
          new Vector2 (0, 0)
      };
      mesh.RecalculateNormals();
      mesh.RecalculateBounds();
      mesh.Optimize();
    }

    /// <summary>
    /// Returns the smallest power of two not below a, e.g. 100 gives 128 and 1 or less gives 1;
    /// above 2^30 the shift passes through int.MinValue to 0, which is returned.
    /// </summary>
    private int getOverNThPowerValue (int a) {
      int ret = 1;
      while(a > ret) {
        ret = ret << 1;
        
        // 4Byte変数なのでオーバーフロー対応
        if(ret == 0) 
          break;
      }
      
      return ret;
    }
    
    // Update is called once per frame
    void Update() {
      // The flag is never cleared, so once Start has run the gauge is recomputed every frame.
      if (_isUpdate) {
        setGage();
      }
    }
  }
}
