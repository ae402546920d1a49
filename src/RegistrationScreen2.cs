/*
 * Collects and validates the address part of registration. Start loads country and state names
 * from JSON resources and fills both dropdowns from the dictionary keys. CountryValueChange and
 * StateValueChange store the chosen option text, with carriage returns removed, in
 * _currentCountryValue and _currentStateValue. CheckErrors and the CountryValue and StateValue
 * properties read those cached values. Choosing "United States" turns on the zip and state inputs
 * and makes them required, while any other country turns them off and clears the cached state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utilities;


public class RegistrationScreen2 : MonoBehaviour
{
    public InputField Address1;
    public InputField Address2;
    public InputField City;
    public Dropdown Country;
    public Dropdown State;
    public InputField Zip;

    [SerializeField]
    private GameObject Address1Error;

    [SerializeField]
    private GameObject CityError;

    [SerializeField]
    private GameObject CountryError;

    [SerializeField]
    private GameObject StateError;

    [SerializeField]
    private GameObject ZipError;

    [SerializeField]
    private GameObject StateDisabled;

    [SerializeField]
    private GameObject ZipDisabled;

    [SerializeField]
    private Text AddressTextError;

    [SerializeField]
    private Text AddressCaptionError;

    [SerializeField]
    private Text CityTextError;

    [SerializeField]
    private Text CityCaptionError;

    [SerializeField]
    private Text CountryTextError;

    [SerializeField]
    private Text CountryCaptionError;

    [SerializeField]
    private Text StateTextError;

    [SerializeField]
    private Text StateCaptionError;

    [SerializeField]
    private Text ZipTextError;

    [SerializeField]
    private Text ZipCaptionError;

    /// <summary>
    /// Filled by ReadConfigs; their keys, in enumeration order, become the dropdown option texts.
    /// </summary>
    public Dictionary<string, string> CountryCodes;
    public Dictionary<string, string> StateCodes;
    /// <summary>
    /// Kept in step with the dropdowns only through the two change handlers, so these hold the
    /// stripped text the checks compare against.
    /// </summary>
    string _currentCountryValue = String.Empty;
    string _currentStateValue = String.Empty;

    public string CountryValue { get { return _currentCountryValue; } }
    public string StateValue { get { return _currentStateValue; } }

    /// <summary>
    /// ReadConfigs must run before the dropdowns are filled. Each handler is then called by hand
    /// after value is set to 0, so the caches match the first option even if setting the value
    /// raises no change event.
    /// </summary>
    private void Start()
    {
        ReadConfigs();

        Country.options.Clear();
        Country.options.AddRange(CountryCodes.Keys.Select(country => new Dropdown.OptionData(country)));
        Country.value = 0;
        CountryValueChange(Country.value);

        State.options.Clear();
        State.options.AddRange(StateCodes.Keys.Select(state => new Dropdown.OptionData(state)));
        State.value = 0;
        StateValueChange(State.value);
    }

    /// <summary>
    /// Country counts as an error only while its cache holds the placeholder "Tap to Select". Zip
    /// and state are checked only when the country is "United States". For example, a US country
    /// with zip "  " and the state placeholder shows both the zip and state markers and returns
    /// true. For any other country, zip and state are never checked, and Address2 is never checked
    /// at all.
    /// </summary>
    public bool CheckErrors()
    {
        DisableErrors();
        bool errorsExists = false;

        if (string.IsNullOrEmpty(Address1.text.Trim()))
        {
            Address1Error.SetActive(true);
            Address1Error.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            AddressTextError.color = RegistrationView.ErrorTextColor;
            AddressCaptionError.color = RegistrationView.ErrorTextColor;
            errorsExists = true;
        }

        if (string.IsNullOrEmpty(City.text.Trim()))
        {
            CityError.SetActive(true);
            CityError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            CityTextError.color = RegistrationView.ErrorTextColor;
            CityCaptionError.color = RegistrationView.ErrorTextColor;
            errorsExists = true;
        }

        if (_currentCountryValue == "Tap to Select")
        {
            _currentCountryValue = _currentCountryValue.Replace("\r", string.Empty);
            CountryError.SetActive(true);
            CountryError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
            CountryTextError.color = RegistrationView.ErrorTextColor;
            CountryCaptionError.color = RegistrationView.ErrorTextColor;
            errorsExists = true;
        }

        // Reads the same cached value, so a placeholder country fails the test above and skips
        // this block.
        if (_currentCountryValue == "United States")
        {
            if (Zip.text.Trim() == String.Empty)
            {
                ZipError.SetActive(true);
                ZipError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
                ZipTextError.color = RegistrationView.ErrorTextColor;
                ZipCaptionError.color = RegistrationView.ErrorTextColor;
                errorsExists = true;
            }
            if (string.IsNullOrEmpty(_currentStateValue.Trim()) || _currentStateValue == "Tap to Select")
            {
                StateError.SetActive(true);
                StateError.GetComponentsInChildren<Image>().ForEach(i => i.color = RegistrationView.ErrorFillColor);
                StateTextError.color = RegistrationView.ErrorTextColor;
                StateCaptionError.color = RegistrationView.ErrorTextColor;
                errorsExists = true;
            }
        }

        return errorsExists;
    }

    public void ClearScreen()
    {
        DisableErrors();
        ClearInput();
    }

    public void DisableErrors()
    {
        Address1Error.SetActive(false);
        CityError.SetActive(false);
        CountryError.SetActive(false);
        StateError.SetActive(false);
        ZipError.SetActive(false);

        AddressTextError.color = RegistrationView.NormalTextColor;
        AddressCaptionError.color = RegistrationView.NormalTextColor;
        CityTextError.color = RegistrationView.NormalTextColor;
        CityCaptionError.color = RegistrationView.NormalTextColor;
        CountryTextError.color = RegistrationView.NormalTextColor;
        CountryCaptionError.color = RegistrationView.NormalTextColor;
        StateTextError.color = RegistrationView.NormalTextColor;
        StateCaptionError.color = RegistrationView.NormalTextColor;
        ZipTextError.color = RegistrationView.NormalTextColor;
        ZipCaptionError.color = RegistrationView.NormalTextColor;
    }

    private void ClearInput()
    {
        Address1.text = Zip.text = City.text = Address2.text = String.Empty;
        Country.value = 0;
        State.value = 0;
    }

    /// <summary>
    /// Caches the country text at currentValue with "\r" stripped. It then shows or hides the zip
    /// and state labels, switches input on the zip field and state dropdown, and refreshes or
    /// clears the cached state. The debug log reads the dropdown's own value rather than
    /// currentValue.
    /// </summary>
    public void CountryValueChange(int currentValue)
    {
        _currentCountryValue = Country.options[currentValue].text.Replace("\r", string.Empty);
        Debug.Log(Country.options[Country.value].text);

        if (_currentCountryValue.Equals("United States"))
        {
            ZipTextError.gameObject.SetActive(true);
            ZipCaptionError.gameObject.SetActive(true);
            StateTextError.gameObject.SetActive(true);
            // Shows the currently selected state text in the state field label, and caches it
            // again after a non-US country cleared it.
            StateTextError.text = State.options[State.value].text;
            StateValueChange(State.value);
            StateCaptionError.gameObject.SetActive(true);
            Zip.enabled = true;
            Zip.interactable = true;
            State.interactable = true;
        }
        else
        {
            ZipTextError.gameObject.SetActive(false);
            ZipCaptionError.gameObject.SetActive(false);
            StateTextError.gameObject.SetActive(false);
            StateCaptionError.gameObject.SetActive(false);
            Zip.enabled = false;
            // Clearing this keeps an earlier US state from being reported through StateValue once
            // a non-US country is chosen.
            _currentStateValue = string.Empty;

            Zip.interactable = false;
            State.interactable = false;
        }
    }

    /// <summary>
    /// Reads the option text at curValue and strips "\r", so the cached text can be compared
    /// exactly with "Tap to Select" in CheckErrors.
    /// </summary>
    public void StateValueChange(int curValue)
    {
        var textValue = State.options[curValue].text;
        _currentStateValue = textValue.Replace("\r", string.Empty);
    }

    /// <summary>
    /// Country codes load before state codes. When its resource is missing, each reader logs
    /// through AppLog and falls back to an empty dictionary.
    /// </summary>
    private void ReadConfigs()
    {
        ReadCountryCodes();
        ReadStateCodes();
    }

    private void ReadCountryCodes()
    {
        // Resources.Load returns null when no TextAsset exists at that path under a Resources
        // folder, which is the case tested next.
        var configJSON = Resources.Load<TextAsset>("Configs/CountryCodes");

        if (configJSON == null)
        {
            AppLog.Log("Error. Config CountryCodes was not found!", true);
            CountryCodes = new Dictionary<string, string>();
            return;
        }

        // The text is parsed with JSONObject and turned into a string-to-string map by its
        // ToDictionary method.
        var countryCodesJSON = new JSONObject(configJSON.text);
        CountryCodes = countryCodesJSON.ToDictionary();
    }

    private void ReadStateCodes()
    {
        // Same steps as ReadCountryCodes, applied to the state config and StateCodes.
        var configJSON = Resources.Load<TextAsset>("Configs/StateCodes");

        if (configJSON == null)
        {
            AppLog.Log("Error. Config StateCodes was not found!", true);
            StateCodes = new Dictionary<string, string>();
            return;
        }

        var stateCodesJSON = new JSONObject(configJSON.text);
        StateCodes = stateCodesJSON.ToDictionary();
    }
}
