// Stand-in for the bridge to the phone's own rate dialog, share sheet and store app, which are the
// device and are not rebuilt here: each call prints what the phone would show and keeps it in Last.
using System;
using System.IO;

namespace NordeVex.Util
{
    public static class DockyardUtils
    {
        /// <summary>What the phone showed last.</summary>
        public static string Last { get; private set; }

        private static void show(string what)
        {
            Last = what;
            Console.WriteLine("[phone] " + what);
        }

        public static void showRateDialog(string title, string body, string cancel, string confirm, string later)
        {
            show("rate dialog \"" + title + "\": " + body + " [" + cancel + "] [" + confirm + "] [" + later + "]");
        }

        public static void showAndroidStoreListing(string bundleId)
        {
            show("store listing market://details?id=" + bundleId);
        }

        public static void showShareSheet(string title, string subject, string message, string imagePath, bool includeImage)
        {
            show("share sheet \"" + title + "\" subject \"" + subject + "\": " + message + " (image "
                + (File.Exists(imagePath) ? "attached" : "missing") + ": " + imagePath + ")");
        }
    }
}
