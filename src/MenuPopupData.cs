/*
 * Queues popup messages and shows them one at a time through a MenuPopupUI. Each Show enqueues a
 * message but starts display only when the popup is not already active. After the message's delay,
 * the popup either hides itself or gets its buttons. Each HidePopup closes the current popup and
 * shows the next queued one.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class MenuPopupData
{
    public struct MenuPopupButton
    {
        public string ButtonHeader;
        public Action ButtonHandler;
    }

    public struct MenuPopupParams
    {
        public string Header;
        public string Content;
        /// <summary>
        /// Seconds before the buttons appear or, with AutoHide, before the popup closes.
        /// </summary>
        public float ShowButtonsDelay;
        public bool AutoHide;
        public List<MenuPopupButton> Buttons;
    }

    public MenuPopupUI Ui;
    private Queue<MenuPopupParams> _popupQueue = new Queue<MenuPopupParams>();

    public void Show(string header, string content, float showButtonsDelay = 0f, bool autoHide = false)
    {
        _popupQueue.Enqueue(new MenuPopupParams() {Header = header, Content = content, ShowButtonsDelay = showButtonsDelay, AutoHide = autoHide});

        ShowPopup();
    }

    public void Show(MenuPopupParams menuPopupParams)
    {
        _popupQueue.Enqueue(menuPopupParams);

        ShowPopup();
    }

    private void ShowPopup()
    {
        if (Ui.gameObject.activeInHierarchy)
        {
            return;
        }

        ShowNextMessage();
    }

    private void ShowNextMessage()
    {
        if (_popupQueue.Count > 0)
        {
            Ui.Show();

            // The message is dequeued when shown, so the queue holds only messages still waiting.
            var nextMessage = _popupQueue.Dequeue();

            Ui.FillLabels(nextMessage.Header, nextMessage.Content);
            Ui.RunActionAfterDelay(() =>
            {
                if (nextMessage.AutoHide)
                {
                    HidePopup();
                }
                else
                {
                    // The string-based Show leaves Buttons null, and the UI then falls back to a
                    // single OK button wired to HidePopup.
                    Ui.CreateButtons(nextMessage.Buttons, HidePopup);
                }

            }, nextMessage.ShowButtonsDelay);
        }
    }

    public void HidePopup()
    {
        Ui.Hide();

        ShowNextMessage();
    }
}
