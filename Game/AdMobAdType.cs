/*
 * Two-value enum with tablet as zero and phone as one.
 */
using UnityEngine;

public enum AdMobAdType
{
    tablet, phone
}
