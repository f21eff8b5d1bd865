/*
 * Each public call starts a coroutine that waits ThoiGianMo (0.3) seconds, then loads the scene at
 * the active build index plus one, minus one or unchanged, or quits the application.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Mờ màn hình một chút rồi chuyển scene theo build index, hoặc thoát game
/// </summary>
public class ScreenFaderSingleton : Singleton<ScreenFaderSingleton>
{
    private const float ThoiGianMo = 0.3f;

    public void FadeAndLoadNextLevel()
    {
        StartCoroutine(FadeAndLoad(SceneManager.GetActiveScene().buildIndex + 1));
    }

    public void FadeAndLoadPreviousLevel()
    {
        StartCoroutine(FadeAndLoad(SceneManager.GetActiveScene().buildIndex - 1));
    }

    public void FadeAndReloadLevel()
    {
        StartCoroutine(FadeAndLoad(SceneManager.GetActiveScene().buildIndex));
    }

    public void FadeAndQuitApplication()
    {
        StartCoroutine(FadeAndQuit());
    }

    /// <summary>
    /// The index is fixed when the call is made, before the wait; because the coroutine runs on
    /// this object, disabling or destroying it during the wait cancels the load.
    /// </summary>
    private IEnumerator FadeAndLoad(int buildIndex)
    {
        yield return new WaitForSeconds(ThoiGianMo);
        SceneManager.LoadScene(buildIndex);
    }

    private IEnumerator FadeAndQuit()
    {
        yield return new WaitForSeconds(ThoiGianMo);
        Application.Quit();
    }
}
