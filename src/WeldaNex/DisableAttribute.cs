using System;

namespace WeldaNex
{
	/// <summary>
	/// インスペクタで編集させないフィールドの印
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class DisableAttribute : Attribute
	{
	}
}
