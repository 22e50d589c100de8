// Stand-in for COM's release of an object (System.Runtime.InteropServices.Marshal.ReleaseComObject),
// which on Mono throws for any object that is not a COM object. In the global namespace, this class
// is found before the add-in's using directives, so its calls land here.
using System;

public static class Marshal
{
    /// <summary>How many times the add-in has released an Outlook object.</summary>
    public static int Released { get; private set; }

    public static int ReleaseComObject(object o)
    {
        if (o == null)
            throw new ArgumentNullException("o");
        Released++;
        return 0;
    }
}
