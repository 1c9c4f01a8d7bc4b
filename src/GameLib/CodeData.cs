/*
 * Plain holder for one event result: id, name, result code, read flag, reward objects, and an
 * error message that starts empty.
 */
using System.Collections.Generic;


namespace GameLib
{
    /**
	* @class	記憶データ
	*/
    public class CodeData
    {
        public int _event_id;
        public string _event_name;
        public int _result;
        public bool _read_flg;
        public List<ObjectManager.ObjectData> _reward;
        public string _error_msg = string.Empty;

        public CodeData()
        {
        }
    }
}
