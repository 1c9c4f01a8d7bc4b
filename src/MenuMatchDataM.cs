/*
 * Holds one menu banner record from the local master database. Its start and end times are strings
 * that each check parses on every call. GetDataMList reads all records from a local database file
 * and fills each one through Common.SetMemberValue_fromMetaObj.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// アプリのメニュー画面の中央左端のバナーデータ
/// </summary>
public class MenuMatchDataM
{
  public const int Position_TopLeft = 1;
  public const int Position_TopRight = 2;
  public const int Position_BottomLeft = 3;
  public const int Position_BottomRight = 4;

  public int _id;
  public int _position_id;
  public int _event_id;
  public string _img_path;
  public string _text_title;
  public string _text_detail;

  public string _start_time;
  public string _end_time;


  /// <summary>
  /// 特定の時間を渡して、期間内かどうか
  /// </summary>
  public bool IsInPeriod( DateTime time ){
    DateTime start_time = TimeManager.String2DateTime2( _start_time );
    DateTime end_time = TimeManager.String2DateTime2( _end_time );

    // Both bounds are inclusive: a time equal to the start or to the end counts as in period. This
    // matches IsStart being true at the start and IsEnd being true only after the end.
    bool is_start = ( start_time.CompareTo( time ) <= 0 );
    bool is_end = !( end_time.CompareTo( time ) < 0 );
    return ( is_start && is_end );
  }

  /// <summary>
  /// 特定の時間を渡して開始時間を過ぎたかどうか
  /// </summary>
  public bool IsStart( DateTime time ){
    DateTime start_time = TimeManager.String2DateTime2( _start_time );
    return ( start_time.CompareTo( time ) <= 0 );
  }

  /// <summary>
  /// 特定の時間を渡して終了時間を過ぎたかどうか
  /// </summary>
  public bool IsEnd( DateTime time ){
    DateTime end_time = TimeManager.String2DateTime2( _end_time );
    return ( end_time.CompareTo( time ) < 0 );
  }

  public void SetData_fromMetaObj(IDictionary<string, object> meta_obj)
  {
    Common.SetMemberValue_fromMetaObj( this, meta_obj, new string[0] );
  }

  public static List<MenuMatchDataM> GetDataMList(){
    List<MenuMatchDataM> lst = new List<MenuMatchDataM>();

    int ret = 0;
    try{
      string filepath = Common.GetLocalInstallFilePath( "db/menu_match_data_m.dat" );
      // A missing file, a nonzero load result or any exception all return the list as built so
      // far. That list is empty unless the exception occurs partway through the records.
      if( !System.IO.File.Exists( filepath ) ) return lst;
      
      Dictionary<string, object> j_obj = ObretiaFile.LoadLocalDBFile_toDicionary( filepath, "YOUR_DB_PASSWORD", out ret );
      if( ret != 0 ) return lst;

      IDictionary<string, object> merged_data = j_obj;

      // Each top-level value is taken as one record's member dictionary, and its key is not used.
      foreach(KeyValuePair<string, object> kvp in merged_data){
        MenuMatchDataM dataM = new MenuMatchDataM();
        dataM.SetData_fromMetaObj( kvp.Value as IDictionary<string, object> );     // convert to Dictionary
        lst.Add( dataM );
      }

    }catch( Exception ){
    }
    return lst;
  }
}
