/*
 * Six comparison operators, running from Equal at zero to GEqual at five.
 */
using UnityEngine;

public enum JourneyRuleOp
{
	Equal=0,
	NEqual,
	LThan,
	LEqual,
	GThan,
	GEqual
}
