using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BaseController
{
    protected GameObject m_View;

    public virtual void Open(GameObject view, object viewModel)
    {
        m_View = view;
        m_View.SetActive(true);
    }

    public virtual void Close()
    {
        m_View.SetActive(false);
    }

    /// <summary>
    /// Points the view's full-screen button at one action; the view is reused, so the old one goes.
    /// </summary>
    protected void SetTapAction(UnityAction action)
    {
        Button button = m_View.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(action);
    }
}
