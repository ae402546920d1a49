/*
 * Validates the one email field of a password-reset form and shows its error state. CheckErrors
 * first clears any earlier error through DisableErrors. For a blank or invalid address it then
 * turns on the field's marker, recolours the caption and text, and puts a fixed message in the
 * shared error label. ResetScreen returns the form to empty and error-free.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class ForgotPasswordScreen1 : MonoBehaviour
{
    private const string WrongEmailErrorText = "Please enter a valid email address";

    public InputField ResetPasswordEmail;

    [SerializeField]
    private GameObject _resetPasswordError;

    [SerializeField]
    private Text _resetPasswordCaption;

    [SerializeField]
    private Text _resetPasswordText;

    [SerializeField]
    private Text _errorLabel;

    /// <summary>
    /// Returns true when the text trims to empty or Validator.EmailIsValid rejects it. For example,
    /// "   " fails the trim test before the validator is called.
    /// </summary>
    public bool CheckErrors()
    {
        DisableErrors();
        bool errorsExists = false;

        if (string.IsNullOrEmpty(ResetPasswordEmail.text.Trim()) || !Validator.EmailIsValid(ResetPasswordEmail.text))
        {
            _resetPasswordError.SetActive(true);
            _resetPasswordError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            _resetPasswordCaption.color = RegistrationView.ErrorTextColor;
            _resetPasswordText.color = RegistrationView.ErrorTextColor;

            ShowError(WrongEmailErrorText);
            return true;
        }

        return errorsExists;
    }

    public void ResetScreen()
    {
        DisableErrors();
        ClearInputs();
    }

    public void ShowError(string error)
    {
        _errorLabel.gameObject.SetActive(true);
        _errorLabel.text = error;
    }

    /// <summary>
    /// The marker's Image colours are left as they are; hiding the marker object takes them out of
    /// view.
    /// </summary>
    private void DisableErrors()
    {
        _resetPasswordError.SetActive(false);
        _resetPasswordCaption.color = RegistrationView.NormalTextColor;
        _resetPasswordText.color = RegistrationView.NormalTextColor;
        _errorLabel.gameObject.SetActive(false);
    }

    private void ClearInputs()
    {
        ResetPasswordEmail.text =  string.Empty;
    }
}
