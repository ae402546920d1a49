/*
 * Keeps the activity type, start time, user and grouped shots passed to Show until the export
 * button is pressed. The export then reads the notes typed since, hands everything to the PDF
 * generator with an iTextSharp service, and hides the popup. Show clears the notes each time, so
 * text never carries over from an earlier opening.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The export popup of the shot history: the player may type notes, then Export writes the PDF
/// under persistentDataPath/Export and shows it in the file browser.
/// </summary>
public class ShotsHistoryExportView : MonoBehaviour
{
    [SerializeField] private InputField _notesInputField;
    [SerializeField] private Button _exportButton;
    [SerializeField] private Button _closeButton;

    private string _activityType;
    private string _activityStartTime;
    private string _user;
    private List<SessionDataSort> _data;

    private void Awake()
    {
        _exportButton.onClick.AddListener(OnExportButtonClick);
        _closeButton.onClick.AddListener(Hide);
    }

    public void Show(string activityType, string activityStartTime, string user, List<SessionDataSort> data)
    {
        _activityType = activityType;
        _activityStartTime = activityStartTime;
        _user = user;
        _data = data;
        _notesInputField.text = string.Empty;
        gameObject.SetActive(true);
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    private void OnExportButtonClick()
    {
        // The generator returns only once the file is complete, so the popup closes after the PDF
        // has been written.
        new ShotsHistoryPdfExportController().Export(_activityType, _activityStartTime, _user, _notesInputField.text, _data);
        Hide();
    }

    private class ShotsHistoryPdfExportController : ExportController
    {
        public void Export(string activityType, string activityStartTime, string user, string notes, List<SessionDataSort> data)
        {
            // The path comes from the ExportController base, built from this prefix and extension;
            // the same path goes to the generator and then to FinalizeExport.
            var path = GenerateDocumentPath("ShotsHistory", "pdf");
            ShotsHistoryPdfExportGenerator.GenerateShotsHistoryPdf(new iTextSharpPdfService(), path, activityType,
                activityStartTime, user, notes, data);
            FinalizeExport(path);
        }
    }
}
