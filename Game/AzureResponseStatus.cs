/*
 * Two-state result where Success is zero and Failure is one.
 */
using UnityEngine;

public enum AzureResponseStatus
{
    Success,Failure
}
