using UnityEngine;

/// <summary>
/// The version code is a plain double of date digits plus a counter and type, so later builds
/// compare numerically greater.
/// </summary>
public class Version {
    /*
        Version Info:
        yyyy-mm-dd-count-type
        Count is strictly increase despite day change
    */
    public static double version_code = 20180424211;
}
