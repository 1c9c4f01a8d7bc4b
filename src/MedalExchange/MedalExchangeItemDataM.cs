/*
 * Holds one campaign reward row and turns its encoded reward string into a GameLib.ObjectData.
 * SetData_fromMetaObj copies plain fields from the row, then decodes _item_data with
 * ObjectManager.DecodeObject and builds _item_obj_data by object type. GetDataMList reads the
 * local DB file and keeps rows that decoded to an object and fall within their own date range.
 * getIconSprite picks a character or item icon from the decoded object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using MedalExchange;

namespace MedalExchange {
	public class MedalExchangeItemDataM {
		public int _period_id;
		public int _exchange_item_id;
		public string _start_date;
		public string _end_date;
		public int _use_item_num;
        public string _message;     // 交換するときのメッセージ
		public string _item_data;
		public int	_lock_flg;
        /// <summary>
        /// Built only by SetData_fromMetaObj, never copied from the row. It stays null when the
        /// reward string is empty or decodes to an unhandled type.
        /// </summary>
        public GameLib.ObjectData _item_obj_data = null;


		//==============================
		public bool IsInPeriod(DateTime time) {
			DateTime start = TimeManager.String2DateTime2( _start_date );
			DateTime end = TimeManager.String2DateTime2( _end_date );
			return (start.CompareTo( time ) <= 0 && !(end.CompareTo( time ) < 0)) ? true : false;
		}

		//==============================
		public void SetData_fromMetaObj( IDictionary<string, object> meta_obj ) 
		{
            // The excluded member is not a plain row value, so it is skipped here and built below
            // from _item_data.
            Common.SetMemberValue_fromMetaObj( this, meta_obj, 
                new string[]{"_item_obj_data"} );

			if( _item_data != null && _item_data != string.Empty )
			{
				List<ObjectManager.ObjectData> object_datas = ObjectManager.DecodeObject(_item_data);
				// Only the first decoded object is used; any further objects in the string are
				// ignored.
				ObjectManager.ObjectData object_data = object_datas[0];

                if( object_data._type == ObjectManager.OBJECT_TYPE_CHARA )    // キャラ
                {
                    // For characters the decoded id packs several values. StdChara.CharaFormat
                    // splits it into chara_id, costume and pose, which fill the object's id,
                    // costume and pose fields.
                    Dictionary<string, int> format = StdChara.CharaFormat( (int)object_data._id );
                    _item_obj_data = new GameLib.ObjectData( object_data._type , format["chara_id"], null );
                    _item_obj_data._chara_costume = format["costume"];
                    _item_obj_data._chara_pose = format["pose"];
                    _item_obj_data._extra = object_data._extra;
                }
                else if( object_data._type == ObjectManager.OBJECT_TYPE_ITEM )   // アイテム
                {
                    _item_obj_data = new GameLib.ObjectData( object_data._type , (int)object_data._id, null );
                }
                else if( object_data._type == ObjectManager.OBJECT_TYPE_G )   // マテリアル
                {
                    _item_obj_data = new GameLib.ObjectData( object_data._type , 4, null );
                }
                // For any type other than 1, 2 or 3, _item_obj_data stays null here, so the
                // count is only set when it exists.
                if( _item_obj_data != null )
                    _item_obj_data._num = object_data._num;
			}
		}

        //==============================
        public  Sprite  getIconSprite()
        {
            // For every type other than character this reads _item_data._image_id, so the object
            // data must carry item data for those types.
            if( _item_obj_data._type == ObjectManager.OBJECT_TYPE_CHARA )
            {
                return SpriteManager.SetSprite_CharaIcon( _item_obj_data._id , _item_obj_data._chara_pose , _item_obj_data._chara_costume );
            }
            else
            {
                return SpriteManager.SetSprite( Resource.GetPath(Resource.Type.Item,Resource.Kind.Icon,_item_obj_data._item_data._image_id) , 0 );
            }
        }

		//==============================
		public static List<MedalExchangeItemDataM> GetDataMList( DateTime time ) {
			List<MedalExchangeItemDataM> datas = new List<MedalExchangeItemDataM>();

			int status;

			// Any exception ends loading without a message and returns the rows added so far.
			try{
                string path = Common.GetLocalInstallFilePath( "db/medal_exchange_item_data_m.dat" );
				if(!File.Exists(path)){
					return datas;
				}
				Dictionary<string,object> file_data = ObretiaFile.LoadLocalDBFile_toDicionary( path, "YOUR_DB_FILE_KEY", out status );
				if(status!=0){
					return datas;
				}
				foreach(KeyValuePair<string,object> value in file_data){
					MedalExchangeItemDataM data = new MedalExchangeItemDataM();
					data.SetData_fromMetaObj( value.Value as IDictionary<string, object> );

					// A row whose reward could not be built is left out; the rows after it still load.
					if(data._item_obj_data != null && data.IsInPeriod( time ))
					{
						datas.Add( data );
					}
				}
			}catch(Exception){
			}

			return datas;
		}
	}
}
