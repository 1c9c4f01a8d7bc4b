/*
 * Loads every training menu master row from a local database file and serves them by menu id.
 * ReadData must run before GetData; ReleaseData drops the table, after which ReadData has to run
 * again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameLib.TrainingData;

namespace GameLib
{
	///<summary>
	/// トレーニングの適用しているパラメータと
	/// その上昇量や一覧に表示される色などを保持しているクラス
	///
	/// 使い方
	///   TrainingMenuParamHolder.GetInstance().ReadData();
	///   TrainingMenuParamHolder.GetInstance().GetData(a_menu_id);
	///   TrainingMenuParamHolder.GetInstance().ReleaseData();
	///</summary>
	public class TrainingMenuParamHolder : Singleton<TrainingMenuParamHolder>
	{
		public TrainingMenuParamHolder()
		{
		}

		/// <summary>
		/// 使用するものをロードする
		/// </summary>
		public void ReadData()
		{
			// A fresh table is built on each call, so rows from an earlier load do not carry over.
			_trainingMenuParamList = new Dictionary<int, TrainingMenuParam>();

			// マスターデータはローカルアセットとして配備
			int setCheckSum = 0;
			string path = Common.GetLocalInstallFilePath("db/training_menu_data_m.dat");
			Dictionary<string, System.Object> setTable = ObretiaFile.LoadLocalDBFile_toDicionary(path, "YOUR_LOCAL_DB_KEY", out setCheckSum);
			foreach (DictionaryEntry data in (IDictionary)setTable)
			{
				TrainingMenuParam setData = new TrainingMenuParam( data.Value as Dictionary<string, System.Object> );
				// The indexer assignment means a later row with the same menu id replaces an
				// earlier one instead of throwing.
				_trainingMenuParamList[setData._menu] = setData;
			}
		}

		/// <summary>
		/// ロードした物を破棄
		/// </summary>
		public void ReleaseData()
		{
			_trainingMenuParamList = null;
		}

		/// <summary>
		/// ゲットした
		/// </summary>
		public TrainingMenuParam GetData(int menuId)
		{
			// An id not present in the table throws KeyNotFoundException; callers must pass ids
			// that exist in the master data.
			return _trainingMenuParamList[menuId];
		}

		private Dictionary<int, TrainingMenuParam> _trainingMenuParamList;
	};
}
