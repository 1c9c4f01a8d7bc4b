/*
 * Plain holder for the options of one scout draw request.
 */
using UnityEngine;

namespace GameLib
{
/** スカウトのガチャ */
public class ScoutPlayData
{
    public int _scout_id;
    public int _tryNum;
    public int _scoutNum;
    public bool _isFree;
    public int _useItemId;
}
}
