/*
 * Sets the macOS window title through the Objective-C runtime by calling Cocoa with P/Invoke.
 * GetMainWindow asks the shared NSApplication for its mainWindow. If there is none yet,
 * SetMacWindowTitleAsync waits a second and retries up to 20 more times, then stops silently. On
 * success it builds an NSString from the UTF-8 title, sends setTitle: to the window and sets
 * isTitleUpdated.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using UnityEngine;

public class MacWindowToolBar : MonoBehaviour
{
    /// <summary>
    /// Together with retryDelayMs, this gives the window about 20 seconds to appear.
    /// </summary>
    private const int maxRetryCount = 20;
    private const int retryDelayMs = 1000;
    
    [DllImport("/System/Library/Frameworks/Cocoa.framework/Cocoa", EntryPoint = "objc_getClass")]
    private static extern IntPtr objc_getClass(string className);
    
    [DllImport("/System/Library/Frameworks/Cocoa.framework/Cocoa", EntryPoint = "sel_registerName")]
    private static extern IntPtr sel_registerName(string selectorName);

    /// <summary>
    /// objc_msgSend is declared three times with different signatures so that one entry point can
    /// be called with no argument, an object pointer, or a string marshalled as a C string.
    /// </summary>
    [DllImport("/System/Library/Frameworks/Cocoa.framework/Cocoa", EntryPoint = "objc_msgSend")]
    private static extern IntPtr objc_msgSend(IntPtr receiver, IntPtr selector);

    [DllImport("/System/Library/Frameworks/Cocoa.framework/Cocoa", EntryPoint = "objc_msgSend")]
    private static extern void objc_msgSend(IntPtr receiver, IntPtr selector, IntPtr arg);

    [DllImport("/System/Library/Frameworks/Cocoa.framework/Cocoa", EntryPoint = "objc_msgSend")]
    private static extern IntPtr objc_msgSend(IntPtr receiver, IntPtr selector, string arg);

    private bool isTitleUpdated;
    
    public async void SetTitle(string title, bool forceUpdate)
    {
    }

    private async Task SetMacWindowTitleAsync(string title, int retries = maxRetryCount)
    {
        var mainWindow = GetMainWindow();

        if (mainWindow != IntPtr.Zero)
        {
            isTitleUpdated = true;
            var setTitleSelector = sel_registerName("setTitle:");
            // Sends stringWithUTF8String: to the NSString class, which returns a pointer to a new
            // NSString holding the title.
            var nsTitle = objc_msgSend(objc_getClass("NSString"), sel_registerName("stringWithUTF8String:"), title);
            objc_msgSend(mainWindow, setTitleSelector, nsTitle);
        }
        else if (retries > 0)
        {
            await Task.Delay(retryDelayMs);
            // Each retry is awaited in turn, so with the default count there are at most 21
            // attempts in total.
            await SetMacWindowTitleAsync(title, retries - 1);
        }
    }

    private IntPtr GetMainWindow()
    {
        var nsAppClass = objc_getClass("NSApplication");
        var sharedAppSelector = sel_registerName("sharedApplication");
        var nsApp = objc_msgSend(nsAppClass, sharedAppSelector);

        var mainWindowSelector = sel_registerName("mainWindow");
        // Returns IntPtr.Zero when the application has no main window yet, which triggers the
        // retry path.
        return objc_msgSend(nsApp, mainWindowSelector);
    }
}
