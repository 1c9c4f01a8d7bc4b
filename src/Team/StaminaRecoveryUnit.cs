using UnityEngine;

namespace Team
{
    /// <summary>
    /// ダイアログで表示するスタミナ回復アイテムを操作する
    /// </summary>
    public class StaminaRecoveryUnit : MonoBehaviour
    {
        /// <summary>
        /// スタミナ回復ウィンドウ
        /// </summary>
        [SerializeField]
        StaminaConfirmWindow _staminaWindow;


        /// <summary>
        /// No setup is done here; the unit only holds the window reference.
        /// </summary>
        public void Init()
        {

        }


        // Use this for initialization
        private void Start()
        {

        }

        // Update is called once per frame
        private void Update()
        {

        }

    }
}
