/*
 * Scene component exposing the view container and quit-prompt controller to ViewController.
 */
using UnityEngine;

public class ViewRefs : MonoBehaviour
{
    public Transform viewContainer;

	public QuitViewController QuitViewController;
}
