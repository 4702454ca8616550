// Stand-in for Outlook, the program that loads the add-in: one window as Outlook's explorer.
using System;
using System.Windows.Forms;

namespace OutlookStandIn
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            AddInDomain.Run(() => Application.Run(new Form()));
        }
    }
}
