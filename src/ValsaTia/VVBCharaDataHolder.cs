/*
 * Stores board server data per character and board number in a two-level dictionary that is filled
 * through SetData and read through GetData.
 */
using System.Collections.Generic;


namespace ValsaTia {
	/// <summary>
	/// キャラクターごとにデータを
	/// </summary>
	public class VVBCharaDataHolder {

		private Dictionary<int, Dictionary<int, ValsaTiaManager.BoardServerData>> 		_flagData = new Dictionary<int, Dictionary<int, ValsaTiaManager.BoardServerData>>();
		private Dictionary<int, Dictionary<int, Dictionary<int, int>>> _chargeData = new Dictionary<int, Dictionary<int, Dictionary<int, int>>>();



		/// <summary>
		/// Creates the inner dictionary for a new character; a second call with the same pair
		/// replaces the earlier data.
		/// </summary>
		internal void SetData(int charaId , int boardNumber ,ValsaTiaManager.BoardServerData boardData ) {
			if (!this._flagData.ContainsKey(charaId)) {
				this._flagData[charaId] = new Dictionary<int, ValsaTiaManager.BoardServerData>();
			}
			this._flagData[charaId][boardNumber] = boardData;
		}

		/// <summary>
		/// Returns null when either the character or the board number has no entry, so callers must
		/// handle a missing board.
		/// </summary>
		internal ValsaTiaManager.BoardServerData GetData(int charaId, int boardNumber) {

			if (!_flagData.ContainsKey(charaId)) {
				return null;
			}

			if (!_flagData[charaId].ContainsKey(boardNumber)) {
				return null;
			}

			return _flagData[charaId][boardNumber];
		}




	}
}
