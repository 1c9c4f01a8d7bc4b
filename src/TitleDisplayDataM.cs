/*
 * Master record for a title display entry, filled from a meta dictionary through
 * Common.SetMemberValue_fromMetaObj. Start and end times are stored as strings and parsed again on
 * every time query.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;




/// <summary>
///  <para>Master data of Title display info.</para>
/// </summary>
public class TitleDisplayDataM
{
	private int _id;
    private string _name;
    private string _version;
    private string _start_time;
    private string _end_time;

	/// <summary>名前を取得する</summary>
	public string GetName() { return _name; }

	public string GetVersion() { return _version; }


	/// <summary>指定時刻が期間内であれば真、そうでなければ偽</summary>
	public bool IsPeriod( DateTime time )
	{
		DateTime start_time = TimeManager.String2DateTime2( _start_time );
		DateTime end_time = TimeManager.String2DateTime2( _end_time );

		// Both ends are inclusive: a time equal to the start or to the end counts as inside the
		// period.
		return( start_time.CompareTo( time ) <= 0 && end_time.CompareTo( time ) >= 0 );
	}

	public bool IsStarted( DateTime time )
	{
		// Checks only the start, so it stays true after the end time has passed.
		return( TimeManager.String2DateTime2( _start_time ).CompareTo( time ) <= 0 );
	}

	public DateTime GetEndTime()
	{
		return( TimeManager.String2DateTime2( _end_time ) );
	}

	/// <summary>マスターデータを設定する（metaより）</summary>
	public void SetData_fromMetaObj( IDictionary<string,System.Object> meta_obj )
	{
		Common.SetMemberValue_fromMetaObj( this, meta_obj );
	}
}
