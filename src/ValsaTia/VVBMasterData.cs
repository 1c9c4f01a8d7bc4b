/*
 * Holds the master data for one board, parsed from a string-keyed dictionary, and converts between
 * a board key and an eight-digit board id string. The constructor throws if a required key is
 * missing or a value does not parse as an integer. Only lecture and special_item_id_2 may be
 * absent.
 */
using System.Collections.Generic;
using UnityEngine;

using GameLib;
using System;

namespace ValsaTia{
	/// <summary>
	/// びびばく盤面単位のマスターデータ
	/// </summary>
	internal class VVBMasterData{

		const int GENERAL_SPECIAL_ITEM_ID = 23;

		public readonly string _title;
		public readonly string _lecture;

		public readonly int _charaId;
		public readonly int _boardNumber;
		public readonly int _pose;
		public readonly int _costume;
		public readonly bool _isLimit;
		public readonly DateTime _endTime;
		public readonly DateTime _endDrawListTime;
		public readonly DateTime _startTime;

		public readonly int _specialItemId;
		public readonly int _specialItemId_2;

		public readonly int _bgId;

		public enum BOARD_TYPE{

			CHARA = 0,
			EVENT = 1,
		}
		//盤面の種類 exd ：特別編 
		public readonly BOARD_TYPE _boardType;

		public readonly int _pointId;


		public VVBMasterData(Dictionary<string,object> data) {

			// キャラクターID
			_charaId = int.Parse(data["chara_id"].ToString());

			// 盤面ナンバー
			_boardNumber = int.Parse(data["board_number"].ToString());

			_pose = int.Parse(data["pose"].ToString());
			_costume = int.Parse(data["costume"].ToString());

			// タイトル
			this._title = data["title"].ToString();


			// レクチャー
			if (data.ContainsKey("lecture")) {
				// Without the key, _lecture stays null.
				this._lecture = data["lecture"].ToString();
			} 

			// スタート時間
			this._startTime = TimeManager.String2DateTime2(
				data["start_date"].ToString()
			);

			// エンド時間
			this._endTime = TimeManager.String2DateTime2(
				data["end_date"].ToString()
			);


			// リスト利用可能エンド時間
			this._endDrawListTime = TimeManager.String2DateTime2(
				data["end_draw_list_date"].ToString()
			);

			this._isLimit = true;
			// A board whose end time falls after the year checked here counts as unlimited.
			if (this._endTime.Year > 2030) {
				this._isLimit = false;
			}



			// 必要アイテム
			this._specialItemId = int.Parse(data["special_item_id"].ToString());
			// The second required item falls back to the shared id unless the data names its own.
			this._specialItemId_2 = GENERAL_SPECIAL_ITEM_ID;
			if (data.ContainsKey("special_item_id_2")) {
				this._specialItemId_2 = int.Parse(data["special_item_id_2"].ToString());
			} 

			// 豪華版パネル用数字(5桁)
			this._bgId = int.Parse(data["bg_id"].ToString());

			// 種類
			this._boardType = (VVBMasterData.BOARD_TYPE)int.Parse(data["board_type"].ToString());

			// ポイントID
			this._pointId = int.Parse(data["point_id"].ToString());

		}

		public static VVBMasterData.BoardDataKey BoardIdToBoardDataKey(string BoardId) {
		
			// The id is fixed-width: "00120301" gives character 12, board 3 and type 1, which is
			// EVENT.
			VVBMasterData.BoardDataKey boardDataKey;
			// id[4桁]+number[2桁]+type[2桁]
			boardDataKey._charaId     = int.Parse(BoardId.Substring(0,4)); 
			boardDataKey._boardNumber = int.Parse(BoardId.Substring(4,2)); 
			boardDataKey._boardType   = (VVBMasterData.BOARD_TYPE)int.Parse(BoardId.Substring(6,2)); 
			
			return boardDataKey;
		}

		/// <summary>
		/// 盤面JD文字列
		/// </summary>
		public static string BoardDataKeyToBoardId(VVBMasterData.BoardDataKey boardDataKey) {
		
			return BoardDataKeyToBoardId(boardDataKey._charaId, boardDataKey._boardNumber,boardDataKey._boardType);
		}

		public static string BoardDataKeyToBoardId(int charaId, int boardId, VVBMasterData.BOARD_TYPE boardType) {

			// D4 and D2 pad with zeros, e.g. character 12, board 3 and CHARA give "00120300",
			// which BoardIdToBoardDataKey turns back into the same key.
			string id = string.Format(
				"{0:D4}{1:D2}{2:D2}",
				charaId,
				boardId,
				(int)boardType
			);

			return id;
		}

		public static int GetEventCharaId(int a_event_id) {
			// Keeps the last four digits of the event id and adds 90000, e.g. event 20005 gives
			// 90005.
			return 90000 + (a_event_id % 10000);
		}


		public struct BoardDataKey {

		
			public int _charaId;
			public int _boardNumber;
			public VVBMasterData.BOARD_TYPE _boardType;

		
		}


	}
}
