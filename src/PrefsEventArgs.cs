/*
 * Event data holding one key string, keyPrefs, set at construction.
 */
using System;

public class PrefsEventArgs : EventArgs
{
    public String keyPrefs;
    public PrefsEventArgs(String key)
    {
        this.keyPrefs = key;
    }
}
