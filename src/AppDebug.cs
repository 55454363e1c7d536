/*
 * Passes error messages to Unity's Debug.LogError. The Log and LogWarning overloads have empty
 * bodies, so those calls print nothing.
 */
using UnityEngine;
using System;

public abstract class AppDebug
{

	public static void Log(object message)
	{
	}

	public static void Log(object message, UnityEngine.Object context)
	{
	}

	public static void LogWarning(object message)
	{
	}

	public static void LogWarning(object message, UnityEngine.Object context)
	{
	}

	public static void LogError(object message)
	{
		Debug.LogError(message);
	}

	public static void LogError(object message, UnityEngine.Object context)
	{
		Debug.LogError(message, context);
	}

}
