using UnityEngine;

public class FPS : MonoBehaviour {
	private const float INTERVAL = 0.5f;	//FPS算出インターバル
	
	private float oldTime;				//処理落ち時間
	private int frame;					//指定フレーム数
	private float frameRate;			//フレームレート
	
	// Use this for initialization
	void Start () {
		oldTime = Time.realtimeSinceStartup;		//現在の時間を求める
	}
	
	// Update is called once per frame
	void Update () {
		frame++;
		
		//指定時間たったら算出する
		float d = Time.realtimeSinceStartup - oldTime;
		// Example: 30 frames over 0.5 seconds shows FPS:60. Real time is used so timeScale does
		// not affect it.
		if(d >= INTERVAL){
			frameRate = frame / d;
			this.GetComponent<GUIText>().text = "FPS:" + frameRate.ToString();
			oldTime = Time.realtimeSinceStartup;
			frame = 0;
		}
	}
}
