/*
 * Runs a sign-in panel whose layout sets its mode: while the confirm-password container is hidden
 * it signs in, and once that container is shown it registers. Both actions check the fields here,
 * then pass the email and password to the shared FirebaseManager with callbacks that show
 * localized notices.
 */
using UnityEngine;
using UnityEngine.UI;
using TienLen.NgonNgu;
using Firebase.Auth;
using System.Collections.Concurrent;
using System;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute { public MonoPInvokeCallbackAttribute(Type type) { } }

public class LoginPopup : MonoBehaviour
{
    public InputField EmailField;
    public InputField PassField, ConfirmPassField;
    public Button LoginButton;
    public Text LoginText, SignupText;

    /// <summary>
    /// Runs each time the panel becomes active, so the labels are read again from NgonNguFactory
    /// whenever it reopens.
    /// </summary>
    public void OnEnable() {
        SetText();
    }

    void SetText() {
        LoginText.text = NgonNguFactory.Instance.Signin;
        SignupText.text = NgonNguFactory.Instance.Signup;
    }

    public void Login() {
        // Only empty strings are rejected; input made only of spaces still reaches the service.
        if (EmailField.text.Length == 0 || PassField.text.Length == 0) {
            NotiBoard.FadeText(NgonNguFactory.Instance.EnterEmailAndPass);
            return;
        }

        Singleton<FirebaseManager>.Instance.SigninAsync(EmailField.text, PassField.text, 
        () => {
            NotiBoard.OpenNoti(NgonNguFactory.Instance.LoginSuccessful, NgonNguFactory.Instance.Signin, null);
            // The panel closes only on success; after a failure it stays open and keeps what was
            // typed.
            gameObject.SetActive(false);
        }, () => {
            NotiBoard.OpenNoti(NgonNguFactory.Instance.LoginFailed, NgonNguFactory.Instance.Signin, null);
        });
    }

    public void CreateAccount() {
        // The first press only shows the confirm field's container and hides the sign-in button;
        // registering takes a second press.
        if (!ConfirmPassField.transform.parent.gameObject.activeSelf) {
            ConfirmPassField.transform.parent.gameObject.SetActive(true);
            LoginButton.gameObject.SetActive(false);
            return;
        }

        if (EmailField.text.Length == 0 || PassField.text.Length == 0 || ConfirmPassField.text.Length == 0) {
            NotiBoard.FadeText(NgonNguFactory.Instance.EnterEmailAndPass);
            return;
        }

        if (PassField.text != ConfirmPassField.text) {
            NotiBoard.FadeText(NgonNguFactory.Instance.VerifyPassFailed);
            return;
        }

        Singleton<FirebaseManager>.Instance.CreateAccountEmail(EmailField.text, PassField.text, 
        () => {
            NotiBoard.OpenNoti(NgonNguFactory.Instance.SignupSuccessful, NgonNguFactory.Instance.Signup, null);
            // Brings back the sign-in layout, so the next press starts again at the reveal step;
            // the fields are not cleared.
            ConfirmPassField.transform.parent.gameObject.SetActive(false);
            LoginButton.gameObject.SetActive(true);
        }, () => {
            NotiBoard.OpenNoti(NgonNguFactory.Instance.SignupFailed, NgonNguFactory.Instance.Signup, null);
        });
    }
}
