/*
 * Debug row for previewing sound effects. The typed number is formatted into a four-digit name
 * like se_0012. A coroutine then loads that effect, plays it, waits until it finishes and unloads
 * it again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DebugInputSETest : DebugInputBase {

	[SerializeField]
	protected DebugConstParam[] _constParam;

	private GuiScaler _gui_scaler;
	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 250;
	[SerializeField]
	private int _inputWidth = 200;

	private string _inputText = string.Empty;

	private HttpLoader _http_loader = new HttpLoader();
	void Start ()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT);
		// Defaults to 1, which names se_0001.
		_inputText = "1";

	}
	
	// Update is called once per frame
	void Update ()
	{
	}

    private void OnGUI()
    {
    	GUIStyle style = new GUIStyle();
    	style.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
    	style.normal.textColor = Color.white;


		int x = _x;


		int y = _y ;
    	
    	//ラベル短形
    	Rect rect = _gui_scaler.GetRect(x, y+2, _labelLabelWidth, 90);
    	GUI.Label(rect, _labelText, style);

		{
			Rect inputrect =   _gui_scaler.GetRect(x+50, y+50, _inputWidth, 60);
			style = GUI.skin.textField;
			style.fontSize = (int)(32 * _gui_scaler.GetScaleRate());
			
			_inputText = ObretiaGUIText.TextField (inputrect ,_inputText, 10 , style);
		}

		x += _labelLabelWidth;
	
    	int buttonwidth = 120;

    	Rect buttonrect = _gui_scaler.GetRect(x+30,  _y,buttonwidth,120);
    	if (GUI.Button(buttonrect, "go"))
    	{

			//数を所望の4桁に合わせる
		    if(string.IsNullOrEmpty(_inputText) == false)
		    {
		    	int editingIndex;
		    	// Non-numeric text such as "abc" fails TryParse, and the press then does nothing
		    	// and logs nothing.
		    	if(int.TryParse(_inputText , out editingIndex))
		    	{
					// Zero-padded to four digits: 7 gives se_0007, 12345 gives se_12345, and -5
					// gives se_-0005.
					string seName = string.Format("se_{0:D4}",editingIndex);
					StartCoroutine(PlaySE(seName));

				}
			}
			else
			{
				Common.Log2("need to input text!!!!",1);
			}
			
    	}
    }

    IEnumerator PlaySE(string seName)
    {
    
    	yield return null;
    
    	AudioManager.LoadSe(seName);
    	// Polls the AudioManager instance each frame until it reports loading finished, and only
    	// then plays.
    	while (SingletonMonoBehaviour2<AudioManager>.GetInstance().IsLoadingEnd() == false) { yield return null; }

    	AudioManager.PlaySe(seName,null,false,null);
    
    	while(AudioManager.IsPlaySe(seName) == true)
    	{
    	    yield return null;
    	}
    
    	// se_0001 and se_0002 stay loaded after playing; every other effect is unloaded once it
    	// stops.
    	if(seName!="se_0001" && seName!="se_0002")
    	{
    		AudioManager.UnloadSe(seName);
    	}
    }



}
