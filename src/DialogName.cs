/*
 * Wraps one dialog name string so it can be serialized.
 */
using System;

[Serializable]
public class DialogName
{
    public string name;
}
