/// <summary>
/// レアリティシステムの確認画面
/// </summary>
public class ConfirmAboutRarityUp : ConfirmBase
{
    //ボタンのアクション
    [UnityEngine.SerializeField]
    Menu.ButtonDialog _buttonRarity = null;    

    void Awake()
    {
        base.Awake();
    }

    // Use this for initialization
    void Start()
    {
        base.Start();

        // Same order as the close button: hide, run the close callback, then run the button's
        // scene action.
        if (_buttonRarity != null)
            _buttonRarity.SetActionFunction(() =>
            {
                Off();
                if (_close != null) _close.Invoke();
                _buttonRarity.ActionScene();
            });
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
    }
}
