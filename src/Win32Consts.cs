/*
 * Window message numbers; BRASATIA_MESSAGE is one above the Win32 WM_USER base.
 */
using System;

public class Win32Consts
{
        public Win32Consts()
        {
        }

    public const Int32 WM_USER = 1024;
    public const Int32 BRASATIA_MESSAGE = 1025;
    // WM_USER + 1

}
