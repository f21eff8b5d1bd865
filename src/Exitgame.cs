/*
 * On Escape, asks for confirmation before leaving. From a scene whose name contains MenuStart it
 * may first show a rate-us prompt and then offers to quit the app. From a Play scene it offers to
 * return to the previous level. Every confirmed exit goes through ScreenFaderSingleton, so the
 * screen fades before the quit or load.
 */
using UnityEngine;
using TienLen.NgonNgu;
using UnityEngine.SceneManagement;
using TienLen;

public class ExitGame : MonoBehaviour {
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Scene activeScene = SceneManager.GetActiveScene();
            if (activeScene.name.Contains("MenuStart"))
            {
                ThoatMenuStart();
            }
            if (SceneManager.GetActiveScene().name.Contains("Play"))
            {
                ThoatPlay();

            }
        }
    }
    public void ThoatMenuStart()
	{

		// The rate prompt appears only after enough games and while the rate_us switch is on. The
		// first two callbacks turn the switch off so the prompt is not shown again, while the
		// third leaves it on. Every path except opening the feedback link ends at the quit
		// confirmation.
		if (GameManager.Instance.SoVanDaChoi >= Const.SoVanBaiChoiDeReview && Switcher.Get("rate_us"))
		{
			NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.RateUsRequire, "Ok", NgonNguFactory.Instance.No, NgonNguFactory.Instance.Later, NgonNguFactory.Instance.RateUs, () =>
			{
				Switcher.Set("rate_us", false);

				Application.OpenURL("market://details?id=" + Application.identifier);
				NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.ExitGame, () =>
				{
					Singleton<ScreenFaderSingleton>.Instance.FadeAndQuitApplication();
				});
			}, () =>
			{
				Switcher.Set("rate_us", false);
				NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.FeedbackRequire, () =>
				{
					Application.OpenURL(NgonNguFactory.Instance.ReportLink);
				}, () =>
				{
					NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.ExitGame, () =>
					{
						Singleton<ScreenFaderSingleton>.Instance.FadeAndQuitApplication();
					});
				});
			}, () =>
			{
				NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.ExitGame, () =>
				{
					Singleton<ScreenFaderSingleton>.Instance.FadeAndQuitApplication();
				});
			});

		}
		else
		{
			NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.ExitGame, () =>
			{
				Singleton<ScreenFaderSingleton>.Instance.FadeAndQuitApplication();
			});
		}
	}
	public void ThoatPlay()
	{
		NotiBoard.OpenNotiChoosen(NgonNguFactory.Instance.BackToMenu, () =>
		{
			Singleton<ScreenFaderSingleton>.Instance.FadeAndLoadPreviousLevel();
		});
	}
}
