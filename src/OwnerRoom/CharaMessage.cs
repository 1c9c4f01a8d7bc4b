/*
 * Shows a random line and face on the owner-room navigator character when it is clicked. Start
 * fills four fixed lines, and each click picks one of them plus a face, but only when a NaviChara
 * sits on the same object.
 */
using GameLib;
using System;
using UnityEngine;


namespace OwnerRoom
{
    public class CharaMessage : MonoBehaviour
    {
        private string[]    _chara_message_list;
        private int         _rnd_index;
        private string[]    _chara_face_list;
        private string      _chara_tmp_message = string.Empty;
        //---------------------------------------------


        private void Start()
        {
            _chara_message_list = new string[4];
            _chara_message_list[0] = "リーグ戦でライバルをボコボコ\nにするのじゃ！";
            _chara_message_list[1] = "ウム！\nたまには経営でもしてみてはど\nうじゃ！";
            _chara_message_list[2] = "退屈じゃ！\n選手の特訓でも見てくるかのぉ\n～！";
            _chara_message_list[3] = "ライバルも強くなってきたのぉ\n～！スカウトで選手を補強する\nのじゃ！";

            _chara_face_list = new string[4];
            _chara_face_list[0] = "1";
            _chara_face_list[1] = "2";
            _chara_face_list[2] = "3";
            _chara_face_list[3] = "4";
        }


        // オーナールームのキャラのメッセージ
        private void OnMouseUpAsButton()
        {
            NaviChara naviChara = gameObject.GetComponent<NaviChara>();
            if (naviChara != null)
            {
                // メッセージ
                int tickCount = Environment.TickCount;
                // A new Random is seeded from TickCount on every click, and Next(4) gives 0 to 3;
                // two clicks with the same TickCount value pick the same line.
                System.Random random = new System.Random(tickCount);
                _rnd_index = random.Next(4);
                _chara_tmp_message = _chara_message_list[_rnd_index];

                // メッセージ更新
                naviChara._chara.InitFace(UnityEngine.Random.Range(1, 10).ToString());
                // The face above comes from the int overload of Range, which excludes its upper
                // bound, so face ids run from 1 to 9.
                naviChara._msg.SetMessage(_chara_tmp_message, null);
            }
        }
    }
}
