using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a game report page by page from PDF form templates, then merges the pages into one file.
/// </summary>
public interface IGameExport
{
    /// <summary>
    /// Merges the pages added so far into fullPath and removes the page files. Gives fullPath, or an
    /// empty string when the merge fails and the page files are kept.
    /// </summary>
    string SaveFinalDocument(string fullPath);

    /// <summary>
    /// Adds a page from the named template in StreamingAssets/TemplatePDFs with its form fields
    /// filled. isCopySourceFileArray is handed to the implementation's flattening flag: true bakes
    /// the filled fields into the page.
    /// </summary>
    IEnumerator AddAndFillTemplate(string templateName, Dictionary<string, string> values, bool isCopySourceFileArray = true);

    /// <summary>
    /// Places the texture on a page (1-based); position and size are fractions of the page, from
    /// its bottom-left corner.
    /// </summary>
    void AddImage(int pageNumber, Texture2D texture, float xInPercent, float yInPercent,
        float textureWidthInPercent, float textureHeightInPercent, float borderWidth = 3f);

    /// <summary>
    /// Draws the bars on the last page added.
    /// </summary>
    void DrawRectangles(IList<GraphBarInfo> rectangles);

    /// <summary>
    /// Appends an existing PDF file as the next page(s).
    /// </summary>
    void AddPdfToList(string pathToPdf);
}
