/*
 * Shows a notice-count badge. The number text is always written, and then the two backs and the
 * text renderer are switched on or off by the count.
 */
using UnityEngine;


public class NoticeIcon : MonoBehaviour
{
    [SerializeField]
    private TextUnit _textNum = null;

    [SerializeField]
    private GameObject _backSmall = null;

    [SerializeField]
    private GameObject _backLarge = null;

    // ---------------------------------------------
    // initialize
    // ---------------------------------------------
    void Start()
    {
    }


    // ---------------------------------------------
    // update
    // ---------------------------------------------
    void Update()
    {
    }


    public void setNum(int num)
    {
        _textNum.SetText(num.ToString());

        // お知らせの数によって背景を変更
        if (num >= 10)
        {
            // Counts of 10 or more and any other nonzero count, negatives included, get the same
            // result: the large back and the number are shown and the small back is hidden.
            _backSmall.GetComponent<Renderer>().enabled = false;
            _backLarge.GetComponent<Renderer>().enabled = true;
            _textNum.GetComponent<Renderer>().enabled = true;
        }
        else if (num != 0)
        {
            _backSmall.GetComponent<Renderer>().enabled = false;
            _backLarge.GetComponent<Renderer>().enabled = true;
            _textNum.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            // Zero hides both backs and the number. _backSmall is hidden in every branch.
            _backSmall.GetComponent<Renderer>().enabled = false;
            _backLarge.GetComponent<Renderer>().enabled = false;
            _textNum.GetComponent<Renderer>().enabled = false;
        }
    }
}
