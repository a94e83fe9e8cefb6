/*
 * Component that only holds package fields: version name and code, package name, shared user data
 * and last update time.
 */
using UnityEngine;

public class PackageAppInfo : MonoBehaviour
{
	public string versionName;
	public string versionCode;
	public string packageName;
	public string sharedUserId;
	public string sharedUserLabel;
	public long lastUpdateTime;
}
