/*
 * Checks the personal-details fields on the first registration screen and marks each field that
 * fails. CheckErrors clears all markers, then tests each field on its own. Every problem is
 * therefore shown at once rather than only the first, and the result is true if any test failed.
 * Telephone and WhereFindUs are cleared but never checked. ClearScreen resets both markers and
 * inputs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public class RegistrationScreen1 : MonoBehaviour
{
    public InputField FirstName;
    public InputField LastName;
    public InputField Telephone;
    public InputField Email;
    public Dropdown WhereFindUs;
    public Toggle Male;
    public Toggle Female;
    public Toggle LeftHandToggle;
    public Toggle RightHandToggle;

    [SerializeField]
    private GameObject _fNameError;

    [SerializeField]
    private GameObject _lNameError;

    [SerializeField]
    private GameObject _emailError;

    [SerializeField]
    private GameObject _genderError;

    [SerializeField]
    private GameObject _handsError;

    [SerializeField]
    private Text _fNameCaption;

    [SerializeField]
    private Text _fNameText;

    [SerializeField]
    private Text _lNameCaption;

    [SerializeField]
    private Text _lNameText;

    [SerializeField]
    private Text _emailCaption;

    [SerializeField]
    private Text _emailText;

    /// <summary>
    /// A field is required when it is a first or last name that must be non-blank after trimming,
    /// or an email that must be non-blank and accepted by Validator.EmailIsValid. Each gender pair
    /// and hand pair also needs at least one toggle on. For example, filled names, an email the
    /// validator rejects and no hand chosen return true with both the email and hand markers shown.
    /// </summary>
    public bool CheckErrors()
    {
        DisableErrors();
        bool errorsExists = false;

        if (string.IsNullOrEmpty(FirstName.text.Trim()))
        {
            _fNameError.SetActive(true);
            _fNameError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            _fNameCaption.color = RegistrationView.ErrorTextColor;
            _fNameText.color = RegistrationView.ErrorTextColor;
            errorsExists = true;
        }

        if (string.IsNullOrEmpty(LastName.text.Trim()))
        {
            _lNameError.SetActive(true);
            _lNameError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            _lNameCaption.color = RegistrationView.ErrorTextColor;
            _lNameText.color = RegistrationView.ErrorTextColor;
            errorsExists = true;
        }

        if (string.IsNullOrEmpty(Email.text.Trim()) || !Validator.EmailIsValid(Email.text))
        {
            _emailCaption.color = RegistrationView.ErrorTextColor;
            _emailText.color = RegistrationView.ErrorTextColor;
            _emailError.SetActive(true);
            _emailError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            errorsExists = true;
        }

        // Gender and hand errors only show a marker with its fill colour, because these groups
        // have no caption or text fields to recolour.
        if (Male.isOn == false && Female.isOn == false)
        {
            _genderError.SetActive(true);
            _genderError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            errorsExists = true;
        }

        if (LeftHandToggle.isOn == false && RightHandToggle.isOn == false)
        {
            _handsError.SetActive(true);
            _handsError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            errorsExists = true;
        }

        return errorsExists;
    }

    public void ClearScreen()
    {
        DisableErrors();
        ClearInput();
    }

    /// <summary>
    /// Public so callers can clear the markers without wiping what was typed; ClearScreen pairs it
    /// with ClearInput.
    /// </summary>
    public void DisableErrors()
    {
        _fNameError.SetActive(false);
        _lNameError.SetActive(false);
        _emailError.SetActive(false);
        _genderError.SetActive(false);
        _handsError.SetActive(false);
        _fNameCaption.color = RegistrationView.NormalTextColor;
        _fNameText.color = RegistrationView.NormalTextColor;
        _lNameCaption.color = RegistrationView.NormalTextColor;
        _lNameText.color = RegistrationView.NormalTextColor;
        _emailCaption.color = RegistrationView.NormalTextColor;
        _emailText.color = RegistrationView.NormalTextColor;
    }

    private void ClearInput()
    {
        FirstName.text = Email.text = Telephone.text = LastName.text = string.Empty;
        // Returns the dropdown to its first option, index 0.
        WhereFindUs.value = 0;
        Male.isOn = Female.isOn = false;
        LeftHandToggle.isOn = RightHandToggle.isOn = false;
    }
}
