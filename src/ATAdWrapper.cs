/*
 * Provides a static callback entry point whose body ignores its callback name and message
 * dictionary.
 */
using System.Collections.Generic;

public class ATAdWrapper
{
    public static void InvokeCallback(string callback, Dictionary<string, object> msgDict)
    {
        
    }
}
