// Stand-in for the Lobi recording settings (Lobi.LobiRecordData): the record flags the game's
// dialogs read and set, kept in memory.
using System.Collections.Generic;

namespace Lobi
{
    public class LobiRecordData
    {
        public enum REC_FLG_TYPE { REC, REC_HALFTIME, REC_CONDITION, REC_RESULT }

        private readonly Dictionary<REC_FLG_TYPE, bool> _recFlg = new Dictionary<REC_FLG_TYPE, bool>();
        private bool _recFlgOption;

        public bool GetRecFlg(REC_FLG_TYPE type)
        {
            bool flg;
            return _recFlg.TryGetValue(type, out flg) && flg;
        }

        public void SetRecFlg(REC_FLG_TYPE type, bool flg)
        {
            _recFlg[type] = flg;
        }

        public bool GetRecFlgOption()
        {
            return _recFlgOption;
        }

        public void SetRecFlgOption(bool flg)
        {
            _recFlgOption = flg;
        }
    }
}
