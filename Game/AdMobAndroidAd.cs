/*
 * Lists five banner formats, four of them named by width and height.
 */
using UnityEngine;

public enum AdMobAndroidAd
{
    phone320x50,
    tablet300x250,
    tablet468x60,
    tablet728x90,  
    smartBanner

}
