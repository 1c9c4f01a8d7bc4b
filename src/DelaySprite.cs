/*
 * Swaps the sprite on a SpriteRenderer or UI Image for one loaded from an asset bundle in
 * persistent storage. Every instance shares one static loader and one static cache. Init must give
 * a MonoBehaviour to run coroutines before any request that is not already cached. On Awake an
 * instance asks for its file and sprite name, and a cached file answers at once. Otherwise the
 * loader runs one coroutine per file, collects every request made while it runs, caches the result
 * and then notifies all of them. Each cache entry carries a scene number, so StartNewScene
 * followed by DiscardPrevSceneResource frees the files that the new scene has not asked for again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;

/// <summary>
/// 画像を差し替え時に遅延読み込みを行うスクリプト 
/// </summary>
public class DelaySprite : MonoBehaviour 
{
    public string _imgFileName = string.Empty;
    public string _spriteName = string.Empty;

    public const string ExternalDirectoryOnEditor = "Assets/DelayImage/";
    
    public const string ExternalDirectory = "data/DelaySprite/";

    static private string GetDirectory()
    {
        // Requested file names are appended to this base: the persistent data path, a "/", then
        // "data/DelaySprite/".
        return Common.ApplicationPresistentDataPath + "/" + DelaySprite.ExternalDirectory;
    }

    /// <summary>
    /// This is the host for the load coroutines and stays null until Init is called.
    /// </summary>
    static private MonoBehaviour _coroutineObj = null;
    static private DelayImageResourceLoader _resLoader = new DelaySprite.DelayImageResourceLoader();
    static private DelayImageResourceHolder _dataHolder = new DelaySprite.DelayImageResourceHolder();

    // Init
    static public void Init(MonoBehaviour coroutineObj)
    {
        _coroutineObj = coroutineObj;
        // The loader writes finished loads into the same holder that GetSprite and the cache
        // checks read.
        _resLoader.DataHolder = _dataHolder;
    }

    // Initしているか
    static private bool isInit()
    {
        if (_coroutineObj == null)
        {
            return false;
        }
        return true;
    }

    // 読み込まれたスプライトを取得
    static public Sprite GetSprite(string imgFileName, string spriteName)
    {
            // The holder indexes its dictionaries directly, so asking for a file that is not
            // loaded, or a sprite name the file lacks, throws KeyNotFoundException.
            return _dataHolder.GetSprite(imgFileName, spriteName);
    }

    /// <summary>
    /// スプライトの事前ロード要求
    /// </summary>
    /// <param name="imgFileName">読み込むスプライトファイル名</param>
    static public void RequestLoadImg(string imgFileName)
    {
        // A preload passes no sprite name and no caller, so the file is cached and nobody is
        // notified.
        DelaySprite.RequestLoadImg(imgFileName, null, null);
    }
    /// <summary>
    /// スプライトのロード要求を行う
    /// </summary>
    /// <param name="imgFileName">読み込むスプライトファイル名</param>
    /// <param name="spriteName">画像ファイル名</param>
    /// <param name="delaySprite">呼び出し元</param>
    static private void RequestLoadImg(string imgFileName, string spriteName, DelaySprite delaySprite)
    {
        // A cache hit restamps the entry with the current scene number so the next
        // DiscardPrevSceneResource keeps it, and then answers the caller at once. A miss queues
        // the request with the loader.
        if (_dataHolder.IsExist(imgFileName))
        {
            _dataHolder.UpdateControlNumber(imgFileName);
            if (delaySprite != null)
            {
                Sprite img = _dataHolder.GetSprite(imgFileName, spriteName);
                delaySprite.LoadEndImgCallback(img);
            }
        }
        else
        {
            Common.Log("DelaySprite:RequestLoadImg:" + imgFileName + ":" + spriteName);
            _resLoader.SetImageRequest(imgFileName, spriteName, delaySprite);
        }
    }

    /// <summary>
    /// ロードが終わっているか
    /// </summary>
    /// <returns></returns>
    static public bool isNowLoading()
    {
        // This stays true while any file still has pending requests, not just the most recent one.
        return _resLoader.IsNowLoading;
    }

	static public void LoadingEndInScene()
	{
	}

    // すべて破棄
    static public void DiscardAll()
    {
        _dataHolder.DiscardAll();
    }

    // ピンポイントに破棄
    static public void Discard(string imgFileName)
    {
        _dataHolder.Discard(imgFileName);
    }

	/// <summary>
	/// The holder stamps new entries with the scene number, which starts at 0. Because the previous
	/// number starts at -1, a DiscardPrevSceneResource before the first StartNewScene matches no
	/// entry.
	/// </summary>
	static private int _sceneNumber = 0;
	static private int _prevSceneNumber = -1;
	// 前のシーンで読み込んだリソースを破棄
	static public void DiscardPrevSceneResource()
	{
		_dataHolder.Discard(_prevSceneNumber);
	}
	// 新しいシーンが始まった時に呼ぶ
	// シーン変更後にDS.Init()での呼び出しでも可 
	// 呼ぶタイミングは、前のシーンで使われていたスプリトが新しいシーンで使われる場合は
	// 新しいシーンで「RequestLoadImg」が呼ばれるより前でなければならない
	// 使いやすいタイミングで呼べば良いと思う
	static public void StartNewScene()
	{
		// For example, after the first call the previous number is 0 and the current one is 1.
		// Files loaded earlier keep stamp 0 unless they are requested again, which restamps them
		// to 1. DiscardPrevSceneResource then frees only the entries still stamped 0.
		_prevSceneNumber = _sceneNumber;
		_sceneNumber++;
		_dataHolder.ControlNumber = _sceneNumber;
	}

	static public void EndScene()
	{
	}

    void Awake() 
    {
        // The SpriteRenderer is checked first, and the Image is only consulted when the object has
        // no SpriteRenderer.
        Sprite sprite = null;
        //DefaultSprite
        SpriteRenderer render = this.gameObject.GetComponent<SpriteRenderer>();
        if (render == null)
        {
            Image image = this.gameObject.GetComponent<Image>();
            if (image != null)
            {
                sprite = image.sprite;
            }
        }
        else
        { 
            sprite = render.sprite;
        }
        if (sprite != null)
        {
            // The request is skipped only when the cached sprite for this file and name is already
            // the one shown.
            if( _dataHolder.IsExist(_imgFileName))
            {
                if (_dataHolder.GetSprite(_imgFileName, _spriteName) == sprite)
                {
                    return;
                }
            }
        }

		// A cached file is applied at once. Otherwise the sprite is applied when the load
		// coroutine finishes.
		RequestLoadImg(_imgFileName, _spriteName, this);
    }

    void LoadEndImgCallback(Sprite img)
    {
        // When an object has both components, both get the sprite.
        SpriteRenderer render = this.gameObject.GetComponent<SpriteRenderer>();
        if( render != null )
        {
            render.sprite = img;
        }
        Image image = this.gameObject.GetComponent<Image>();
        if (image != null)
        {
            image.sprite = img;
        }
    }

    // ローディング
    internal class DelayImageResourceLoader
    {
        internal delegate void LoadEndCallback(string fileName, Texture2D tex, Dictionary<string, Sprite>spriteDic);

        /// <summary>
        /// Each record is one pending request; the caller is null for preloads.
        /// </summary>
        private struct SpriteWaitData
        {
            public string _spriteName;
            public DelaySprite _caller;
        }

        private bool _isNowLoading = false;
        private DelayImageResourceHolder _dataHolder = null;
        internal bool IsNowLoading { get { return _isNowLoading; } }
        internal DelayImageResourceHolder DataHolder { 
            get { return _dataHolder; }
            set { _dataHolder = value; }
        }

        /// <summary>
        /// This is keyed by file name. A key is present only while a load coroutine for that file
        /// runs, and the coroutine removes it when done.
        /// </summary>
        private Dictionary<string, List<SpriteWaitData>> _spriteWaitList = new Dictionary<string, List<SpriteWaitData>>();

        public void SetImageRequest(string imgFileName, string spriteName, DelaySprite delayImg)
        {
            SpriteWaitData dataIns = new SpriteWaitData ();
            dataIns._caller = delayImg;
            dataIns._spriteName = spriteName;

            // 呼ばれたのが最初の場合はロード開始
            if (_spriteWaitList.ContainsKey(imgFileName) == false)
            {
                // Only the first request for a file starts a coroutine. Later requests for the
                // same file are appended so that one load serves them all.
                _isNowLoading = true;
                _spriteWaitList[imgFileName] = new List<SpriteWaitData>();
                _spriteWaitList[imgFileName].Add(dataIns);
                _coroutineObj.StartCoroutine(LoadImg(imgFileName));
            }
            // ロード中の場合は待ちリストに登録
            else
            {
                _spriteWaitList[imgFileName].Add(dataIns);
            }
        }

        private IEnumerator LoadImg(string imgFileName)
        {
            string filePath = GetDirectory () + imgFileName;
            string fileFolder = System.IO.Path.GetDirectoryName(filePath);
            string fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            Texture2D tex2D = null;
            Dictionary<string, Sprite> spriteDic = null;

            Common.Log2("--- DelaySprite load:" + filePath);

            // SpriteResourceMaker で作られたAssetBundle内の
            // プレハブにあるスプライトを取得する方式
            string pareFileName = System.IO.Path.GetFileName(imgFileName); //パスから名前のみ取得
            // The directory part of the requested name is dropped here: for example "icons/a.png"
            // becomes GetDirectory() + "dsp_a.dat".
            string assetBundlePath = GetDirectory() + "dsp_" + fileName + ".dat";
            AssetBundle assetBundle = null;

            // AssetBundleの読み込み
            string url = "file://" + assetBundlePath;
            var www2 = new WWW(url);
            // ダウンロード終了までループ
            while (!www2.isDone)
            {
                yield return 0;
            }
            // エラーを吐いていないか
            if (!string.IsNullOrEmpty(www2.error))
            {
                // エラー
                Debug.LogError(www2.error);
            }
            else
            {
                // AssetBundle
                assetBundle = www2.assetBundle;

                // AssetBundleからテクスチャを取り出す
                Texture2D[] textures = assetBundle.LoadAllAssets<Texture2D>();
                // Sprites are registered by asset name, and a later sprite with the same name
                // replaces an earlier one.
                Sprite[] objs = assetBundle.LoadAllAssets<Sprite>();

                // The coroutine pauses one frame here and then carries on without a texture.
                if (textures.Length <= 0)
                {
                    // テクスチャがない？
                    Debug.LogError(" DelaySprite Error : assetBundle has no texture");
                    yield return 0;
                }

                // 後に設定メソッドに参照を持たせるため、スプライトを作る前にTex2D取得
                tex2D = textures.Length > 0 ? textures[0] : null;
                // AssetBundle内のスプライトを名前で登録する
                spriteDic = new Dictionary<string, Sprite>();
                for (int i = 0; i < objs.Length; i++)
                {
                    string name = objs[i].name;
                    spriteDic[name] = objs[i];
                }
            }

            // The result is cached only when the load succeeded; after a load error a later
            // request loads the file again.
            if (spriteDic != null)
            {
                _dataHolder.SetSpriteAssetBundle(imgFileName, tex2D, spriteDic, assetBundle);
            }

            // 待ち状態に登録されていた要求にも返信
            List<SpriteWaitData> spriteWaitDataList = _spriteWaitList[imgFileName];
            // The key is removed before callers are notified, which ends this file's pending
            // state. The global loading flag only clears once no other file is pending.
            _spriteWaitList.Remove(imgFileName);	// 終了したリストを削除
            
            if (_spriteWaitList.Count == 0)
            {
                _isNowLoading = false;
            }
            int n = spriteWaitDataList.Count;

            for (int i = 0; i < n; i++)
            {
                DelaySprite caller = spriteWaitDataList[i]._caller;

                // A caller is null for a preload. Unity's overloaded equality also makes a
                // destroyed component compare as null, so it is skipped.
                if (caller == null)
                {
                    continue;
                }
                string spriteName = spriteWaitDataList[i]._spriteName;
                // spriteDic is null after a load error, so it is checked before the lookup.
                if (spriteDic != null && spriteDic.ContainsKey(spriteName))
                {
                    Sprite sp = spriteDic[spriteName];
                    caller.LoadEndImgCallback(sp);
                }
                else
                {
                    // This is reached when the bundle lacks the requested name or the load failed.
                    Debug.LogWarning("DelaySprite Error :" + caller.name + " has invalid Delay Sprite Name " + imgFileName + ":" + spriteName);
                }
            }

            yield return 0;
        }

        // スプライト作成の為に引数fileNameと同名のtpsファイルに書かれているUV情報を取得し
        // スプライト群を作成して返却する
        private Dictionary<string, Sprite> CreateSpriteList(string fileFolder, string fileName, Texture2D tex)
        {
            Dictionary<string, Sprite> spriteDic = new Dictionary<string, Sprite>();
            // スプライト情報ファイルを探して取得
            string path = fileFolder + "/" + fileName + "_tps.tps";

			System.IO.StreamReader sr = new System.IO.StreamReader(path);

			while (sr.Peek() != -1)
			{
				String line = sr.ReadLine();

				//#から始まるのはコメント
				if (line.IndexOf("#") == 0)
				{
					continue;
				}
				line = line.Trim();
				if (string.IsNullOrEmpty(line))
				{
					continue;
				}

				string[] dataList = line.Split(',');

				string spName = dataList[0];
				int x = int.Parse(dataList[1]);
				int y = int.Parse(dataList[2]);
				int w = int.Parse(dataList[3]);
				int h = int.Parse(dataList[4]);
				float pivx = float.Parse(dataList[5]);
				float pivy = float.Parse(dataList[6]);

				Sprite sp = Sprite.Create(
                    tex,
					new Rect(x,y,w,h),
					new Vector2(pivx,pivy),
					100);

				spriteDic[spName] = sp;
			}
			
			sr.Close();
            return spriteDic;
        }
    }
    
    // データホルダークラス
    internal class DelayImageResourceHolder
    {
        /// <summary>
        /// This is a struct, so a value read from the dictionary is a copy: field changes must be
        /// written back. Discard unloads the bundle together with its loaded assets and destroys
        /// the texture.
        /// </summary>
        struct ResData
        {
            public Texture2D _tex;
            public Dictionary<string, Sprite> _spriteList;
            public int _controlNumber;
            public AssetBundle _asset;
            public void Discard()
            {
                if (_asset != null)
                {
                    _asset.Unload(true);
                    _asset = null;
                }
                if (_tex != null)
                {
                    Texture2D.Destroy(_tex);
                    _tex = null;
                }
                _spriteList = null;
            }
        }

        /// <summary>
        /// This is the stamp given to new or re-requested entries, and StartNewScene sets it.
        /// </summary>
        private int _controlNumber = 0;
        private Dictionary<string, ResData> _holdData = new Dictionary<string, ResData>();

        internal int ControlNumber { set { _controlNumber = value; } }

        internal bool IsExist(string filePath)
        {
            if (_holdData.ContainsKey(filePath))
            {
                return true;
            }
            return false;
        }

        internal void SetSprite(string filePath, Texture2D texture, Dictionary<string, Sprite> spriteList)
        {
            ResData data = new ResData();

            data._tex = texture;
            data._spriteList = spriteList;
            data._controlNumber = _controlNumber;

            _holdData[filePath] = data;
        }

        // ここがDelaySprite.csでロード時に呼ばれ、データを保持している
        internal void SetSpriteAssetBundle(string filePath, Texture2D texture, Dictionary<string, Sprite> spriteList, AssetBundle assetBundle)
        {
            ResData data = new ResData();

            data._tex = texture;
            data._spriteList = spriteList;
            data._controlNumber = _controlNumber;
            data._asset = assetBundle;

            _holdData[filePath] = data;
        }

        internal void UpdateControlNumber(string filePath)
        {
            // The struct is read, changed and stored again because changing the copy alone would
            // not affect the dictionary. A missing key throws, so callers check IsExist first.
            ResData data = _holdData[filePath];
            data._controlNumber = _controlNumber;
            _holdData[filePath] = data;
        }

        internal Sprite GetSprite(string filePath, string spriteName)
        {
            return _holdData[filePath]._spriteList [spriteName];
        }

        // 管理番号が一致するものを破棄
        internal void Discard(int ControlNumber)
        {
            // Entries to keep go into a new dictionary rather than being removed while
            // enumerating, which would throw.
            Dictionary<string, ResData> holderTmp = new Dictionary<string, ResData>();
            foreach (string fileName in _holdData.Keys)
            {
                ResData data = _holdData[fileName];
                if (data._controlNumber == ControlNumber)
                {
                    data.Discard();

                }
                else
                {
                    holderTmp[fileName] = data;
                }
            }
            _holdData = holderTmp;
        }

        internal void Discard(string filePath)
        {
            if (IsExist(filePath) == true)
            {
                // The entry is freed and removed from the cache.
                _holdData[filePath].Discard();
                _holdData.Remove(filePath);
            }
        }

        internal void DiscardAll()
        {
            foreach (string fileName in _holdData.Keys)
            {
                // Discard runs on a struct copy, which is enough because Clear drops every entry
                // afterwards.
                _holdData[fileName].Discard();
            }
            _holdData.Clear();
        }
    }
}
