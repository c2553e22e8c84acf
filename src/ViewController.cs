/*
 * Keeps a stack of open UI views driven by EventManager events. Opening a view creates its prefab
 * once, caches it, brings it to the front and pushes the matching controller; closing pops the top
 * controller. An open quit prompt is always closed before any view. A flag tracks whether the main
 * menu is on top, which decides what the back button does.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CONTROLLER FOR THE VIEWS, DELEGATES TASKS AND MAKES LIFE EASIER.
/// </summary>
public class ViewController 
{
    private ViewRefs refs;
    private Dictionary<Views, RectTransform> viewDict;
    /// <summary>
    /// Holds controllers rather than views, and GetController reuses instances, so the same
    /// controller can appear in the stack more than once.
    /// </summary>
    private Stack<BaseController> viewStack; 
    private bool isMainMenuOpen = true;
    /// <summary>
    /// While true, back presses are ignored; every pop in OnCloseView clears it.
    /// </summary>
    private bool restrictBackButton;
   
    /// <summary>
    /// CONTROLLERS.
    /// </summary>
    private MainMenuController mainMenuController;
    private LevelCompleteController levelCompleteController;
    private QuitViewController quitViewController;
    private SettingsController settingsController;

    //CTOR
    public ViewController()
    {
        // GameRefs.Instance must be ready before this constructor runs.
        this.refs = GameRefs.Instance.viewRefs;
        this.quitViewController = refs.QuitViewController;
        Initialize();
    }

    //INITIALIZE
    private void Initialize()
    {
        viewDict = new Dictionary<Views, RectTransform>();
        viewStack = new Stack<BaseController>();
        settingsController = new SettingsController();
        InitializeEvents();
    }

    //EVENTS
    private void InitializeEvents()
    {
        EventManager.OnOpenView += OnOpenView;
        EventManager.OnCloseView += OnCloseView;
        EventManager.OnBackButtonPressed += BackButtonPressed;
    }
    private void OnOpenView(Views id, object viewModel = null)
    {
        // True only while MainMenu is the top view, so back on any other single open view closes
        // it instead of showing the quit prompt.
        isMainMenuOpen = id == Views.MainMenu;
        if (viewDict.ContainsKey(id) == false)
        {
            // The prefab is loaded by the enum name under "Views/", so each Views value used needs
            // a matching resource; the instance is created inactive.
            RectTransform rectTrans = UnityEngine.Object.Instantiate(Resources.Load<RectTransform>("Views/" + id.ToString()), refs.viewContainer);
            rectTrans.gameObject.SetActive(false);
            rectTrans.transform.SetParent(refs.viewContainer);
            rectTrans.transform.localScale = Vector3.one;
            viewDict.Add(id, rectTrans);
        }
        var view = viewDict[id];
        // Moving the view to the last sibling draws it above the other views in the container.
        view.transform.SetAsLastSibling();
        BaseController viewController = GetController(id);
        viewController.Open(view.gameObject, viewModel);
        viewStack.Push(viewController);
    }
    /// <summary>
    /// GET CONTROLLER FOR THE VIEW
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private BaseController GetController(Views id)
    {
        switch (id)
        {
            case Views.MainMenu:
                if (mainMenuController == null) mainMenuController = new MainMenuController();
                return mainMenuController;
            case Views.LevelComplete:
                if (levelCompleteController == null) levelCompleteController = new LevelCompleteController();
                return levelCompleteController;
            // Any id other than MainMenu gets the level-complete controller.
            default:
                if (levelCompleteController == null) levelCompleteController = new LevelCompleteController();
                return levelCompleteController;
        }
    }
    private void OnCloseView()
    {
        if (quitViewController.IsOpen())
        {
            quitViewController.Close();
        }
        else if (viewStack.Count >= 1)
        {
            restrictBackButton = false;
            BaseController viewController = viewStack.Pop();
            // The flag is recomputed from the new top; popping LevelComplete from above MainMenu
            // sets it true.
            isMainMenuOpen = viewStack.Count > 0 && viewStack.Peek() == mainMenuController;
            viewController.Close();
        }
    }
    /// <summary>
    /// If the quit prompt is open, the first pass only closes it, and the loop continues until the
    /// stack is empty.
    /// </summary>
    public void CloseAllViews()
    {
        isMainMenuOpen = false;
        while(viewStack.Count > 0)
        {
            OnCloseView();
        }
    }
    public void OpenView(Views id)
    {
        isMainMenuOpen = true;
        OnOpenView(id);
    }
    public void ShowQuitScreen()
    {
        quitViewController.Open();
    }
    private void BackButtonPressed()
    {
        if (restrictBackButton) return;
        if (quitViewController.IsOpen())
        {
            quitViewController.Close();
        }
        else if (viewStack.Count == 1 && isMainMenuOpen)
        {
            ShowQuitScreen();
        }
        else if(viewStack.Count==0 && !isMainMenuOpen )
        {
            if (MSPluginManager.Instance.ShowUndoBtn)
            {
                EventManager.DoFireUndoLastMoveEvent();
            }
        }
        else
        {
            // Reached with two or more open views, or with one view that is not the main menu.
            OnCloseView();
        }
    }

}
