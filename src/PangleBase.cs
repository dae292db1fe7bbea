/*
 * Declares delegate types for Pangle SDK initialization and an SDK version string.
 */
using ByteDance.Union;
using UnityEngine;

public abstract class PangleBase
{
    public delegate void InitializeSDK(PangleInitializeCallBack callback);
    public const string PangleSdkVersion = "4.0.1.1";
    public delegate void PangleInitializeCallBack(bool success, string message);
}
