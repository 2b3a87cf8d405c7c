/*
 * Runs the startup screen. It initializes the base systems, holds SDK setup until the privacy
 * policy is accepted, and advances LoadingBar by one unit as each step finishes: policy
 * acceptance, the PlayFab login result and the remote settings fetch. LoadingBar's completion hook
 * plays a sound and then either reveals the play button or moves straight on to the next scene.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingDialog : MonoBehaviour
{
    public string NextSceneName = string.Empty;

    public ProgressBar LoadingBar;

    public Button PlayButton;

    public Dialog PrivacyPolicyDialog;

    public Image Logo;

    public AudioClip DoneAudioClip;

    private void Start()
    {
        // Subscribed in Start and removed in OnDestroy, whereas the login handler follows enable
        // and disable.
        RemoteSettings.Completed += RemoteSettingsUpdateCompleted;

        Base.Initialize(false);

        if (PlayButton)
        {
            PlayButton.gameObject.SetActive(false);
        }

        LoadingBar.OnComplete = OnLoadingComplete;

        // SDKs start only once the policy is accepted; otherwise the policy dialog waits for
        // AcceptPrivacyPolicy to do both steps.
        if (Player.Instance.GetPlayerData().AcceptedPolicy)
        {
            LoadingBar.AddProgress(1.0f);

            Base.Instance.InitializeSDKs();
        }
        else
        {
            PrivacyPolicyDialog.OpenDialog();
        }
    }

    private void OnEnable()
    {
        PlayFabManager.OnLogin += OnPlayfabLoginResult;
    }

    private void OnDisable()
    {
        PlayFabManager.OnLogin -= OnPlayfabLoginResult;
    }

    private void OnDestroy()
    {
        RemoteSettings.Completed -= RemoteSettingsUpdateCompleted;
    }

    public void OpenPrivacyPolicy()
    {
        Application.OpenURL("http://studio.example/Privacy-Policy/");
    }

    public void AcceptPrivacyPolicy()
    {
        Base.Instance.InitializeSDKs();

        Player.Instance.GetPlayerData().AcceptedPolicy = true;

        LoadingBar.AddProgress(1.0f);

        GameAnalytics.TrackCustomEvent("PrivacyPolicy", new Dictionary<string, object> { { "accepted", true } });
        Player.Instance.SendNewPlayerEvent();
    }

    private void OnPlayfabLoginResult(bool success)
    {
        // Counts the login step whether or not the login succeeded.
        LoadingBar.AddProgress(1.0f);

        GameAnalytics.TrackCustomEvent("SocialLogin", new Dictionary<string, object> { { "success", success } });
    }

    public void RemoteSettingsUpdateCompleted(bool wasUpdatedFromServer, bool settingsChanged, int serverResponse)
    {
        LoadingBar.AddProgress(1.0f);
    }

    public void OnLoadingComplete()
    {
        if (DoneAudioClip)
        {
            AudioManager.Instance.EffectsSource.PlayOneShot(DoneAudioClip);
        }

        GameAnalytics.TrackCustomEvent("LoadingComplete");

        if (PlayButton)
        {
            PlayButton.gameObject.SetActive(true);

            Logo.rectTransform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1);
        }
        else
        {
            // Without a play button, the 0.3 s logo punch plays and then Continue runs
            // automatically.
            DOTween.Sequence()
                .Append(Logo.rectTransform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 10, 1))
                .AppendCallback(Continue);
        }
    }

    public void Continue()
    {
        // An empty scene name leaves the player on this screen.
        if (NextSceneName != string.Empty)
        {
            Base.Instance.LoadScene(NextSceneName);
        }
    }
}
