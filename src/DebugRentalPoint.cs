/*
 * Runs a small phase machine inside OnGUI. Phase 0 waits until a server version is known, then
 * posts an empty request to _url. Phase 1 polls until the response arrives and converts each day's
 * reward_list into object data. Phase 2 draws the point field, the day reward list and the
 * parameter boxes. Its go button posts every _constParam pair to the same _url and moves to phase
 * 3, which has no case, so only the label is drawn afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

// デバッグ用レンタルポイント設定クラス
public class DebugRentalPoint : DebugInputBase
{
	/// <summary>
	/// Index 0 carries the point value, mirrored from _tmp_num by Update. Index 1 receives the day
	/// key clicked in the reward list, so at least two entries are needed.
	/// </summary>
	[SerializeField]
	protected DebugConstParam[] _constParam;


	/// <summary>
	/// Kept as a field so that phase 1 can poll it on later frames.
	/// </summary>
	private HttpLoader _http_loader;
	// レンタルの報酬一覧
	private Dictionary<string, List<GameLib.ObjectData>> _rental_reward_data;

	// 現在のレンタル状態
	private int _debug_rental_phase = 0;

	// 数値
	private int _tmp_num;



	private GuiScaler _gui_scaler;
	[SerializeField]
	private string _labelText = string.Empty;
	[SerializeField]
	private int _labelLabelWidth = 400;

	[SerializeField]
	private string _url = string.Empty;


	private Vector2 scrollViewVector = Vector2.zero;



	private void Start()
	{
		_gui_scaler = new GuiScaler(Common.WINDOW_STANDARD_WIDTH, Common.WINDOW_STANDARD_HEIGHT, false);
	}


	private void Update()
	{
		// ボタンが書き換えられてたら更新
		if(_tmp_num != int.Parse(_constParam[0].param))
		{
			_constParam[0].param = _tmp_num.ToString();
		}
	}

	private void OnGUI()
	{
		Dictionary<string, object> dic = new Dictionary<string, object>();

		GUIStyle gs = new GUIStyle();
		gs.fontSize = (int)(40 * _gui_scaler.GetScaleRate());
		gs.normal.textColor = Color.white;


		int internal_x = _x;
		int internal_y = _y;


		// ラベル
		Rect rect = _gui_scaler.GetRect(internal_x, internal_y + 2, _labelLabelWidth, 90);
		GUI.Label(rect, _labelText, gs);




		Rect action_rect = _gui_scaler.GetRect(0,0,0,0);
		Rect action_rect2 = _gui_scaler.GetRect(0,0,0,0);
		Rect action_rect3 = _gui_scaler.GetRect(0,0,0,0);


		switch(_debug_rental_phase)
		{
		case 0:
			// サーバーバージョン情報が取得できたらリクエストをとばす
			if(HttpRequest2.ServerVersion != null)
			{

				_http_loader = new HttpLoader();	// ここで定義しないと連打すると死ぬ
				dic = new Dictionary<string, object>();
			
				_http_loader.Startup();
				Common.Log("DebugLeague _url = " + _url);
				_http_loader.AddRequest(GameDefine.HTTP_REQUEST_NAME_DEBUG, Common.GetWebServerURL(_url), dic, HttpRequest2.SIMPLE_MODE.NONE, true);
				_http_loader.StartRequest();
				// Moving to phase 1 right after starting ensures the fetch is sent only once.
				_debug_rental_phase = 1;
			}
			break;
		case 1:
			// Stays in phase 1, frame after frame, until every queued request has completed.
			if(_http_loader != null && _http_loader.IsCmpAll())
			{
				Dictionary<string, object> response_data = _http_loader.GetResponceData(GameDefine.HTTP_REQUEST_NAME_DEBUG);

				// The response nests ret_debug_rental_point_data, then reward, then one entry per
				// day whose reward_list string is converted into an object list.
				Dictionary<string, object> dic_tmp1 = (Dictionary<string, object>)response_data["ret_debug_rental_point_data"];
				Dictionary<string, object> dic_reward = dic_tmp1["reward"] as Dictionary<string, object>;

				_rental_reward_data = new Dictionary<string, List<GameLib.ObjectData>>();
				foreach (string i in dic_reward.Keys)
				{
					string _id = ((dic_reward[i] as Dictionary<string, object>))["reward_list"].ToString();
					_rental_reward_data.Add(i, GameLib.GameMgr.GetInstance().ConvertObjectDataList(_id, true));
				}

				_debug_rental_phase = 2;
			}
			break;
		case 2:

			// Unlike the label, these phase 2 positions are absolute and ignore _x and _y.
			GUI.Box(_gui_scaler.GetRect(10, 50, 205, 20), "現在のPt");

			// 現在のPt
			Rect rect_rental_point = _gui_scaler.GetRect(30, 80, 130, 50);
			gs = new GUIStyle();
			gs.fontSize = (int)(24 * _gui_scaler.GetScaleRate());
			gs.normal.textColor = Color.white;

			rect = _gui_scaler.GetRect(165, 100, 30, 30);
			GUI.Label(rect, "Pt", gs);

			gs = GUI.skin.textField;
			gs.fontSize = (int)(32 * _gui_scaler.GetScaleRate());
			gs.normal.textColor = Color.white;
			gs.alignment = TextAnchor.LowerRight;
			string query_object_num = ObretiaGUIText.TextField(rect_rental_point, _tmp_num.ToString(), 2, gs);
			// Text that cannot be parsed sets the point value to 0 and redraws the field.
			if (!int.TryParse(query_object_num, out _tmp_num))
			{
				_tmp_num = 0;
				ObretiaGUIText.TextField(rect_rental_point, _tmp_num.ToString(), 2, gs);
			}


			// 日替わり報酬
			// 現在の報酬
			GUI.Box(_gui_scaler.GetRect(255, 50, 400, 20), "現在の報酬");
			action_rect = _gui_scaler.GetRect(245, 70, 370, 440);
			// The content is 1000 high with rows 100 apart, so ten days fit.
			action_rect2 = _gui_scaler.GetRect(245, 0, 300, 1000);
			action_rect3 = _gui_scaler.GetRect(545, 70, 70, 1000);

			CreateRentalRewardScrollView(_rental_reward_data, action_rect, action_rect2, action_rect3, 245, 0, 300, 100);




			// レンタル報酬
			gs = new GUIStyle();
			gs.fontSize = (int)(24 * _gui_scaler.GetScaleRate());
			gs.normal.textColor = Color.white;
			gs.alignment = TextAnchor.MiddleCenter;

			// Shows each parameter as key:value in a box, with boxes 90 apart.
			for(int i=0 ; i<_constParam.Length ; i++)
			{
				GUI.Box(_gui_scaler.GetRect(900, 50 + (i * 90), 200, 90), _constParam[i].key + ":" + _constParam[i].param, gs);
			}


			// 報酬ボタン
			int button_width = 120;
			Rect button = _gui_scaler.GetRect(930, 410, button_width, 90);
			if(GUI.Button(button, "go"))
			{
				Common.Log2("btn press", 1);
				HttpLoader http_loader = new HttpLoader();	// ここで定義しないと連打すると死ぬ
				dic = new Dictionary<string, object>();
				// Each parameter key becomes a request field carrying its current text value.
				foreach(DebugConstParam p in _constParam)
				{
					dic[p.key] = p.param;
				}
				
				http_loader.Startup();
				http_loader.AddRequest(GameDefine.HTTP_REQUEST_NAME_DEBUG, Common.GetWebServerURL(_url), dic, HttpRequest2.SIMPLE_MODE.NONE, true);
				http_loader.StartRequest();
				_debug_rental_phase = 3;
			}



			break;
		}


	}

	/// <summary>
	/// Lists one button per day. A key of "0" is labelled "1日目:" followed by that day's first
	/// reward name, so each list needs at least one entry. A click writes the key into
	/// _constParam[1].
	/// </summary>
	public void CreateRentalRewardScrollView(Dictionary<string, List<GameLib.ObjectData>> a_rental_reward_list, Rect a_position, Rect a_view_rect, Rect a_bar_rect, int a_start_x, int a_start_y, int a_width, int a_height)
	{
		scrollViewVector = GUI.BeginScrollView (a_position, scrollViewVector, a_view_rect);

		int num = 0;
		foreach(string key in a_rental_reward_list.Keys)
		{
			Rect button = _gui_scaler.GetRect(a_start_x + 10, a_start_y + num * a_height, a_width, a_height);
			if(GUI.Button(button, ((int.Parse(key) + 1).ToString() + "日目:" + a_rental_reward_list[key][0]._object_name)))
			{
				_constParam[1].param = key.ToString();
			}

			num++;
		}

		GUI.EndScrollView();
		
	}
}
