/*
 * Holds the text labels of one tournament bar and sets a label's text by index; an index outside
 * the array throws.
 */
using UnityEngine;

namespace GameRecord
{
    public class GameRecordTournamentBar : MonoBehaviour
    {
        [SerializeField]
        private TextUnit[] _bar;

        void Start()
        {
        }

        void Update()
        {
        }

        public void SetBarText(int index, string text)
        {
            _bar[index]._text = text;
        }
    }
}
