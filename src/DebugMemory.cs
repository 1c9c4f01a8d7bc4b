/*
 * Shows the average frame rate over each one-second interval, with used heap and total system
 * memory, in a child TextUnit every frame.
 */
using UnityEngine;

public class DebugMemory : MonoBehaviour {

	/// <summary>
	/// 文字列更新
	/// </summary>
	TextUnit _memory_check_string;

    string _format = "";

    float _updateInterval = 1.0F;//とりたい間隔を代入
    float _accumulated = 0.0F;//FPSの合計
    float _timeUntilNextInterval = 0.0F;//次の表示が来るまでの時間を計測する
    int _numFrames = 0;//フレーム数

	// Use this for initialization
	void Start () {

        _timeUntilNextInterval = _updateInterval;
        _memory_check_string = GetComponentInChildren<TextUnit>();
    }
	
	// Update is called once per frame
	void Update () {


        //次の表示までの残り時間を減らす
        _timeUntilNextInterval -= Time.deltaTime;

        //このフレームのFPSを加算する
        _accumulated += Time.timeScale / Time.deltaTime;
        _numFrames++;
        float average = 0;

        //間隔になったら計算する（アップデートの度にはしない）
        if (_timeUntilNextInterval <= 0)
        {
            // Averages the per-frame rates. timeScale cancels the scaling of deltaTime: timeScale
            // 0.5 with a 1/60 s frame gives a deltaTime of 1/120, and 0.5 × 120 = 60.
            average = _accumulated / _numFrames;
            _format = string.Format("{0:F2}:FPS ", average);

            _timeUntilNextInterval = _updateInterval;
            _accumulated = 0.0F;
            _numFrames = 0;
        }


        // Integer division of the heap byte count by 1048576 gives whole megabytes, so under 1 MB
        // shows as 0.
        _memory_check_string._text = _format + " " + Profiler.usedHeapSize / 1048576 + " / " + SystemInfo.systemMemorySize + " MB" ;

	}
}
