// Stand-in for the maker's forms library: the few members the plug-in calls.
using System;
using System.Collections.Generic;

namespace NCVGA.Forms
{
    /// <summary>A data row: field name to value.</summary>
    public class BDataRow : Dictionary<string, object> { }

    public static class Log
    {
        public static void ErrorException(Exception ex)
        {
            Console.Error.WriteLine(ex);
        }
    }

    public static class DevExpressUtils
    {
        /// <summary>Plain stand-in: the panel is plain Windows Forms and has no skins to register.</summary>
        public static void RegisterDevExpressSkins() { }
    }
}
