/*
 * Receives clicks and presses, each with its button action and edit node.
 */
namespace League2Select{
	public interface TeamEditTeam_IconActInterface {
		void OnClick( ButtonAction btn_act , TeamEditNode edit_node );

		void OnClickPressed( ButtonAction btn_act , TeamEditNode edit_node );
	}
}
