// Stand-in for Outlook, the program that loads the add-in: one window as Outlook's explorer.
//   mono OutlookStandIn.exe [--2007] MAIL...
// A mail file holds a line "Subject: ..." and then the mail's body as RTF. With --2007 it acts
// as Outlook 2007 (not registered), and the add-in shows its toolbar instead of the ribbon.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace OutlookStandIn
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            AddInDomain.Run(Show, args.Select(a => a.StartsWith("--") ? a : Path.GetFullPath(a)).ToArray());
        }

        private static void Show(string[] args)
        {
            StandInMailItem[] mails = args.Where(a => !a.StartsWith("--")).Select(file =>
            {
                string[] lines = File.ReadAllLines(file);
                bool hasSubject = lines.Length > 0 && lines[0].StartsWith("Subject:");
                return new StandInMailItem(hasSubject ? lines[0].Substring(8).Trim() : Path.GetFileNameWithoutExtension(file),
                    string.Join("\n", hasSubject ? lines.Skip(1) : lines));
            }).ToArray();
            Application.Run(new MainWindow(new Outlook(args.Contains("--2007"), mails), args.Contains("--2007")));
        }
    }
}
