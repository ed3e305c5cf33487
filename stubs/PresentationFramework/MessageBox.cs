// Stand-in for WPF's MessageBox, which Mono does not have. Only what runs here references it;
// the library itself compiles against the real PresentationFramework.
using System;

namespace System.Windows
{
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
    }

    public static class MessageBox
    {
        /// <summary>
        /// Writes the text to standard error instead of showing a box.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText)
        {
            Console.Error.WriteLine(messageBoxText);
            return MessageBoxResult.OK;
        }
    }
}
