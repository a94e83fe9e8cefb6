/*
 * Declares the callback signatures that the ad and PM code pass around: parameterless, generic,
 * string, string-array and int handlers. ResourceLoaded reports the PMResourceType and tag of a
 * loaded resource. A pair of XML delegates covers loading: one hands over the loaded parameters as
 * a string-to-string dictionary, and the other reports the path that failed.
 */
using System.Collections.Generic;

public delegate void AdAction();
public delegate void AdAction<T>(T arg);
public delegate void AdAction<T1, T2>(T1 arg1, T2 arg2);
public delegate void AdActionString(string value);
public delegate void AdActionStrings(string[] values);
public delegate void AdActionDoubleString(string first, string second);
public delegate void AdActionTripleString(string first, string second, string third);
public delegate void AdActionInt(int value);

public delegate void PMAction();
public delegate void PMAction<T>(T arg);
public delegate void PMAction<T1, T2>(T1 arg1, T2 arg2);
public delegate void PMAction<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
public delegate void PMActionString(string value);
public delegate void PMActionStrings(string[] values);
public delegate void PMActionInt(int value);

public delegate void PMNAction<T>(T arg);
public delegate void PMNAction<T1, T2>(T1 arg1, T2 arg2);

public delegate void ResourceLoaded(PMResourceType type, string tag);

public delegate void XmlLoadDelegate(Dictionary<string, string> xmlParams);
public delegate void XmlLoadFailDelegate(string xmlPath);
