using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The user's score-attack (Mira / Arche event) records from the league replies
/// ("score_attak_user_data_i_cls" on select, "score_attack_user_data_i_cls" on result):
/// the event's total point and one record a division (stage).
/// </summary>
public class ScoreAttackUserDataICls
{
	private long _total_point;
	private Dictionary<int, ScoreAttackUserDataI> _data_list = new Dictionary<int, ScoreAttackUserDataI>();

	public void SetData_fromMetaObj( IDictionary<string, object> meta_obj )
	{
		Common.SetMemberValue_fromMetaObj( this, meta_obj );

		_data_list.Clear();
		if( meta_obj.ContainsKey( "score_attack_user_data_i_ary" ) ) {
			foreach( KeyValuePair<string, object> data in (IDictionary<string, object>)meta_obj[ "score_attack_user_data_i_ary" ] ) {
				ScoreAttackUserDataI tmp_data = new ScoreAttackUserDataI();
				Common.SetMemberValue_fromMetaObj( tmp_data, data.Value );
				_data_list[ tmp_data._stage ] = tmp_data;
			}
		}
	}

	// ステージ(ディビジョン)別の記録. 記録が無ければ null.
	public ScoreAttackUserDataI GetScoreAttackUserDataI( int stage )
	{
		ScoreAttackUserDataI data;
		_data_list.TryGetValue( stage, out data );
		return data;
	}

	// イベント共通の合計ポイント.
	public long GetTotalPoint()
	{
		return _total_point;
	}
}

/// <summary>
/// One division's score-attack record: best score, points summed there, and whether the last match set the best.
/// </summary>
public class ScoreAttackUserDataI
{
	public int _stage;
	private long _max_point;
	private long _total_point;
	private int _best_record_flg;

	public long GetMaxPoint()
	{
		return _max_point;
	}

	public long GetTotalPoint()
	{
		return _total_point;
	}

	public bool IsBestRecord()
	{
		return _best_record_flg == 1;
	}
}
