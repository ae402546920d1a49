using System.Collections.Generic;

/// <summary>
/// A simple PDF builder: pages with a header, a logo line and tables of text rows, laid out from the
/// top of the page down. Positions are in PDF points, origin bottom-left.
/// </summary>
public interface PdfCreatorService
{
    bool IsTableCanFitOnCurrentPage();

    bool IsRowCanFitOnCurrentPage();

    void CreateNewDocument(string title, string author);

    void AddPage(int width, int height);

    string SaveDocument(string path, string docName);

    void AddHeader(string header, string userName, int size);

    void AddImage(string imagePath, float xInPercent, float yInPercent, float textureWidth, float textureHeight);

    void CreateTable(string date, string clubName, List<string> headers);

    void AddRow(List<string> data);

    void AddTableToCurrentPage();
}
