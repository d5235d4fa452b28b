// The host's part for Link.cs: the page's openWindow, imported from "__Internal", is resolved to
// the browser stand-in's native library in stubs/Browser.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PlayerHost
{
    public static class Browser
    {
        static bool installed;

        public static void Install()
        {
            if (installed) return;
            installed = true;
            NativeLibrary.SetDllImportResolver(typeof(Link).Assembly, (name, assembly, path) =>
            {
                if (name != "__Internal") return IntPtr.Zero;
                return NativeLibrary.Load(Path.Combine(AppContext.BaseDirectory, "libbrowser.so"));
            });
        }
    }
}
