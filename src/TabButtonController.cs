/*
 * Gives the tab at index the selected sprite and every other tab the normal one; an index outside
 * the array, e.g. -1, leaves all of them normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabButtonController : MonoBehaviour
{
    [SerializeField]
    private Image[] tabButtons_;
    [SerializeField]
    private Sprite selectedSprite_;
    [SerializeField]
    private Sprite normalSprite_;

    public void SelectTabButton(int index)
    {
        for (int i = 0; i < tabButtons_.Length; ++i)
        {
            tabButtons_[i].sprite = i == index ? selectedSprite_ : normalSprite_;
        }
    }
}
