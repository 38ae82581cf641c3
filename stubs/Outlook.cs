// Stand-in for Microsoft.Office.Interop.Outlook. Outlook is a host program that these machines
// lack, so creating Application fails as it does where Outlook is not installed.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType { olMailItem = 0 }

    public class Application
    {
        public Application()
        {
            throw new COMException("Outlook is not installed.");
        }

        public object CreateItem(OlItemType itemType) { throw new NotSupportedException(); }
    }

    public interface Recipients
    {
        object Add(string name);
    }

    public interface MailItem
    {
        Recipients Recipients { get; }
        void Display(object modal);
    }
}
