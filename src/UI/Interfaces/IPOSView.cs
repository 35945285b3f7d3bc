using System;

namespace UI.Interfaces
{
    /// <summary>
    /// The window of a card interaction.
    /// </summary>
    public interface IPOSView
    {
        void Show();

        void Close();

        void ShowMessage(string title, string text);

        void ShowErrorMessage(string text, Exception exception);

        void ShowInfoMessage(string title, string text);
    }
}
