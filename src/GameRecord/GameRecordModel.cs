/*
 * Sends the game record request. It builds the server URL for the record endpoint, adds a request
 * with an empty parameter set to the caller's HttpLoader under the given control key, and
 * registers the completion callback before starting.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace GameRecord
{
    public static class GameRecordModel
    {
        /// <summary>
        /// 通信
        /// </summary>
        public static void GetGameRecord(HttpLoader a_http_loader, System.Action<HttpLoader> a_success_method, string a_ctrl_key)
        {
            //サーバURL取得
            string _url = Common.GetWebServerURL( "web/gamerecord/get_game_record.php");

            // No parameters are posted, so the request carries only the endpoint.
            Dictionary<string, object> _post_data = new Dictionary<string, object>();

            //通信開始
            a_http_loader.Startup();

            a_http_loader.AddRequest( a_ctrl_key, _url, _post_data, HttpRequest2.SIMPLE_MODE.NONE, true);

            a_http_loader.SetCmpCallback(a_success_method);
            a_http_loader.StartRequest();
        }
    }
}
