/*
 * Holds a reference to the password-sent label and nothing else.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForgotPasswordScreen2 : MonoBehaviour {

    public Text PasswordSentLabel;
}
