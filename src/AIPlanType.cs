/*
 * Lists AI plan kinds; NUM_AIs is seven, the count of the plans before it, and Random comes after
 * it.
 */
using System;
using AOT;
using UnityEngine;

public enum AIPlanType
{
	Infiltration,
	Domination,
	Misdirection,
	Onslaught,
	Occupation,
	Suppression,
	Annihilation,
	NUM_AIs,
	Random
}
