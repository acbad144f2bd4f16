/*
 * Marker attribute for methods only; it carries no data and is not inherited by overrides.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Method, Inherited = false)]
public class ExposedToAnalyticsAttribute : Attribute
{
}
