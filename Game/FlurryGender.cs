/*
 * Two-value enum with MALE as zero and FEMALE as one.
 */
using UnityEngine;

public enum FlurryGender
{
    MALE,FEMALE
}
