/*
 * Builds three tournament bars under this object from a Resources prefab. It stacks them downward
 * from a fixed start height and fills each bar's four labels with the bar's index written three
 * times.
 */
using UnityEngine;
using LitJson;

namespace GameRecord
{
    public class GameRecordTournamentInfo : MonoBehaviour
    {
        public void SetTournamentData(JsonData tournament_data_json)
        {
            float posY = -0.94f;
            // The bars land at local y = -0.94, -1.34 and -1.74, each 0.40 below the one before.
            for (int i = 0; i < 3; i++)
            {
                GameObject targetObj = (GameObject)Instantiate(Resources.Load("Prefabs/GameRecord/tournament_bar"));
                

                GameRecordTournamentBar prefab = targetObj.GetComponent<GameRecordTournamentBar>();
                // For i = 1, every label reads "111".
                prefab.SetBarText(0, i.ToString() + i.ToString() + i.ToString());
                prefab.SetBarText(1, i.ToString() + i.ToString() + i.ToString());
                prefab.SetBarText(2, i.ToString() + i.ToString() + i.ToString());
                prefab.SetBarText(3, i.ToString() + i.ToString() + i.ToString());
                // Assigning transform.parent keeps the world position, which is why localPosition
                // is set afterwards.
                targetObj.transform.parent = this.transform;
                targetObj.transform.localPosition = new Vector3(0.0f, posY, 0.0f);
                posY += -0.40f;
            }
        }
    }
}
