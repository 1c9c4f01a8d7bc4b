/*
 * Confirmation window for auto team editing: shows the preset title and condition, and on OK asks
 * the team select scene to build the deck.
 */
using UnityEngine;

namespace Team {
public class AutoEditConfirmWindow : SingletonMonoBehaviour<AutoEditConfirmWindow>
{
    [SerializeField]
    private TextUnit _title;            // タイトル

    [SerializeField]
    private TextUnit _text_info;        // 編成条件

    [SerializeField]
    private ButtonAction _btn_ok;        // 決定ボタン

    [SerializeField]
    private GameObject _window_obj;


    public void Init(int id, string title, string text_info)
    {
        _title.SetText(title + "で編成します！");
        _text_info.SetText(text_info);

        if (_btn_ok != null) {
            // The lambda keeps the id passed in; OK runs AutoDeck on the current scene manager
            // cast to TeamSelectManager, resets the button and destroys the window object.
            _btn_ok.SetActionFunction(() =>
            {
                ((TeamSelectManager)CommonManager.Instance).AutoDeck(id);
                _btn_ok.ResetState();
                Destroy(_window_obj);
            });
        }
    }
}
}
