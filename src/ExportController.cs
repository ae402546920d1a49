/*
 * Builds timestamped export paths in an Export folder under persistent data, creating that folder
 * when it is absent, and then reveals a finished file in Windows Explorer; callers get a path,
 * write the file there and then call FinalizeExport.
 */
using System.Diagnostics;

public abstract class ExportController
{
    protected string GenerateDocumentPath(string prefix, string extension)
    {
        var basePath = UnityEngine.Application.persistentDataPath;
        var folder = "Export";
        var folderToSave = string.Format("{0}/{1}", basePath, folder);
        if (!System.IO.Directory.Exists(folderToSave))
        {
            System.IO.Directory.CreateDirectory(folderToSave);
        }

        var currentExportName = string.Format("Export_{0}_{1:00}{2:00}{3:00}_{4:00}{5:00}{6:00}.{7}",
            prefix,
            System.DateTime.Now.Month,
            System.DateTime.Now.Day,
            System.DateTime.Now.Year,
            System.DateTime.Now.Hour,
            System.DateTime.Now.Minute,
            System.DateTime.Now.Second,
            extension);

        var fullPath = string.Format("{0}/{1}", folderToSave, currentExportName);

        return fullPath;
    }

    protected void FinalizeExport(string fullPath)
    {
        // Explorer's /select argument takes backslashes, and the quotes keep a path with spaces as
        // one argument.
        fullPath = fullPath.Replace("/", "\\");
        Process.Start("explorer.exe", "/select,\"" + fullPath + "\"");
    }
}
