/// <summary>
/// レアリティシステムの確認画面
/// </summary>
public class ConfirmAboutRarity : ConfirmBase
{
    //ボタンのアクション
    [UnityEngine.SerializeField]
    Menu.ButtonDialog _buttonRarityUp = null;

    void Awake()
    {
        base.Awake();
    }
	// Use this for initialization
    void Start()
    {
        base.Start();

        // The action closes this dialog and runs the close callback before ActionScene, so the
        // dialog is gone before the new scene action starts.
        if (_buttonRarityUp != null)
            _buttonRarityUp.SetActionFunction(() =>
            {
                Off();
                if (_close != null) _close.Invoke();
                _buttonRarityUp.ActionScene();
            });

    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
    
}
