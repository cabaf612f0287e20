// Stand-in for the native system bridge plug-in (SystemBridgeCS): app version, open state and the native table of hidden strings.
using System;
using System.Security.Cryptography;
using System.Text;

public static class SystemBridgeCS
{
    static bool opened;

    // The app's own version: numeric parts for VersionControl.IsLessVersion, code 1 as a first build.
    public static string BundleVersion { get { return "1.0.0"; } }
    public static int BundleVersionCode { get { return 1; } }

    public static void Open() { opened = true; }
    public static bool sysb_is_opened() { return opened; }

    // The native table is not here: each id gets a fixed value made from the id alone (SHA-256 digest in hex),
    // 32 characters long, the AES-256 key length the ciphers need; size is the caller's buffer.
    public static string CopyStringManaged(int id, int size)
    {
        var hex = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id.ToString())));
        return hex.Substring(0, System.Math.Min(32, size));
    }
}
