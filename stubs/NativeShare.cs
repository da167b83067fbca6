// Stands in for the device's share sheet: prints what it would be handed.
using System;
using System.IO;

public static class NativeShare
{
    public static void Share(string text, string filePath, string subject, string body, string mimeType, bool chooser, string chooserText)
    {
        Console.WriteLine("Share: \"" + text + "\" file " + filePath + (File.Exists(filePath) ? " (exists)" : " (missing)") + " type " + mimeType);
    }
}
