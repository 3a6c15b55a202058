/*
 * Contracts for scene, overlay and popup handlers, each with DoDataExchange, plus transition
 * effects and scroll-page callbacks.
 */
using UnityEngine;
using System.Collections;
using Data;

public interface IHandlerBase
{
    void DoDataExchange();
}

public interface IGameScene : IHandlerBase
{
    void OnEnterScene(object param);
    void OnLeaveScene();
}

public interface ITransition
{
    string Name { get; }

    /// <summary>
    /// Runs as a coroutine over duration and calls back when the old scene is left and the new one
    /// entered.
    /// </summary>
    IEnumerator ShowTransitionEffect(float duration, System.Action onDidLeaveScene, System.Action onDidEnterScene);
}

public interface IUIOverlay : IHandlerBase
{
    void OnEnterUIOveray(object param);
    void OnLeaveUIOveray();
}

public interface IPopupWnd : IHandlerBase
{
    void OnEnterPopup(object param);
    void OnLeavePopup();
}

public interface IScrollPage
{
    void OnChangedPage(tk2dUIScrollPage scrollPage, int pageIndex);
    void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

public interface IScrollLevel : IScrollPage
{
    /// <summary>
    /// The implementer must assign enable before returning, since it is an out parameter.
    /// </summary>
    void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}
