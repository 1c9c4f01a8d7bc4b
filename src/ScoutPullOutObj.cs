/*
 * Lets a physics-driven pooled object carry a SpriteStudio animation: Init builds the animation
 * hidden at 1% scale. Update moves it to this object's position each frame and hides it once the
 * owning burst controller reports it off screen. SetActive shows it and plays a sound effect.
 */
using UnityEngine;

public class ScoutPullOutObj : MonoBehaviour
{
    private const string SSP_URL = "scout_pyon";
    private const string _SE_NAME = "se_0090";

    private SSPUnit _ssp;

    private Library_SpriteStudio.FunctionCallBackPlayEnd _end_func = null;

    /// <summary>
    /// Starts loading, under the caller's key, the same SSP asset that Init later fetches through
    /// Load2_ssp.
    /// </summary>
    public static void LoadSSP(MonoBehaviour mono, string ASSET_LOAD_KEY)
    {
        Singleton<GameLib.GameAssetMgr>.GetInstance().StartLoadAsset_Ssp(mono, SSP_URL, ASSET_LOAD_KEY);
    }

    public void Init(int layer)
    {
        _ssp = new SSPUnit();
        _ssp.LoadFile_fromResourceObj(Singleton<GameLib.GameAssetMgr>.GetInstance().Load2_ssp<GameObject>(SSP_URL, SSP_URL), false, null);
        _ssp._obj.transform.position = Vector3.zero;
        // The animation starts playing here, but its object is deactivated a few lines below until
        // a throw shows it.
        _ssp.AnimationPlay(0, 1, -1, 0f);
        _ssp._obj.layer = layer;
        _ssp._obj.SetActive(false);
        _ssp._obj_ssp.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    private void Update()
    {
        if (_ssp == null || _ssp._obj == null) {
            return;
        }

        // The animation object is separate from this rigidbody's object, so it has to be moved
        // every frame to follow the flight.
        _ssp._obj.transform.position = transform.position;

        // Reaches the controller through its singleton instance, so one must exist while these
        // objects update.
        if (SingletonMonoBehaviour<ScoutCharaPullOut>.Instance.isOutDisp(gameObject)) {
            _ssp._obj.SetActive(false);
        }
    }

    /// <summary>
    /// Called for each throw; showing the object also plays the sound effect every time.
    /// </summary>
    public void SetActive(bool active = true)
    {
        _ssp._obj.SetActive(active);
        if (active) {
            AudioManager.PlaySe(_SE_NAME, "pull_out", false, null);
        }
    }

    public void Delete()
    {
        _ssp.Delete();
    }
}
