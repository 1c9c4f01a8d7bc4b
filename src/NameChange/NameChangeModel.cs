/*
 * Sends a team-name update to the same endpoint as NameChangeChangeButton through one
 * HttpRequest2, passing the fail and success callbacks straight through.
 */
using System;

using UnityEngine;

namespace NameChange
{
    public static class NameChangeModel
    {

        // チーム名を更新する     
		public static void UpdateTeamName( Action<HttpRequest2> a_fail_method = null, Action<HttpRequest2> a_success_method = null, string team_name = null )
		{
			HttpRequest2 request = new HttpRequest2();
			request.Startup();
			request.Url = Common.GetWebServerURL( "web/namechange/exe_name_change.php" );
            // team_name is sent as given, without the Base64 encoding the button applies.
            request.Field[ "team_name" ] = team_name;

			request.SetCallBack( a_fail_method, a_success_method );
			request.ConnectionWithRequest();
		}
    }
}
