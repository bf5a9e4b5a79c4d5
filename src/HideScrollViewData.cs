/*
 * Hides or shows a scroll area's images and scrollbar with the component's enabled state, and
 * turns off raycasts while hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideScrollViewData : MonoBehaviour
{
    public Image parent;
    public Image child;
    public ScrollRect _scrollView;
    public Scrollbar _scrollBar;

    #region UnityFunctions
    void OnEnable()
    {
        parent.enabled = true;
        parent.raycastTarget = true;

        child.enabled = true;
        child.raycastTarget = true;

        _scrollView.verticalScrollbar = _scrollBar;
        _scrollBar.gameObject.SetActive(true);
    }
    void OnDisable()
    {
        parent.enabled = false;
        parent.raycastTarget = false;

        child.enabled = false;
        child.raycastTarget = false;

        // The scroll view is unlinked from the scrollbar while hidden and linked again in
        // OnEnable.
        _scrollView.verticalScrollbar = null;
        _scrollBar.gameObject.SetActive(false);
    }
    #endregion

}
