/*
 * Builds an interactive node tree from two encrypted text blobs and keeps its display in step with
 * flag dictionaries. CharaGraph.Init decodes a table of offsets indexed by distance and direction,
 * and has CharaGraphResourceHolder load the matching edge prefabs. SetData then creates one
 * NodeInfo per data line, links parents to children, works out each node's state and places the
 * tree outward from its root nodes. Each NodeInfo owns a node GameObject, whose GraphNodeBehaviour
 * shows the state, and one edge object per child, whose CharaGraphPathBehaviour switches between
 * on and off. A click goes from the node button through the graph to the caller's callback, and
 * the selection marker moves only when that callback returns true. Init must run before SetData,
 * because creating edges reads the resource holder that Init fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameLib;

public class CharaGraph : MonoBehaviour
{
    private int _distanceNum = 0;
    private int _directionNum = 0;
    /// <summary>
    /// Offsets are stored distance-major: the entry for a pair is at
    /// distance*_directionNum+direction, the same order as the edge prefab list in
    /// CharaGraphResourceHolder.
    /// </summary>
    private List<NodePosInfo> _posList = new List<NodePosInfo>();
    /// <summary>
    /// A node's index in this list equals the index of its line in the node data, and
    /// ChildInfo._number refers to children by that index.
    /// </summary>
    private List<NodeInfo> _nodeList = new List<NodeInfo>();
    private List<NodeScenarioInfo> _nodeScenarioList = new List<NodeScenarioInfo>();
    private NodeClickCallBack _clickCallback;
    private CharaGraphResourceHolder _resHolder;
    /// <summary>
    /// Counts nodes that are not open nodes; only SetData raises it, and Clear resets it.
    /// </summary>
    private int _nodeNumExpectOpened = 0;
    /// <summary>
    /// Counts released nodes that are not open nodes; updateAllNode and Clear reset it before it is
    /// recounted.
    /// </summary>
    private int _releasedNodeNum = 0;
    NodeInfo _lastSelectNodeInfo = null;
    private NodeInfo _lastHighLight = null;

    private List<int> _conditionList = new List<int>();
    private Rect _rect = new Rect(); // ノード配置の座標群を囲む矩形領域

    public void Init( string posData, string password, NodeClickCallBack clickCallback )
    {
        int check;
        string posDataDec = TextUtil.DecryptText(posData, password, out check);
        // Each '||' becomes a comma and the remaining '|' markers are dropped, so a line
        // 'a||b||c||d' becomes 'a,b,c,d'; the order matters, because removing single bars first
        // would also erase the doubled ones.
        posDataDec = posDataDec.Replace("||", ",");
        posDataDec = posDataDec.Replace("|", string.Empty);
        string[] dataStrs = posDataDec.Split('\n');
        this._distanceNum = int.Parse(dataStrs[0]);
        this._directionNum = int.Parse(dataStrs[1]);

        _resHolder = new CharaGraphResourceHolder();
        _resHolder.Init(_directionNum, _distanceNum);

        int lineNum = 2;
        for(int distanceIndex=0; distanceIndex<this._distanceNum; distanceIndex++)
        {
            for(int directionIndex=0;directionIndex<this._directionNum;directionIndex++)
            {
                string[] strs = dataStrs[lineNum].Split(',');
                NodePosInfo posInfo = new NodePosInfo();
                // The first pair is a child node's offset from its parent and the second pair is
                // the edge's offset; NodeInfo.SetPos uses both.
                posInfo._node = new Vector3(float.Parse(strs[0]), float.Parse(strs[1]), 0.0f);
                posInfo._path = new Vector3(float.Parse(strs[2]), float.Parse( strs[3]), 0.0f);
                this._posList.Add(posInfo);

                lineNum++;
            }
        }
        // The callback is stored last, so IsInitialized reports true only after parsing has
        // succeeded.
        this._clickCallback = clickCallback;
    }

    /// <summary>
    /// The click callback serves as the initialization marker, so an Init call given a null
    /// callback leaves this false.
    /// </summary>
    public bool IsInitialized()
    {
        if(_clickCallback != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Destroying each node GameObject also removes its edge objects, because they are parented
    /// under it. Offsets, the resource holder and _rect are kept, so SetData can follow without
    /// another Init; _rect keeps its old value until the next SetData.
    /// </summary>
    public void Clear()
    {
        int nodeNum = this._nodeList.Count;
        for (int nodeIndex = 0; nodeIndex < nodeNum; nodeIndex++)
        {
            UnityEngine.Object.Destroy(this._nodeList[nodeIndex].gameObject);
        }
        this._nodeList.Clear();
        this._conditionList.Clear();
        this._lastSelectNodeInfo = null;
        this._nodeScenarioList.Clear();
        this._lastHighLight = null;
        this._releasedNodeNum = 0;
        this._nodeNumExpectOpened = 0;
    }

    /// <summary>
    /// Expects an empty node list, either fresh or after Clear, because nodes are appended here and
    /// the counters are only ever incremented.
    /// </summary>
    public void SetData( string dataStr, string password, Dictionary<int, string>boardFlags, Dictionary<int, string>conditionFlags, Dictionary<int, int>nodeChargeDic, Pinch pinch )
    {
        int dummy;
        dataStr = TextUtil.DecryptText(dataStr, password, out dummy);
        createNode(dataStr, pinch);
        int nodeNum = this._nodeList.Count;
        for(int nodeIndex=0;nodeIndex<nodeNum;nodeIndex++)
        {
            int nodeId = this._nodeList[nodeIndex].NodeID;
            int charge = 0;
            if(nodeChargeDic.ContainsKey(nodeId))
            {
                charge = nodeChargeDic[nodeId];
            }
            // makeChain sets the _parent of this node's children. Nodes later in the list are
            // linked in later iterations, which is harmless because nothing in this loop reads
            // _parent.
            this._nodeList[nodeIndex].makeChain(this);
            this._nodeList[nodeIndex].updateState( boardFlags, conditionFlags );
            // Open nodes are left out of both counts; for example, 5 nodes with 1 open node and 2
            // other nodes whose board flag is set give counts of 4 and 2.
            if(!this._nodeList[nodeIndex].IsOpenNode)
            {
                this._nodeNumExpectOpened++;
                if(this._nodeList[nodeIndex].IsReleased)
                {
                    this._releasedNodeNum++;
                }
            }
            // Records only the first unlock condition of each node; -1 means the node has no
            // conditions and is skipped.
            int v = this._nodeList[nodeIndex].GetConditionNumber(0);
            if (this._nodeList[nodeIndex].GetConditionNumber(0) != -1)
            {
                this._conditionList.Add(v);
            }

            // Nodes whose first item is of the ADV type are collected, so GetItemScenarioIDList
            // can report their ids in node order.
            ObjectManager.ObjectData item = this._nodeList[nodeIndex].HeadItemData;
            if (item != null)
            {
                if (item._type == ObjectManager.OBJECT_TYPE_ADV)
                {
                    NodeScenarioInfo si = new NodeScenarioInfo();
                    si._advId = item._id;
                    si._nodeInfo = this._nodeList[nodeIndex];
                    this._nodeScenarioList.Add(si);
                }
            }
            
        }
        // 表示の更新を行うにはすべてのノードがノード配列に入った後にしないといけない。
        for ( int nodeIndex = 0; nodeIndex < nodeNum; nodeIndex++ )
        {
            int nodeId = this._nodeList[nodeIndex].NodeID;
            int charge = 0;
            if ( nodeChargeDic.ContainsKey( nodeId ) )
            {
                charge = nodeChargeDic[nodeId];
            }
            // updateDisp calls canChargeNode, which reads the parent's State, so it needs every
            // node's state from the loop above and every _parent link set by makeChain.
            this._nodeList[nodeIndex].updateDisp( this, charge );
            // Root nodes already hold the position parsed in their constructor. SetPos applies it
            // again and walks down the tree, placing every descendant and edge relative to the
            // root. A node that no root reaches keeps its default position.
            if(this._nodeList[nodeIndex].IsRootNode)
            {
                this._nodeList[nodeIndex].SetPos(this, this._nodeList[nodeIndex].gameObject.transform.localPosition);
            }
        }


        // 全ノードの座標から矩形領域を求める
        const float OFSX = -0.1f;
        const float OFSY = -0.1f;
        // The sentinels start inverted so the first node sets both bounds; with no nodes they stay
        // as they are, giving a rect that runs from 999.1 down to -999.1.
        float xMin = 999.0f;
        float yMin = 999.0f;
        float xMax = -999.0f;
        float yMax = -999.0f;

        for ( int nodeIndex = 0; nodeIndex < nodeNum; nodeIndex++ )
        {
            Vector3 lp = this._nodeList[nodeIndex].gameObject.transform.localPosition;
            xMin = Mathf.Min( xMin, lp.x );
            yMin = Mathf.Min( yMin, lp.y );

            xMax = Mathf.Max( xMax, lp.x );
            yMax = Mathf.Max( yMax, lp.y );
        }
        // Subtracting the negative offset shrinks the box by 0.1 on each side; for example, nodes
        // with x from -2 to 3 give a rect x range of -1.9 to 2.9.
        _rect.xMin = xMin - OFSX;
        _rect.yMin = yMin - OFSY;
        _rect.xMax = xMax + OFSX;
        _rect.yMax = yMax + OFSY;
    }


    /// <summary>
    /// Only open nodes get the icon; every other node keeps the item image set in its constructor.
    /// </summary>
    public void SetCharaIcon(Sprite icon)
    {
        int nodeNum = this._nodeList.Count;
        for(int nodeIndex=0;nodeIndex<nodeNum;nodeIndex++)
        {
            if(this._nodeList[nodeIndex].IsOpenNode)
            {
                this._nodeList[nodeIndex].SetCharaIcon( this._resHolder, icon );
            }
        }
    }

    /// <summary>
    /// Builds a new list on each call, in the order SetData found the scenario nodes.
    /// </summary>
    public List<long> GetItemScenarioIDList()
    {
        List<long> list = new List<long>();
        int nodeNum = this._nodeScenarioList.Count;
        for(int nodeIndex=0; nodeIndex < nodeNum; nodeIndex++)
        {
            long advId = this._nodeScenarioList[nodeIndex]._advId;
            list.Add(advId);
        }
        return list;
    }

    /// <summary>
    /// Returns the list itself rather than a copy, so callers see later changes made by Clear and
    /// SetData; GetConditionList behaves the same way.
    /// </summary>
    public List<NodeScenarioInfo> GetNodeScenarioInfoList()
    {
        return this._nodeScenarioList;
    }

    public List<int> GetConditionList()
    {
        return this._conditionList;
    }

    public Rect GetRect()
    {
        return this._rect;
    }

    /// <summary>
    /// Counts every node that is not an open node, whatever its state.
    /// </summary>
    public int GetNodeNum()
    {
        return this._nodeNumExpectOpened;
    }

    public int GetReleasedNodeNum()
    {
        return this._releasedNodeNum;
    }

    /// <summary>
    /// Refreshes states and displays without rebuilding nodes or links. It uses two passes for the
    /// same reason as SetData: every display reads the parent's newly computed state.
    /// _nodeNumExpectOpened needs no recount, because whether a node is open is fixed when it is
    /// constructed.
    /// </summary>
    public void updateAllNode( Dictionary<int, string>boardFlags, Dictionary<int, string>conditionFlags, Dictionary<int, int>nodeChargeDic )
    {
        this._releasedNodeNum = 0;

        int nodeNum = this._nodeList.Count;
        for(int nodeIndex=0;nodeIndex<nodeNum;nodeIndex++)
        {
            int nodeId = this._nodeList[nodeIndex].NodeID;
            this._nodeList[nodeIndex].updateState( boardFlags, conditionFlags );
            if(!this._nodeList[nodeIndex].IsOpenNode && this._nodeList[nodeIndex].IsReleased)
            {
                this._releasedNodeNum++;
            }
        }
        for(int nodeIndex=0;nodeIndex<nodeNum;nodeIndex++)
        {
            int nodeId = this._nodeList[nodeIndex].NodeID;
            int charge = 0;
            if(nodeChargeDic.ContainsKey(nodeId))
            {
                charge = nodeChargeDic[nodeId];
            }
            this._nodeList[nodeIndex].updateDisp( this, charge );
        }
    }

    /// <summary>
    /// Refreshes this one node only. Its children's displays depend on this node's state through
    /// canChargeNode, yet they keep their previous look until updateAllNode runs.
    /// </summary>
    public void updateNode( NodeInfo nodeInfo, Dictionary<int, string >boardFlags, Dictionary<int, string >conditionFlags, Dictionary<int, int > nodeChargeDic )
    {
        int nodeId = nodeInfo.NodeID;
        int charge = 0;
        if(nodeChargeDic.ContainsKey(nodeId))
        {
            charge = nodeChargeDic[nodeId];
        }
        nodeInfo.makeChain(this);
        nodeInfo.updateState(boardFlags, conditionFlags);
        nodeInfo.updateDisp(this, charge);
    }

    /// <summary>
    /// Each newline-separated line becomes a node, so a node's list index equals its line index. An
    /// empty line, such as one left by a trailing newline, reaches int.Parse in NodeInfo and
    /// throws.
    /// </summary>
    private void createNode(string dataStr, Pinch pinch)
    {
        string[] nodeDataStr = dataStr.Split( '\n' );
        int nodeNum = nodeDataStr.Length;
        // Loaded once and then instantiated by each NodeInfo.
        UnityEngine.Object nodeResource = Resources.Load("Prefabs/ValsaTia/node");
        for(int nodeIndex=0;nodeIndex<nodeNum;nodeIndex++)
        {
            NodeInfo nodeInfo = new NodeInfo(this, nodeDataStr[nodeIndex], nodeResource, this.onNodeClick, pinch);
            this._nodeList.Add(nodeInfo);
        }
    }

    /// <summary>
    /// Called from a node's button. The selection marker moves only when the caller's callback
    /// returns true; otherwise the previous selection stays shown.
    /// </summary>
    private bool onNodeClick(NodeInfo nodeInfo)
    {
        bool ret = this._clickCallback( nodeInfo );
        if(ret)
        {
            if(this._lastSelectNodeInfo != null)
            {
                this._lastSelectNodeInfo.SetSelect(false);
            }
            nodeInfo.SetSelect(true);
            this._lastSelectNodeInfo = nodeInfo;
        }

        return ret;
    }

    /// <summary>
    /// Looks a node up by list position, which is what ChildInfo._number holds; a number out of
    /// range throws.
    /// </summary>
    private NodeInfo GetGraphNode(int nodeIndex)
    {
        return this._nodeList[nodeIndex];
    }

    /// <summary>
    /// Searches linearly and returns the first node with a matching id, or null if there is none.
    /// </summary>
    public NodeInfo GetGraphNodeFromNodeID(int nodeId)
    {
        int nodeNum = this._nodeList.Count;
        for ( int nodeIndex = 0; nodeIndex < nodeNum; nodeIndex++ )
        {
            if(this._nodeList[nodeIndex].NodeID == nodeId)
            {
                return this._nodeList[nodeIndex];
            }
        }
        return null;
    }

    /// <summary>
    /// Passing null clears the current highlight without setting a new one.
    /// </summary>
    public void SetHighLight( NodeInfo nodeInfo )
    {
        if(this._lastHighLight != null)
        {
            this._lastHighLight.SetHighLight(false);
        }

        if(nodeInfo != null)
        {
            nodeInfo.SetHighLight(true);
        }
        this._lastHighLight = nodeInfo;
    }

    /// <summary>
    /// Parses four comma-separated integers in the order type, id, count, extra; fewer fields make
    /// it throw.
    /// </summary>
    private struct ItemDataInfo
    {
        public readonly int _itemType;
        public readonly int _itemId;
        public readonly int _itemNum;
        public readonly int _extra;

        public ItemDataInfo(string datastr)
        {
            string[] strs = datastr.Split(',');
            this._itemType = int.Parse(strs[0]);
            this._itemId = int.Parse(strs[1]);
            this._itemNum = int.Parse(strs[2]);
            this._extra = int.Parse(strs[3]);
        }
    }

    #region ResourceLoadObject
    private CharaGraphResourceHolder GetResHolder()
    {
        return this._resHolder;
    }
    #endregion

    /// <summary>
    /// The index is distance-major; for example, with 8 directions, direction 3 at distance 1 reads
    /// entry 11.
    /// </summary>
    private Vector3 GetPathPos(int direction, int distance)
    {
        int call = distance * _directionNum;
        int index = call + direction;
        return this._posList[index]._path;
    }

    private Vector3 GetNodePos(int direction, int distance)
    {
        int call = distance * _directionNum;
        int index = call + direction;
        return this._posList[index]._node;
    }

    /// <summary>
    /// Represents one graph node: it parses its data line, owns its node and edge GameObjects, and
    /// holds its state, costs, and links to its parent and children.
    /// </summary>
    public class NodeInfo
    {
        private GameObject _nodeObj = null;
        private GraphNodeBehaviour _nodeBh = null;

        private NodeInfo _parent;
        private NodeClickCallBack _callback = null;
        private NodeState _state;

        private readonly int _needVenusHeart;
        private readonly int _needKoukando;

        private readonly int _nodeId;
        private readonly bool _isRootNode;
        private readonly bool _isOpenNode;

        /// <summary>
        /// The constructor fills in number, direction and distance for each child; makeChain adds
        /// the node references later.
        /// </summary>
        private readonly List<ChildInfo> _childInfoList = null;

        private readonly List<ObjectManager.ObjectData> _itemDataList = null;

        /// <summary>
        /// Numbers of condition flags that must all be set before the node can leave LOCKED.
        /// </summary>
        private readonly List<int> _unlockConditionIndexList = null;
        /// <summary>
        /// The data line is colon-separated into these fields: id, root flag, cost pair, item data,
        /// children, unlock conditions and, for root nodes only, the root position; a missing field
        /// makes it throw.
        /// </summary>
        public NodeInfo(CharaGraph graphObject, string nodeDataStr, UnityEngine.Object nodeResource, NodeClickCallBack callBack, Pinch pinch)
        {
            string[] datastrs = nodeDataStr.Split(':');

            // 必ずある
            this._nodeId = int.Parse(datastrs[0]);
            // Any non-zero value marks a root node.
            this._isRootNode = int.Parse(datastrs[1]) == 0 ? false : true;
            string condition = datastrs[2];
            string item = datastrs[3];
            string childrenStr = datastrs[4];
            string conditionRelease = datastrs[5];

            // The node object is parented under the graph, so positions set later are local to the
            // graph.
            GameObject nodeObj = UnityEngine.Object.Instantiate(nodeResource) as GameObject;
            this._nodeObj = nodeObj;
            this._nodeObj.transform.SetParent( graphObject.transform );
            this._nodeBh = this._nodeObj.GetComponent<GraphNodeBehaviour>();

            // The button reports clicks to onClick, which passes them on to the graph's
            // onNodeClick.
            PinchButtonAction pA = nodeObj.GetComponent<PinchButtonAction>();
            pA.SetPinch(pinch);
            pA.SetUserParamObj(this);
            pA.AddActionFunction2(this.onClick);


            this._callback = callBack;

            if(this._isRootNode)
            {
                // Only root nodes get a position here; every other node is placed by its parent's
                // SetPos.
                string rootPos = datastrs[6];
                rootPos = rootPos.Replace( "|", string.Empty );
                string[] pos = rootPos.Split(',');
				Vector3 localPos;
				localPos = new Vector3();
				localPos.x = float.Parse(pos[0]);
				localPos.y = float.Parse(pos[1]);
				localPos.z = 0.0f;
                this._nodeObj.transform.localPosition = localPos;
            }
            this._childInfoList = new List<ChildInfo>();
            if(!string.IsNullOrEmpty(childrenStr))
            {
                // Children are separated by '||', and any stray '|' is removed; for example,
                // '|1,0,0||2,3,1|' yields children 1 and 2, with direction and distance 0,0 and
                // 3,1.
                childrenStr= childrenStr.Replace( "||", "\n" ).Replace("|",string.Empty);
                string[] childrenStrs = childrenStr.Split('\n');
                for(int childIndex=0;childIndex<childrenStrs.Length;childIndex++)
                {
                    string[] strs = childrenStrs[childIndex].Split(',');
					ChildInfo ci;
					ci = new ChildInfo();
					ci._number = int.Parse(strs[0]);
					ci._direction = int.Parse(strs[1]);
					ci._distance = int.Parse(strs[2]);
                    // The edge prefab is chosen by the same direction and distance pair that later
                    // picks its offset, and it is parented under this node so that it moves with
                    // it.
                    GameObject pathObj = this.CreateEdge(graphObject, ci._direction, ci._distance);
                    pathObj.transform.SetParent(nodeObj.transform);
                    ci._path = pathObj;

                    this._childInfoList.Add(ci);
                }
            }

            // The first value goes to _needKoukando and the second to _needVenusHeart; an empty
            // field sets both to 0.
            condition = condition.Replace("|", string.Empty);
            if (!string.IsNullOrEmpty(condition))
            {
                string[] conditions = condition.Split(',');
                this._needKoukando = int.Parse(conditions[0]);
                this._needVenusHeart = int.Parse(conditions[1]);
            }
            else
            {
                this._needKoukando = 0;
                this._needVenusHeart = 0;
            }

            this._unlockConditionIndexList = new List<int>();
            // An empty list means the node has no conditions, which updateState treats as
            // UNLOCKED.
            conditionRelease =conditionRelease.Replace("|", string.Empty);
            if (!string.IsNullOrEmpty(conditionRelease))
            {
                string[] conditions = conditionRelease.Split(',');
                for (int i = 0; i < conditions.Length; i++ )
                {
                    _unlockConditionIndexList.Add( int.Parse( conditions[i] ) );
                }
            }
           

            if(!string.IsNullOrEmpty(item))
            {
                // Only the first decoded entry decides the node image.
                this._itemDataList = ObjectManager.DecodeObject(item);


                CharaGraphResourceHolder resHolder = graphObject.GetResHolder();
                this._nodeBh.SetItemImage(resHolder, this._itemDataList[0]);
            }
            // A root node with neither an item nor unlock conditions is an open node. Such a node
            // is always RELEASED, is left out of the graph's counts, and is the only kind that
            // SetCharaIcon decorates.
            if(this._isRootNode && string.IsNullOrEmpty(item) && string.IsNullOrEmpty(conditionRelease))
            {
                this._isOpenNode = true; // オープンノードはrootに来る。はず。
            }
            else
            {
                this._isOpenNode = false;
            }
        }

        public GameObject gameObject
        {
            get{ return this._nodeObj; }
        }

        public int NodeID
        {
            get{ return this._nodeId; }
        }
        public bool IsRootNode
        {
            get { return this._isRootNode; }
        }
        public bool IsOpenNode
        {
            get { return this._isOpenNode; }
        }

        /// <summary>
        /// Open nodes never count as released, even though their state is RELEASED.
        /// </summary>
        public bool IsReleased
        {
            get
            {
                if(!this.IsOpenNode && this._state == NodeState.RELEASED)
                {
                    return true;
                }
                return false;
            }
        }

        public NodeState State
        {
            get { return this._state; }
        }

        /// <summary>
        /// Null when the node had no item data, or when that data decoded to an empty list.
        /// </summary>
        public ObjectManager.ObjectData HeadItemData
        {
            get
            {
                if(this._itemDataList != null && this._itemDataList.Count >0)
                {
                    return this._itemDataList[0];
                }
                return null;
            }
        }

        /// <summary>
        /// Reads the graph's resource holder, so CharaGraph.Init must already have run.
        /// </summary>
        private GameObject CreateEdge(CharaGraph graphObject, int direction, int distance)
        {
            CharaGraphResourceHolder resHolder = graphObject.GetResHolder();
            UnityEngine.Object pathTemplate = resHolder.GetPathObject(direction, distance);
            return UnityEngine.Object.Instantiate(pathTemplate) as GameObject;
        }

        /// <summary>
        /// ChildInfo is a struct, so the copy with _nodeInstance set has to be written back into
        /// the list; otherwise the stored entry keeps a null reference. A node that several parents
        /// list as a child keeps whichever parent was linked last.
        /// </summary>
        internal void makeChain(CharaGraph graphObject)
        {
            int childrenNum = this._childInfoList.Count;
            for ( int childIndex = 0; childIndex < childrenNum; childIndex++ )
            {
                ChildInfo ci = this._childInfoList[childIndex];
                NodeInfo childInstance = graphObject.GetGraphNode(ci._number);

                ci._nodeInstance = childInstance;
                this._childInfoList[childIndex] = ci;

                // childInstance._parentの初期化
                childInstance._parent = this;
            }
        }

        /// <summary>
        /// Works recursively: each child sits at this node's position plus the offset for its
        /// direction and distance, so a parent at (1,2) with offset (0.5,0) puts the child at
        /// (1.5,2). Edge offsets are local to this node, because edges are its children. It needs
        /// makeChain to have run first, and the tree must have no cycles.
        /// </summary>
        internal void SetPos(CharaGraph graphObject, Vector3 pos )
        {
            this._nodeObj.transform.localPosition = pos;
            for(int childIndex=0;childIndex<this._childInfoList.Count;childIndex++)
            {
                Vector3 trim = graphObject.GetPathPos(this._childInfoList[childIndex]._direction, this._childInfoList[childIndex]._distance);
                Vector3 localpos = trim;
                // Edges get z 0.01, while nodes are set to z 0.
                localpos.z = 0.01f;
                this._childInfoList[childIndex]._path.transform.localPosition = localpos;

                Vector3 trimNext = graphObject.GetNodePos(this._childInfoList[childIndex]._direction, this._childInfoList[childIndex]._distance);
                Vector3 nextpos = pos + trimNext;
                nextpos.z = 0.0f;
                this._childInfoList[childIndex]._nodeInstance.SetPos( graphObject, nextpos );
            }
        }

        // ノードのステータスを決める。
        public void updateState(Dictionary<int, string >boardFlags, Dictionary<int, string>conditionFlags)
        {
            // A set board flag for this node's id takes priority over everything else; open nodes
            // are RELEASED even without a flag.
            bool isRelease1 = Flag.GetFlag(boardFlags, this._nodeId);
            if (isRelease1)
            {
               this._state = NodeState.RELEASED;
                return;
            }

            if(this.IsOpenNode)
            {
                this._state = NodeState.RELEASED;
                return;
            }

            //このノードを解放するために必要な、解放解除条件を達成していなければLOCKED
            bool isLocked = false;

            // Stops at the first condition flag that is not set; a node with no conditions ends up
            // UNLOCKED.
            int conditionNum = this._unlockConditionIndexList.Count;
            for(int conditionIndex=0; conditionIndex < conditionNum;conditionIndex++ )
            {
                int conditionNo = this._unlockConditionIndexList[conditionIndex];
                bool isRelease = Flag.GetFlag(conditionFlags, conditionNo);
                if(!isRelease)
                {
                    isLocked = true;
                    break;
                }
            }
            if(isLocked)
            {
                this._state = NodeState.LOCKED;
            }
            else
            {
                this._state = NodeState.UNLOCKED;
            }
        }

        // ノードの表示を更新。stateと残りチャージスタミナで決まる。スタミナ足りないならUNRELEASABLEです。
        public void updateDisp(CharaGraph graph, int charge )
        {
            // Only UNLOCKED shows a remaining cost, computed as _needKoukando minus charge with no
            // clamping; for example, 30 and 10 show 20, and a charge above the cost shows a
            // negative number.
            bool isReleased = false;
            switch ( this._state )
            {
                case NodeState.UNLOCKED:
                    {
                        int needKoukando = this._needKoukando - charge;
                        // Whether the parent is RELEASED decides between the releasable look and
                        // the unreleasable look.
                        if(this.canChargeNode())
                        {
                            this._nodeBh.SetNodeReleasable(needKoukando);
                        }
                        else
                        {
                            // 場合によっては何も表示してなくていいので
                            // GraphNodeBehaviour側でやる
                            this._nodeBh.SetNodeUnreleasable( needKoukando );
                        }
                    }
                    break;
                case NodeState.RELEASED:
                    {
                        isReleased = true;
                        this._nodeBh.SetNodeReleased();
                    }
                    break;
                case NodeState.LOCKED:
                    {
                        this._nodeBh.SetNodeLocked();
                    }
                    break;
            }


            // ノードが解放済みなら伸びるパスも解放済みに
            if(isReleased)
            {
                // Every outgoing edge follows this node, whatever the child's state: the edge is
                // on when this node is RELEASED and off in any other state.
                for(int childIndex = 0; childIndex < this._childInfoList.Count;childIndex++)
                {
                    ChildInfo childInfo = this._childInfoList[childIndex];
                    NodeInfo child = graph.GetGraphNode(childInfo._number);
                    // ノード間のパスの表示を更新
                    CharaGraphPathBehaviour cpBh = childInfo._path.GetComponent<CharaGraphPathBehaviour>();
                    cpBh.SetReleasePath();
                }
            }
            else
            {
                for(int childIndex = 0; childIndex < this._childInfoList.Count;childIndex++)
                {
                    ChildInfo childInfo = this._childInfoList[childIndex];
                    NodeInfo child = graph.GetGraphNode(childInfo._number);
                    // ノード間のパスの表示を更新
                    CharaGraphPathBehaviour cpBh = childInfo._path.GetComponent<CharaGraphPathBehaviour>();
                    cpBh.SetUnreleasePath();
                }
            }
        }
        public void SetCharaIcon(CharaGraphResourceHolder resHolder, Sprite icon)
        {
            this._nodeBh.SetCharaIcon( resHolder, icon );
        }

        /// <summary>
        /// Updates only the displayed count and leaves the state and other visuals unchanged.
        /// </summary>
        public void updateNeedKoukando(int charge)
        {
            // チャージ状況を元に残りスタミナを計算し、
            // GraphNodeBehaviorに渡す
            int nkou = GetNeedKoukando( charge );
            this._nodeBh.SetNeedKoukando( nkou );
        }

        public int GetNeedKoukando(int charge)
        {
            // チャージ状況を元に残りスタミナを計算する
            return this._needKoukando - charge;
        }

        /// <summary>
        /// Returns -1 when the index is past the end, which SetData uses to spot nodes without
        /// conditions.
        /// </summary>
        public int GetConditionNumber(int index)
        {
            if(this._unlockConditionIndexList.Count <= index)
            {
                return -1;
            }
            return this._unlockConditionIndexList[index];
        }

        internal void SetSelect(bool isSelect)
        {
            // ノードの表示を更新
            this._nodeBh.SetSelect(isSelect);
        }
        internal void SetHighLight( bool isHighLight)
        {
            this._nodeBh.SetHighLight(isHighLight);
        }

        /// <summary>
        /// True only for an UNLOCKED node whose parent is RELEASED, or for an UNLOCKED node with no
        /// linked parent, such as a root node.
        /// </summary>
        public bool canChargeNode()
        {
            switch(this.State)
            {
                case NodeState.LOCKED:
                case NodeState.RELEASED:
                    return false;
            }
            if(this._parent != null)
            {
                if ( this._parent.State != NodeState.RELEASED )
                {
                    return false;
                }
            }
            // 親ノードがリリース済み ＆ ステートが未解放、 である場合のみキャラチャージできる
            return true;
        }

        /// <summary>
        /// Passes the click to the callback given at construction, which is CharaGraph.onNodeClick.
        /// </summary>
        private void onClick(ButtonAction btn)
        {
            this._callback(this);
        }

        private static int SymmetryIndex( int index )
        {
            Debug.LogError( "未実装" );
            return 0;
        }


        /// <summary>
        /// _number is an index into the graph's node list, not a NodeID.
        /// </summary>
        private struct ChildInfo
        {
            public int _number;
            public int _direction;
            public int _distance;
            public NodeInfo _nodeInstance;
            public GameObject _path;
        }
    }

    /// <summary>
    /// Pairs a node with the id of its first item when that item is of the ADV type.
    /// </summary>
    public class NodeScenarioInfo
    {
        public long _advId;
        public NodeInfo _nodeInfo;
    };


    /// <summary>
    /// Returning true lets the graph mark the clicked node as selected.
    /// </summary>
    public delegate bool NodeClickCallBack(NodeInfo nodeInfo);
    /// <summary>
    /// _node is a child node's offset from its parent and _path is the edge's offset, both in the
    /// parent's local space.
    /// </summary>
    private struct NodePosInfo
    {
        public Vector3 _node;
        public Vector3 _path;
    };

    public enum NodeState : int
    {
        LOCKED = 0, // この状態だとクリックすると、なにが条件か提示される
        UNLOCKED = 1,
        RELEASED = 2,
    };
};

/// <summary>
/// Shows exactly one of an edge's two child objects: _onObj when the parent node is released, and
/// _offObj otherwise.
/// </summary>
public class CharaGraphPathBehaviour : MonoBehaviour
{
    [SerializeField]
    private GameObject _onObj;
    [SerializeField]
    private GameObject _offObj;

    public void SetReleasePath()
    {
        this._onObj.SetActive(true);
        this._offObj.SetActive(false );
    }

    public void SetUnreleasePath()
    {
        this._onObj.SetActive(false );
        this._offObj.SetActive(true);
    }
};

/// <summary>
/// Loads node sprites by name, and edge prefabs in the same distance-major order as CharaGraph's
/// offset table.
/// </summary>
public class CharaGraphResourceHolder
{
    private const int DISTANCE_NUM = 2;
    private const int DIRECTION_NUM = 8;

    private int _distanceNum = 0;
    private int _directionNum = 0;

    private Dictionary<string, Sprite> _nodeImage;
    private List<UnityEngine.Object> _pathObject = new List<UnityEngine.Object>();

    /// <summary>
    /// Takes the direction count first and the distance count second, matching the call in
    /// CharaGraph.Init.
    /// </summary>
    public void Init(int direction, int distance)
    {
        _nodeImage = new Dictionary<string, Sprite>();
        UnityEngine.Object[] sprites = Resources.LoadAll("Texture/Valsatia/vividbord_icon", typeof(Sprite));
        for(int spriteIndex=0; spriteIndex<sprites.Length; spriteIndex++)
        {
            // Dictionary.Add throws if a sprite name appears twice.
            this._nodeImage.Add(sprites[spriteIndex].name, sprites[spriteIndex] as Sprite);
        }
        for(int distanceIndex=0;distanceIndex<distance;distanceIndex++)
        {
            for(int directionIndex=0;directionIndex<direction;directionIndex++)
            {
                // The file suffix counts distance from 1 while direction counts from 0; for
                // example, distance index 0 with direction 3 loads path_1_3 and lands at list
                // index 3.
                string name = string.Format("Prefabs/ValsaTia/Path/path_{0}_{1}", (distanceIndex+1), directionIndex);
                this._pathObject.Add(Resources.Load(name));
            }

        }

        this._distanceNum = distance;
        this._directionNum = direction;
    }

    public Sprite GetNodeSprite(string spriteName)
    {
        // Throws KeyNotFoundException when no sprite has the given name.
        return this._nodeImage[spriteName];
    }

    /// <summary>
    /// Uses the same index rule as CharaGraph.GetPathPos, so a given direction and distance pick a
    /// matching prefab and offset.
    /// </summary>
    public UnityEngine.Object GetPathObject(int direction, int distance)
    {
        int call = distance * _directionNum;
        int index = call + direction;
        return this._pathObject[index];
    }
};

/// <summary>
/// Switches a node's child objects among the four display states, and also handles selection,
/// highlight, and the item or character image.
/// </summary>
public class GraphNodeBehaviour : MonoBehaviour
{
    [SerializeField] private GameObject _rootObj = null;
    [SerializeField] private SpriteRenderer _charaSp = null;
    [SerializeField] private GameObject _highLightingObj;
    [SerializeField] private GameObject _unreleaseMaskObj = null;
    [SerializeField] private GameObject _selectedObj = null;
    [SerializeField] private GameObject _lockedObj = null;
    [SerializeField] private GameObject _unlockedObj;
    [SerializeField] private SpriteRenderer _nodeItemSp = null;
    [SerializeField] private TextUnit _needKoukando;

	// 解放不可かつ中身がわからない
	public void SetNodeUnreleasable(int needKoukando)
    {
        // Shows the cost and the mask, but neither the locked marker nor the unlocked marker.
        SetNeedKoukando(needKoukando);
        this._needKoukando.gameObject.SetActive(true);
        this._unreleaseMaskObj.SetActive(true);
        this._lockedObj.SetActive(false );
        this._unlockedObj.SetActive(false );
    }

    // 条件が満たされていない状態
    public void SetNodeLocked()
    {
        // Hides the cost; this is the only state that shows the locked marker.
        this._needKoukando.gameObject.SetActive(false);
        this._unreleaseMaskObj.SetActive(true);
        this._lockedObj.SetActive(true);
        this._unlockedObj.SetActive(false);
    }

	// 解放可能で条件内容が見れる状態
	public void SetNodeReleasable(int needKoukando)
    {
        // Differs from the unreleasable look only in showing the unlocked marker.
        SetNeedKoukando(needKoukando);
        this._needKoukando.gameObject.SetActive(true);
        this._unreleaseMaskObj.SetActive( true );
        this._lockedObj.SetActive(false);
        this._unlockedObj.SetActive(true);
    }

    public void SetNeedKoukando(int need)
    {
        this._needKoukando.SetText(need.ToString());
    }

	// 解放済み状態
	public void SetNodeReleased()
    {
        // Turns off the cost, the mask and both markers; selection and highlight stay as they are.
        this._needKoukando.gameObject.SetActive(false);
        this._unreleaseMaskObj.SetActive(false);
        this._lockedObj.SetActive(false);
        this._unlockedObj.SetActive(false);
    }

	public void SetSelect(bool isSelect)
    {
        this._selectedObj.SetActive( isSelect );
    }

    public void SetHighLight( bool isHighLight )
    {
        this._highLightingObj.SetActive( isHighLight );
    }


	/// <summary>
	/// Shows the character part, draws a copy of the icon made with Instantiate, and replaces the
	/// item image with the 'base' sprite.
	/// </summary>
	public void SetCharaIcon( CharaGraphResourceHolder resHolder, Sprite charaIcon)
    {
        this._rootObj.SetActive(true );
        Sprite charaSprite = UnityEngine.Object.Instantiate<Sprite>(charaIcon);
        this._charaSp.sprite = charaSprite;

        Sprite baseSprite = resHolder.GetNodeSprite("base");
        this._nodeItemSp.sprite = baseSprite;
    }

    /// <summary>
    /// Hides the character part first; only the character type turns it back on, through
    /// SetCharaIcon. A type with no matching case leaves the item sprite unchanged.
    /// </summary>
    public void SetItemImage(CharaGraphResourceHolder resHolder, ObjectManager.ObjectData objectData)
    {
        this._rootObj.SetActive(false);
        switch (objectData._type)
        {
            case ObjectManager.OBJECT_TYPE_ITEM:
                {
					// Position-change items get their own sprite; all other items use 'other'.
					if (ItemManager.IsPositionChangeItem((int)objectData._id))
                    {
                        Sprite sp = resHolder.GetNodeSprite("position");
                    this._nodeItemSp.sprite = sp;
                    }
                    else
                    {
                        Sprite sp = resHolder.GetNodeSprite("other");
						this._nodeItemSp.sprite = sp;
                }
                }
                break;
            case ObjectManager.OBJECT_TYPE_G:
                {
					Sprite sp = resHolder.GetNodeSprite("gold");
					this._nodeItemSp.sprite = sp;
            }
                break;
            case ObjectManager.OBJECT_TYPE_VC:
                {
					Sprite sp = resHolder.GetNodeSprite("heart");
					this._nodeItemSp.sprite = sp;
            }
                break;
            case ObjectManager.OBJECT_TYPE_ADV:
                {
                    // The ADV sprite name comes from _extra padded to two digits, so 5 gives
                    // 'story_05'.
                    int advId = objectData._extra;
                    string spId = string.Format("story_{0:D2}", advId);
                    Sprite sp = resHolder.GetNodeSprite(spId);
					this._nodeItemSp.sprite = sp;
                }
                break;
            case ObjectManager.OBJECT_TYPE_CHARA_ITEM:
                {
                    if (ItemManager.IsPositionChangeItem((int)objectData._id))
                    {
						Sprite sp = resHolder.GetNodeSprite("position");
						this._nodeItemSp.sprite = sp;
                    }
                    else
                    {
						Sprite sp = resHolder.GetNodeSprite("parts");
						this._nodeItemSp.sprite = sp;
                    }
                }
                break;
            case ObjectManager.OBJECT_TYPE_CHARA_BOARD_PARAM:
                {
                   Sprite sp = resHolder.GetNodeSprite("staminaplus");
                    this._nodeItemSp.sprite = sp;
                }
                break;
            case ObjectManager.OBJECT_TYPE_CHARA:
                {
                    // Reads the character, pose and costume numbers from CharaFormat and loads
                    // that character's icon.
                    System.Collections.Generic.Dictionary<string, int> charaInfo = StdChara.CharaFormat((int)objectData._id);
                    int chara_id = charaInfo["chara_id"];
                    int pose_id = charaInfo["pose"];
                    int costume_id = charaInfo["costume"];
                    GameLib.GameAssetMgr gam = Singleton<GameLib.GameAssetMgr>.GetInstance();
                    Sprite charaSp = gam.Load2_chara_icon<Sprite>(chara_id, pose_id, costume_id);
                    this.SetCharaIcon(resHolder, charaSp);
                }
                break;

            case ObjectManager.OBJECT_TYPE_RENTAL_POINT:
                {
                    Sprite sp = resHolder.GetNodeSprite("rental");
                    this._nodeItemSp.sprite = sp;
                }
                break;
        }
    }
};
