/*
 * Turns a tutorial script, a JSON object of rows keyed "0", "1", ..., into step objects one at a
 * time. SetData parses the text and rewinds to row 0. Each GetNextTutorialPlane call takes the
 * next row, and ReadData builds a focus step or a normal step from its prefab, giving both the
 * shared navigation-balloon values. Numeric flags read zero as false and any other value as true.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

using LitJson;

public class TutorialDataReader {
	private enum DispPlaneType{
		FocusPlane = 1,
		NormalPlane = 2
	};
	private int _counter;
	private Dictionary<string, object> _dataList;

	public void SetData(string jsonStr) {
		JsonData lst_data = JsonMapper.ToObject(jsonStr);
		_dataList = Common.JsonData2DictionaryEx(lst_data);
		_counter = 0;
	}

	/// <summary>
	/// Returns null once the next key is missing, which ends the script. The counter advances
	/// before ReadData, so each row is read once.
	/// </summary>
	public GameObject GetNextTutorialPlane() {
		string key = _counter.ToString();
		if (_dataList.ContainsKey(key) == false) {
			return null;
		}
		Dictionary<string, object> tmpData = (Dictionary<string, object>)_dataList[_counter.ToString()];
		_counter++;
		
		return ReadData(tmpData);
	}

	private GameObject ReadData(Dictionary<string, object> oneLineData) {
		GameObject result = null;

		// 共通
		int dispType = (int)oneLineData["dispType"];
		// Parsing the text form accepts the flag whether the JSON held it as a number or as a
		// string.
		bool isNaviShow = ((int.Parse(oneLineData["isNaviShow"].ToString()) == 0)?false:true);
		Vector2 naviPos = new Vector2(0,0);
		bool isNaviRight = false;
		bool isLongMsgBack = false;
		string naviMsg = string.Empty;
		int navi_id = 0;
		// Navigation fields are read only when the balloon is shown; otherwise the defaults above
		// are passed on. isLongMsgBack and naviId may be absent.
		if (isNaviShow) {
			naviPos = stringToVector2(oneLineData["naviPos"].ToString());
			isNaviRight = ((int.Parse(oneLineData["isNaviRight"].ToString()) == 0)?false:true);
			if (oneLineData.ContainsKey("isLongMsgBack")) {
				isLongMsgBack = ((int.Parse(oneLineData["isLongMsgBack"].ToString()) == 0)?false:true);
			}
			naviMsg = (string)oneLineData["naviMsg"];
			if (oneLineData.ContainsKey("naviId")) {
				navi_id = (int)oneLineData["naviId"];
			}
		}

		// 独特
		if (dispType == (int)DispPlaneType.FocusPlane) {
			Vector2 focusPos = stringToVector2(oneLineData["focusPos"].ToString());
			Vector2 sizeWH = stringToVector2(oneLineData["sizeWH"].ToString());
			bool isCircle = ((int.Parse(oneLineData["isCircle"].ToString()) == 0)?false:true);
			bool isScreenTap = ((int.Parse(oneLineData["isScreenTap"].ToString()) == 0)?false:true);
			bool isShowArrow = ((int.Parse(oneLineData["isShowArrow"].ToString()) == 0)?false:true);
			int arrowType = 0;
			// arrowType is optional and stays 0 when missing.
			if (oneLineData.ContainsKey("arrowType")) {
				arrowType = (int)oneLineData["arrowType"];
			}
			result = Object.Instantiate(Resources.Load("Prefabs/Tutorial/TutorialFocus")) as GameObject;
			TutorialFocusPlane script = result.GetComponent<TutorialFocusPlane>();
			script.Setup(
				focusPos,
				sizeWH,
				isCircle,
				isScreenTap,
				isShowArrow,
				naviPos, // 赤矢印関係はここから共通
				isNaviShow,
				isNaviRight,
				isLongMsgBack,
				naviMsg,
				navi_id,
				arrowType
			);
		} else if (dispType == (int)DispPlaneType.NormalPlane) {
			bool isScreenTap = ((int.Parse(oneLineData["isScreenTap"].ToString()) == 0)?false:true);
			bool isDark = ((int.Parse(oneLineData["isDark"].ToString()) == 0)?false:true);
			int waitFrame = int.Parse(oneLineData["waitFrame"].ToString());

			result = Object.Instantiate(Resources.Load("Prefabs/Tutorial/TutorialNormalPlane")) as GameObject;
			TutorialNormalPlane script = result.GetComponent<TutorialNormalPlane>();
			script.Setup(
				isScreenTap,
				isDark,
				waitFrame,
				naviPos, // 赤矢印関係はここから共通
				isNaviShow,
				isNaviRight,
				isLongMsgBack,
				naviMsg,
				navi_id
			);
		}
		
		return result;
	}

	/// <summary>
	/// Expects "x,y", e.g. "120,-40" gives (120, -40); parsing uses the invariant culture's
	/// decimal separator.
	/// </summary>
	private Vector2 stringToVector2(string vector2Str) {
		string[] splitS = vector2Str.Split(",".ToCharArray());
		return new Vector2(float.Parse(splitS[0], CultureInfo.InvariantCulture), float.Parse(splitS[1], CultureInfo.InvariantCulture));
	}
}
