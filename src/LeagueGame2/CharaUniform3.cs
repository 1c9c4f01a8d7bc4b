/*
 * A reference-counted cache of two-texture uniform sets, keyed by string id, that works the same
 * way as the integer-keyed manager. Ids registered through AddLoadRequestCharaUniform go onto a
 * pending list, or raise the count of an entry that is already pending or loaded. The coroutine
 * started by StartLoadReqCharaUniformCoroutine starts loads through the GameAssetMgr singleton and
 * polls once per frame until all finish. It then fills each entry with two textures and moves it
 * to the loaded list. Counts fall on release, and the asset is freed once a count reaches zero.
 * Startup has to run before any other call, because it creates both lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace LeagueGame2 {
    /// <summary>
    /// Holds one uniform's string id, its loaded textures and its count of outstanding requests.
    /// </summary>
    public class CharaUniform3 {
        /// <summary>
        /// Each request adds one and each release subtracts one. The entry is dropped when the
        /// count reaches zero or below.
        /// </summary>
        private int             _req_cnt;
        private string          _uniform_id;
        private List<Texture2D> _tex_list;
        public CharaUniform3() {

        }
        public int GetReqCnt()
        {
            return this._req_cnt;
        }
        public void AddReqCnt(int add_val)
        {
            this._req_cnt += add_val;
        }
        public void ResetReqCnt()
        {
            this._req_cnt = 0;
        }

        public string GetUniformId()
        {
            return this._uniform_id;
        }
        public void SetUniformId( string uniform_id )
        {
            this._uniform_id = uniform_id;
        }
        public List<Texture2D> GetTexList()
        {
            return this._tex_list;
        }
        public void SetTexList( List<Texture2D> tex_list )
        {
            this._tex_list = tex_list;
        }
        public override string ToString()
        {
            return string.Format( "{0}:c={1} ", this._uniform_id, this._req_cnt ) + base.ToString(); 
        }
    }

    public class CharaUniform3Mgr {
        private List<CharaUniform3>              _chara_uniform_list;
        private List<CharaUniform3>              _load_req_chara_uniform_list;
        private bool                            _is_load_cmp;
        public CharaUniform3Mgr() {

        }
        /// <summary>
        /// The id is appended unpadded, for example "home" gives "UniformMgr_home". Load start,
        /// completion polling and release all rely on this one key.
        /// </summary>
        private static string CreateAssetKey(string uniform_id)
        {
            return string.Format("UniformMgr_{0}", uniform_id);
        }
        public void Startup()
        {
            this._chara_uniform_list = new List<CharaUniform3>();
            this._load_req_chara_uniform_list = new List<CharaUniform3>();
        }


        /// <summary>
        /// Scans the loaded list only. Ids are compared with string equality, so matching is by
        /// content.
        /// </summary>
        private CharaUniform3 tmp_GetCharaUniformData(string uniform_id)
        {
            for( int i = 0; i< this._chara_uniform_list.Count; ++ i )
            {
                CharaUniform3 data = this._chara_uniform_list[ i ];
                if ( data.GetUniformId() == uniform_id )
                {
                    return data;
                }
            }
            return null;
        }
        private CharaUniform3 tmp_GetLoadReqCharaUniformData( string uniform_id)
        {
            for ( int i = 0; i < this._load_req_chara_uniform_list.Count; ++ i )
            {
                CharaUniform3 data = this._load_req_chara_uniform_list[ i ];
                if ( data.GetUniformId() == uniform_id )
                {
                    return data;
                }
            }
            return null;
        }
        /// <summary>
        /// Pending entries are searched before loaded ones, so repeats while loading add to one
        /// queued entry. For example, two calls with "away" leave a single pending entry with count
        /// 2.
        /// </summary>
        public void AddLoadRequestCharaUniform(string uniform_id)
        {
            if ( this.tmp_GetLoadReqCharaUniformData( uniform_id ) != null ) {
                this.tmp_GetLoadReqCharaUniformData( uniform_id ).AddReqCnt(1);
                return;
            }
            if ( this.tmp_GetCharaUniformData( uniform_id ) != null ) {
                this.tmp_GetCharaUniformData( uniform_id ).AddReqCnt(1);
                return;
            }
            {
                CharaUniform3 data = new CharaUniform3();
                data.SetUniformId( uniform_id );
                data.AddReqCnt(1);
                this._load_req_chara_uniform_list.Add( data );
            }
        }
        /// <summary>
        /// Reads false while a batch is loading and before the first batch, and true once a batch
        /// has moved its entries over.
        /// </summary>
        public bool IsLoadEndCharaUniform()
        {
            return this._is_load_cmp;
        }
        public void StartLoadReqCharaUniformCoroutine( MonoBehaviour mono)
        {
            mono.StartCoroutine( this.StartLoadReqCharaUniformCoroutineFunc( mono ) );
        }
        /// <summary>
        /// Reports whether every pending key has finished. With nothing pending it returns true at
        /// once.
        /// </summary>
        protected bool tmp_IsEndLoadAsset()
        {
            GameLib.GameAssetMgr assetm_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
            for ( int i = 0; i < this._load_req_chara_uniform_list.Count; ++ i )
            {
                CharaUniform3 data = this._load_req_chara_uniform_list[ i ];
                string uniform_id    = data.GetUniformId();
                if ( assetm_mgr.IsEndLoadAsset( CreateAssetKey( uniform_id ) ) == false )
                {
                    return false;
                }
            }
            return true;
        }
        public IEnumerator StartLoadReqCharaUniformCoroutineFunc( MonoBehaviour mono )
        {
            GameLib.GameAssetMgr asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
            // The flag goes false at the start of a batch; ids added during the wait join the list,
            // have their loads started here, and are moved over with it.
            this._is_load_cmp = false;

            // Counts the entries whose loads have started, so the loop inside the wait starts only
            // entries appended since then, and starts each of them once.
            int started = 0;
            for ( ; started < this._load_req_chara_uniform_list.Count; ++ started)
            {
                CharaUniform3 data   = this._load_req_chara_uniform_list[ started ];
                string uniform_id      = data.GetUniformId();
                asset_mgr.StartLoadAsset_CharaUniform3( mono, uniform_id, CreateAssetKey( uniform_id ) );
            }
            while ( this.tmp_IsEndLoadAsset() == false )
            {
                // Suspends the coroutine until the next frame before polling again.
                yield return null;
                for ( ; started < this._load_req_chara_uniform_list.Count; ++ started)
                {
                    string new_id = this._load_req_chara_uniform_list[ started ].GetUniformId();
                    asset_mgr.StartLoadAsset_CharaUniform3( mono, new_id, CreateAssetKey( new_id ) );
                }
            }
            // Every loaded entry receives the two textures "uniform_00" and "uniform_01", at list
            // positions 0 and 1.
            for ( int i =0; i < this._load_req_chara_uniform_list.Count; ++ i)
            {
                CharaUniform3 data   = this._load_req_chara_uniform_list[ i ];
                string uniform_id      = data.GetUniformId();

                List<Texture2D> tex_list = new List<Texture2D>();

                tex_list.Add( asset_mgr.Load2_chara_uniform3<Texture2D>(uniform_id, "uniform_00") );
                tex_list.Add( asset_mgr.Load2_chara_uniform3<Texture2D>(uniform_id, "uniform_01") );
                {
                    data.SetUniformId( uniform_id );
                    data.SetTexList( tex_list );
                    this._chara_uniform_list.Add( data );
                }
            }
            // Pending entries are cleared only after all of them have moved, leaving the list
            // empty for the next batch.
            this._load_req_chara_uniform_list.Clear();
            this._is_load_cmp = true;
        }

        /// <summary>
        /// Gives null for an id that is unknown, still pending or already released.
        /// </summary>
        public CharaUniform3 GetCharaUniform(string uniform_id )
        {
            CharaUniform3 data = this.tmp_GetCharaUniformData( uniform_id );
            if ( data == null )
            {
                return null;
            }
            return data;
        }

        /// <summary>
        /// An id that is not loaded yields a fresh empty list rather than null.
        /// </summary>
        public List<Texture2D> GetCharaUniformTextueList(string uniform_id )
        {
            CharaUniform3 data = this.tmp_GetCharaUniformData( uniform_id );
            if ( data == null )
            {
                return new List<Texture2D>();
            }
            return data.GetTexList();

        }
        /// <summary>
        /// With is_force the count is reset to zero. Without it the count drops by one. For
        /// example, a count of 1 falls to 0, so the asset is released by its key, the entry is
        /// removed and true is returned. A count of 3 falls to 2 and false is returned.
        /// </summary>
        private bool tmpReleaseCharaUniform( CharaUniform3 data, bool is_force)
        {
            GameLib.GameAssetMgr asset_mgr = Singleton<GameLib.GameAssetMgr>.GetInstance();
            
            if ( data == null ) return false;

            if ( is_force )
            {
                data.ResetReqCnt();
            } else
            {
                data.AddReqCnt( -1 );
            }

            string name = CreateAssetKey(data.GetUniformId());
            if ( data.GetReqCnt() <= 0 )
            {
                asset_mgr.ReleaseAsset( name, false );
                this._chara_uniform_list.Remove( data );
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only loaded entries are searched, so an id that is still pending is unaffected.
        /// </summary>
        public void ReleaseCharaUniform(string uniform_id, bool is_force)
        {
            CharaUniform3 data = this.tmp_GetCharaUniformData( uniform_id );
            this.tmpReleaseCharaUniform(data, is_force);  
        }

        /// <summary>
        /// Because every release here is forced, each call removes the entry at the current index.
        /// The index therefore stays at 0 while the list shrinks to empty.
        /// </summary>
        public void ReleaseAll()
        {
            int index = 0;
            while ( index < this._chara_uniform_list.Count )
            {
                CharaUniform3 data = this._chara_uniform_list[ index ];
                if ( this.tmpReleaseCharaUniform(data, true) == false )
                {
                    ++ index;
                }
            }
        }
    }
}
