using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quit prompt: yes quits the application, no closes the prompt.
/// </summary>
public class QuitViewController : MonoBehaviour
{
    public Button m_YesButton;
    public Button m_NoButton;

    private void Awake()
    {
        m_YesButton.onClick.AddListener(Application.Quit);
        m_NoButton.onClick.AddListener(Close);
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public bool IsOpen()
    {
        return gameObject.activeSelf;
    }
}
