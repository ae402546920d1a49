/*
 * Steps through the terms pages inside a panel and sets the accept toggle. currentPage indexes
 * pages, and only that page is active. The back button is hidden on page 0, and on the last page
 * the accept button replaces next. Opening, closing and accepting all call Reset, which returns to
 * page 0. Closing sets the toggle off and accepting sets it on.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnRegestrationReadLicense : MonoBehaviour
{
    public GameObject togglePanel;
    public GameObject[] pages;

    public Toggle acceptToggle;

    public GameObject nextButton;
    public GameObject backButton;
    public GameObject acceptButton;

    int currentPage = 0;

    public void OpenTerms()
    {
        Reset();
        togglePanel.SetActive(true);
    }

    public void CloseTerms()
    {
        acceptToggle.isOn = false;
        Reset();
        togglePanel.SetActive(false);
    }

    public void AcceptTerms()
    {
        acceptToggle.isOn = true;
        Reset();
        togglePanel.SetActive(false);
    }

    /// <summary>
    /// The page currently shown is hidden before moving to index 0, so reopening the panel never
    /// leaves an earlier page visible.
    /// </summary>
    void Reset()
    {
        nextButton.SetActive(true);
        backButton.SetActive(false);
        acceptButton.SetActive(false);

        pages[currentPage].SetActive(false);
        currentPage = 0;
        pages[currentPage].SetActive(true);
    }

    public void NextPage()
    {
        if (currentPage == 0)
            backButton.SetActive(true);

        pages[currentPage].SetActive(false);

        currentPage++;

        pages[currentPage].SetActive(true);

        if(currentPage == pages.Length - 1)
        {
            nextButton.SetActive(false);
            acceptButton.SetActive(true);
        }
        else if (!nextButton.activeInHierarchy)
            nextButton.SetActive(true);
    }

    public void BackPage()
    {
        if (currentPage == 0)
            return;

        if(currentPage == pages.Length - 1)
        {
            nextButton.SetActive(true);
            acceptButton.SetActive(false);
        }

        pages[currentPage].SetActive(false);

        currentPage--;

        pages[currentPage].SetActive(true);

        if(currentPage == 0)
            backButton.SetActive(false);
        else if(!backButton.activeInHierarchy)
            backButton.SetActive(true);
    }
}
