/*
 * Wraps one object entry, such as a character or an item, with its type code, ID, count, display
 * name and gacha extras. InitMetaData chooses the master data by type. Character types get a
 * CharaMasterData; the item, G and VC types get an ItemData. Either is built from the supplied
 * dictionary, or fetched by ID from GameMgr or ItemManager when none is given. Clone makes a copy
 * that builds new master-data objects instead of sharing them.
 */
using System.Collections.Generic;
using System;
using GameLib;


namespace GameLib
{
    /** 
     * Chara, Item データ
     */
    public class ObjectData : ICloneable
    {
        // オブジェクトの種類 (_type の値, ObjectManager.OBJ_TYPE と同じ番号)
        public enum ObjectType
        {
            OMAKE_COSTUME = 9,
        }

        public int _type;
        public int _id;
        /// <summary>
        /// -1 remains until a caller sets a count; InitMetaData never sets it.
        /// </summary>
        public long _num = -1;
        public string _object_name;
        public string _object_unit;
        public int _extra = -1;


        //ガチャ用
        public long _probability;
        public int _chara_pose;
        public int _chara_costume;

        // キャラデータ
        public CharaMasterData _chara_data;

        // アイテムデータ
        public ItemManager.ItemData _item_data;


        public ObjectData(int a_type, int a_id, object a_data)
        {
            InitMetaData(a_type, a_id, a_data);
        }
        public ObjectData()
        {
        }
        public void InitMetaData(int a_type, int a_id, object a_data)
        {
            // A non-null argument that is not a Dictionary<string, object> also ends up null here,
            // and so triggers the lookup by ID below.
            Dictionary<string, object> data = a_data != null ? a_data as Dictionary<string, object> : null;

            _type = a_type;
            _id = a_id;
            // Any other type sets only _type and _id, and leaves both master-data fields and
            // _object_name as they were.
            if (_type == ObjectManager.OBJECT_TYPE_CHARA)
            {
                // With no dictionary, the master entry for _id is fetched from GameMgr; otherwise
                // a new CharaMasterData is built from the data.
                _chara_data = (data == null) ? GameMgr.GetInstance().GetCharaMasterData(_id) : new CharaMasterData(data);
                _object_name = _chara_data._name;
            }
            else if ( _type == ObjectManager.OBJECT_TYPE_ITEM || _type == ObjectManager.OBJECT_TYPE_G || _type == ObjectManager.OBJECT_TYPE_VC)
            {
                _item_data = (data == null) ? ItemManager.GetItemData(_id) : new ItemManager.ItemData(data);
                _object_name = _item_data._item_name;
            }
        }


        /// <summary>
        /// Copies the scalar fields directly and rebuilds the master data field by field, so
        /// changing the clone's master data does not touch the original.
        /// </summary>
        public object Clone()
        {
            ObjectData clone = new ObjectData();

            clone._type = this._type;
            clone._id = this._id;
            clone._num = this._num;

            clone._object_name = this._object_name;
            clone._object_unit = this._object_unit;
            clone._extra = this._extra;

            clone._probability = this._probability;
            clone._chara_pose = this._chara_pose;
            clone._chara_costume = this._chara_costume;

            clone._chara_data = null;
            if(this._chara_data!=null) {
                // Only ID, name, furigana and ruby are copied; any other CharaMasterData fields
                // keep the new instance's defaults.
                clone._chara_data = new CharaMasterData();

                clone._chara_data._chara_id = this._chara_data._chara_id;
                clone._chara_data._name = this._chara_data._name;
                clone._chara_data._furigana = this._chara_data._furigana;
                clone._chara_data._ruby = this._chara_data._ruby;
            }


            clone._item_data = null;
            if(this._item_data!=null) {
                // The item data is rebuilt from the twelve fields listed; any fields not listed
                // keep ItemData's defaults.
                clone._item_data = new ItemManager.ItemData();

                clone._item_data._item_id = this._item_data._item_id;
                clone._item_data._item_category = this._item_data._item_category;
                clone._item_data._item_name = this._item_data._item_name;
                clone._item_data._item_text = this._item_data._item_text;
                clone._item_data._max_num = this._item_data._max_num;
                clone._item_data._effect = this._item_data._effect;
                clone._item_data._g_ball = this._item_data._g_ball;
                clone._item_data._sort_no = this._item_data._sort_no;
                clone._item_data._image_id = this._item_data._image_id;
                clone._item_data._start_time = this._item_data._start_time;
                clone._item_data._end_time = this._item_data._end_time;
                clone._item_data._item_num = this._item_data._item_num;
            }

            return clone;
        }
    }
}
